using System;
using System.Data;
using System.Reflection;
using System.Windows;
using Syncfusion.UI.Xaml.Charts;
using System.Windows.Media;

namespace JalvaTra
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Builds one plasticity chart per borehole, saves each one to the report, then opens the
        /// report viewer. Every borehole redraws the same shared chart control, so the steps run
        /// strictly one after another.
        /// </summary>
        private void llplastm_Click(object sender, RoutedEventArgs e)
        {
            // UpdateArea is a non-public chart method found by reflection. It forces the chart to
            // lay out again at once instead of waiting for the next render pass. If the method is
            // not found, chartArea is null and every ?.Invoke call below silently does nothing.
            var chartArea = bhclassplotchart.GetType()
                .GetMethod("UpdateArea", BindingFlags.NonPublic | BindingFlags.Instance,
                null, new Type[] { typeof(bool) }, null);

            // Removes whatever an earlier run left on the chart before the first layout call.
            bhclassplotchart.Annotations.Clear();
            bhclassplotchart.Series.Clear();

            // Call the method 
            chartArea?.Invoke(bhclassplotchart, new object[] { true });
            // loop throug all boreholes 
            foreach (DataRow boreholeRow in Dset.Boreholes.Rows)
            {

                string boreholeName = boreholeRow["BH"].ToString();

                // The chart is reused for each borehole, so the previous borehole's lines, points
                // and labels must be removed before drawing this one.
                bhclassplotchart.Annotations.Clear();
                bhclassplotchart.Series.Clear();
                // The header text becomes part of the saved image, so it identifies the borehole
                // in the report.
                bhclassplotchart.Header = boreholeName;

                /////////// make default graph of a line, a-line horizontal and vertical


                DataTable Range1 = new DataTable();
                // Every line table uses the column names "x" and "y", matching the binding paths
                // set on the line series below.
                Range1.Columns.Add("x", typeof(double));
                Range1.Columns.Add("y", typeof(double));

                DataTable Range2 = new DataTable();
                Range2.Columns.Add("x", typeof(double));
                Range2.Columns.Add("y", typeof(double));

                DataTable Range3 = new DataTable();
                Range3.Columns.Add("x", typeof(double));
                Range3.Columns.Add("y", typeof(double));

                DataTable Range4 = new DataTable();
                Range4.Columns.Add("x", typeof(double));
                Range4.Columns.Add("y", typeof(double));

                DataTable Range5 = new DataTable();
                Range5.Columns.Add("x", typeof(double));
                Range5.Columns.Add("y", typeof(double));

                /////add positions of upper limit and lower limit series (line), to the table

                Range1.Rows.Add(50, 0);
                // Vertical line at LL = 50 separates low plasticity (left) from high plasticity
                // (right). The ML/CL and MH/CH labels sit on either side of it.
                Range1.Rows.Add(50, 50);

                Range2.Rows.Add(20, 0);
                // A line, PI = 0.73(LL - 20). It starts at PI = 0 when LL = 20, and at LL = 100 it
                // gives 0.73 * 80 = 58.4.
                Range2.Rows.Add(100, 58.4);

                // Outline of the CL_ML band between PI = 4 and PI = 7. The right ends lie on the A
                // line: 0.73 * (25.48 - 20) ≈ 4 and 0.73 * (29.59 - 20) ≈ 7. Moving the A line
                // means recomputing these x values.
                Range3.Rows.Add(25.48, 4);
                Range3.Rows.Add(10, 4);
                Range3.Rows.Add(10, 7);
                Range3.Rows.Add(29.59, 7);

                Range4.Rows.Add(0, 0);
                // Line where PI equals LL. PI cannot exceed LL, so points above this line show bad
                // input.
                Range4.Rows.Add(70, 70);

                // Vertical at LL = 16.6 up to PI = 7, then a line of slope (70 - 7) / (86.6 -
                // 16.6) = 0.9. It is drawn thinner than the other lines.
                Range5.Rows.Add(16.6, 0);
                Range5.Rows.Add(16.6, 7);
                Range5.Rows.Add(86.6, 70);

                //add upper limit and lower limit series to the plot

                LineSeries dynamicseries1 = new LineSeries();
                ///provide data source
                dynamicseries1.ItemsSource = Range1;
                //assign X and Y binding paths
                dynamicseries1.XBindingPath = "x";
                dynamicseries1.YBindingPath = "y";

                LineSeries dynamicseries2 = new LineSeries();
                ///provide data source
                dynamicseries2.ItemsSource = Range2;
                //assign X and Y binding paths
                dynamicseries2.XBindingPath = "x";
                dynamicseries2.YBindingPath = "y";

                LineSeries dynamicseries3 = new LineSeries();
                ///provide data source
                dynamicseries3.ItemsSource = Range3;
                //assign X and Y binding paths
                dynamicseries3.XBindingPath = "x";
                dynamicseries3.YBindingPath = "y";

                LineSeries dynamicseries4 = new LineSeries();
                ///provide data source
                dynamicseries4.ItemsSource = Range4;
                //assign X and Y binding paths
                dynamicseries4.XBindingPath = "x";
                dynamicseries4.YBindingPath = "y";

                LineSeries dynamicseries5 = new LineSeries();
                ///provide data source
                dynamicseries5.ItemsSource = Range5;
                //assign X and Y binding paths
                dynamicseries5.XBindingPath = "x";
                dynamicseries5.YBindingPath = "y";

                ////define the line style of the series
                dynamicseries1.Interior = Brushes.Black;
                // On a line series, Interior sets the stroke colour.
                dynamicseries2.Interior = Brushes.Green;
                dynamicseries3.Interior = Brushes.Green;
                dynamicseries4.Interior = Brushes.Red;
                dynamicseries5.Interior = Brushes.Green;

                dynamicseries1.StrokeThickness = 2;
                dynamicseries2.StrokeThickness = 2;
                dynamicseries3.StrokeThickness = 2;
                dynamicseries4.StrokeThickness = 2;
                dynamicseries5.StrokeThickness = 1;

                ////add series to chart
                bhclassplotchart.Series.Add(dynamicseries1);
                bhclassplotchart.Series.Add(dynamicseries2);
                bhclassplotchart.Series.Add(dynamicseries3);
                bhclassplotchart.Series.Add(dynamicseries4);
                bhclassplotchart.Series.Add(dynamicseries5);

                ///// add labels CL_ML, ML, CL, MH, CH

                TextAnnotation CLML = new TextAnnotation();
                TextAnnotation ML = new TextAnnotation();
                TextAnnotation CL = new TextAnnotation();
                TextAnnotation MH = new TextAnnotation();
                TextAnnotation CH = new TextAnnotation();
                TextAnnotation Aline = new TextAnnotation();

                // Annotation X1/Y1 are chart data coordinates (LL, PI), not pixels, so each label
                // stays in its zone whatever the chart size.
                CLML.X1 = 15;
                CLML.Y1 = 7;
                CLML.Text = "CL_ML";

                ML.X1 = 40;
                ML.Y1 = 5;
                ML.Text = "ML";

                MH.X1 = 70;
                MH.Y1 = 8;
                MH.Text = "MH";

                CL.X1 = 40;
                CL.Y1 = 25;
                CL.Text = "CL";

                CH.X1 = 80;
                CH.Y1 = 60;
                CH.Text = "CH";

                Aline.X1 = 70;
                Aline.Y1 = 37;
                Aline.Text = "A Line, PI=0.73(LL-20)";
                // Tilts the text so it roughly follows the A line as drawn. The angle depends on
                // the rendered aspect ratio, so it needs changing if the 1024 x 500 export size
                // changes.
                Aline.Angle = -36;

                // The first handler refreshes the layout after each label. The second handler adds
                // all labels and refreshes only once.
                bhclassplotchart.Annotations.Add(CLML);

                // Call the method 
                chartArea?.Invoke(bhclassplotchart, new object[] { true });


                bhclassplotchart.Annotations.Add(ML);

                // Call the method 
                chartArea?.Invoke(bhclassplotchart, new object[] { true });

                bhclassplotchart.Annotations.Add(MH);

                // Call the method 
                chartArea?.Invoke(bhclassplotchart, new object[] { true });

                bhclassplotchart.Annotations.Add(CL);

                // Call the method 
                chartArea?.Invoke(bhclassplotchart, new object[] { true });

                bhclassplotchart.Annotations.Add(CH);

                // Call the method 
                chartArea?.Invoke(bhclassplotchart, new object[] { true });


                bhclassplotchart.Annotations.Add(Aline);

                // Call the method 
                chartArea?.Invoke(bhclassplotchart, new object[] { true });

                ///// create lists of all ll and pi and sample related to the current BH  

                foreach (DataRow sampleRow in Dset.Samples.Rows)
                {
                    // Boreholes are matched by comparing the text form of the BH column, so the
                    // values must match exactly, including case and spaces.
                    if (sampleRow["BH"].ToString() == boreholeName)
                    {
                        // Samples missing either LL or PI are skipped and get neither a point nor
                        // a label.
                        if (sampleRow["ll"] != DBNull.Value && sampleRow["PI"] != DBNull.Value)
                        {
                            string SampleName;
                            TextAnnotation labelplastplot;
                            labelplastplot = new TextAnnotation();
                            //////// SampleName
                            SampleName = sampleRow["sample"].ToString();

                            ////// LL and PI for current sample
                            double plasttemp1 = (double)sampleRow["ll"];
                            // A direct cast is used, so the ll and PI columns must hold double
                            // values. Any other stored type throws here.
                            double plasttemp2 = (double)sampleRow["PI"];


                            //create Data table for ploting LL and PI
                            DataTable LL_PIxy1 = new DataTable();

                            // These column names must match the X and Y binding paths set on the
                            // scatter series.
                            LL_PIxy1.Columns.Add("ll", typeof(double));
                            LL_PIxy1.Columns.Add("PI", typeof(double));

                            //add postions to table
                            LL_PIxy1.Rows.Add(plasttemp1, plasttemp2);

                            //definne plot plasticity as scatter
                            ScatterSeries dynamicseries = new ScatterSeries();
                            ///set the height of points
                            dynamicseries.ScatterHeight = 5;
                            ///set the widht of points
                            dynamicseries.ScatterWidth = 5;
                            //provide data source
                            dynamicseries.ItemsSource = LL_PIxy1;
                            //assign X and Y binding paths
                            dynamicseries.XBindingPath = "ll";
                            // Each sample gets its own one-point scatter series. This makes the
                            // chart hold one series per plotted sample.
                            dynamicseries.YBindingPath = "PI";
                            ////add series to chart
                            bhclassplotchart.Series.Add(dynamicseries);

                            // Call the method 
                            chartArea?.Invoke(bhclassplotchart, new object[] { true });

                            //// add text as labelplastic of current point
                            labelplastplot.X1 = plasttemp1;
                            // The label is placed exactly on the point, in the same LL/PI
                            // coordinates.
                            labelplastplot.Y1 = plasttemp2;
                            labelplastplot.Text = SampleName;
                            labelplastplot.FontWeight = FontWeights.Bold;

                            bhclassplotchart.Annotations.Add(labelplastplot);

                        } // if sample ll pi not DBNull
                    } // if sample belongs to current BH
                } // loop sample

                ///// Refresh chart
                // Call the method 
                chartArea?.Invoke(bhclassplotchart, new object[] { true });


                // The chart must be laid out before this call, which is why the refresh runs just
                // before it. Otherwise the saved image could miss the latest points and labels.
                // The 1024 x 500 size is the export size.
                reportaddimage(boreholeRow, "", bhclassplotcharthostgrid, 1024, 500, "bhclasschart", bhclassplotchart);
            }  // foreach boreholes


            //remove plot
            bhclassplotchart.Annotations.Clear();
            // Leaves the control empty once all images are saved, so the last borehole is not left
            // on screen.
            bhclassplotchart.Series.Clear();
            bhclassplotchart.Header = "";

            // Shows the report that now holds one chart image per borehole.
            reportviewer("JalvaTra.Resources.llplbhastm.mrt", llplreportviewer);
        }
        /// <summary>
        /// Same chart as above, but with no refresh calls before the sample loop. The layout update
        /// happens once, just before the image is saved.
        /// </summary>
        private void llpllibh_Click(object sender, RoutedEventArgs e)
        {
            bhclassplotchart.Series.Clear();

            // loop throug all boreholes 
            foreach (DataRow boreholeRow in Dset.Boreholes.Rows)
            {

                string boreholeName = boreholeRow["BH"].ToString();

                bhclassplotchart.Annotations.Clear();
                bhclassplotchart.Series.Clear();
                // Clearing the header before setting it is harmless. The second assignment is the
                // one that takes effect.
                bhclassplotchart.Header = "";
                bhclassplotchart.Header = boreholeName;

                /////////// make default graph of a line, a-line horizontal and vertical

                DataTable Range1 = new DataTable();
                Range1.Columns.Add("x", typeof(double));
                Range1.Columns.Add("y", typeof(double));

                DataTable Range2 = new DataTable();
                Range2.Columns.Add("x", typeof(double));
                Range2.Columns.Add("y", typeof(double));

                DataTable Range3 = new DataTable();
                Range3.Columns.Add("x", typeof(double));
                Range3.Columns.Add("y", typeof(double));

                DataTable Range4 = new DataTable();
                Range4.Columns.Add("x", typeof(double));
                Range4.Columns.Add("y", typeof(double));

                DataTable Range5 = new DataTable();
                Range5.Columns.Add("x", typeof(double));
                Range5.Columns.Add("y", typeof(double));

                /////add positions of upper limit and lower limit series (line), to the table

                Range1.Rows.Add(50, 0);
                Range1.Rows.Add(50, 50);

                Range2.Rows.Add(20, 0);
                Range2.Rows.Add(100, 58.4);

                Range3.Rows.Add(25.48, 4);
                Range3.Rows.Add(10, 4);
                Range3.Rows.Add(10, 7);
                Range3.Rows.Add(29.59, 7);

                Range4.Rows.Add(0, 0);
                Range4.Rows.Add(70, 70);

                Range5.Rows.Add(16.6, 0);
                Range5.Rows.Add(16.6, 7);
                Range5.Rows.Add(86.6, 70);

                //add upper limit and lower limit series to the plot

                LineSeries dynamicseries1 = new LineSeries();
                ///provide data source
                dynamicseries1.ItemsSource = Range1;
                //assign X and Y binding paths
                dynamicseries1.XBindingPath = "x";
                dynamicseries1.YBindingPath = "y";

                LineSeries dynamicseries2 = new LineSeries();
                ///provide data source
                dynamicseries2.ItemsSource = Range2;
                //assign X and Y binding paths
                dynamicseries2.XBindingPath = "x";
                dynamicseries2.YBindingPath = "y";

                LineSeries dynamicseries3 = new LineSeries();
                ///provide data source
                dynamicseries3.ItemsSource = Range3;
                //assign X and Y binding paths
                dynamicseries3.XBindingPath = "x";
                dynamicseries3.YBindingPath = "y";

                LineSeries dynamicseries4 = new LineSeries();
                ///provide data source
                dynamicseries4.ItemsSource = Range4;
                //assign X and Y binding paths
                dynamicseries4.XBindingPath = "x";
                dynamicseries4.YBindingPath = "y";

                LineSeries dynamicseries5 = new LineSeries();
                ///provide data source
                dynamicseries5.ItemsSource = Range5;
                //assign X and Y binding paths
                dynamicseries5.XBindingPath = "x";
                dynamicseries5.YBindingPath = "y";

                ////define the line style of the series
                dynamicseries1.Interior = Brushes.Black;
                dynamicseries2.Interior = Brushes.Green;
                dynamicseries3.Interior = Brushes.Green;
                dynamicseries4.Interior = Brushes.Red;
                dynamicseries5.Interior = Brushes.Green;

                dynamicseries1.StrokeThickness = 2;
                dynamicseries2.StrokeThickness = 2;
                dynamicseries3.StrokeThickness = 2;
                dynamicseries4.StrokeThickness = 2;
                dynamicseries5.StrokeThickness = 1;

                ////add series to chart
                bhclassplotchart.Series.Add(dynamicseries1);
                bhclassplotchart.Series.Add(dynamicseries2);
                bhclassplotchart.Series.Add(dynamicseries3);
                bhclassplotchart.Series.Add(dynamicseries4);
                bhclassplotchart.Series.Add(dynamicseries5);

                ///// add labels CL_ML, ML, CL, MH, CH

                TextAnnotation CLML = new TextAnnotation();
                TextAnnotation ML = new TextAnnotation();
                TextAnnotation CL = new TextAnnotation();
                TextAnnotation MH = new TextAnnotation();
                TextAnnotation CH = new TextAnnotation();
                TextAnnotation Aline = new TextAnnotation();

                CLML.X1 = 15;
                CLML.Y1 = 7;
                CLML.Text = "CL_ML";

                ML.X1 = 40;
                ML.Y1 = 5;
                ML.Text = "ML";

                MH.X1 = 70;
                MH.Y1 = 8;
                MH.Text = "MH";

                CL.X1 = 40;
                CL.Y1 = 25;
                CL.Text = "CL";

                CH.X1 = 80;
                CH.Y1 = 60;
                CH.Text = "CH";

                Aline.X1 = 70;
                Aline.Y1 = 37;
                Aline.Text = "A Line, PI=0.73(LL-20)";
                Aline.Angle = -36;

                // No refresh after each label here. All labels are laid out by the single
                // UpdateArea call near the end of the loop.
                bhclassplotchart.Annotations.Add(CLML);

                bhclassplotchart.Annotations.Add(ML);

                bhclassplotchart.Annotations.Add(MH);

                bhclassplotchart.Annotations.Add(CL);

                bhclassplotchart.Annotations.Add(CH);

                bhclassplotchart.Annotations.Add(Aline);

                ///// create lists of all ll and pi and sample related to the current BH  

                foreach (DataRow sampleRow in Dset.Samples.Rows)
                {
                    if (sampleRow["BH"].ToString() == boreholeName)
                    {
                        if (sampleRow["ll"] != DBNull.Value && sampleRow["PI"] != DBNull.Value)
                        {
                            string SampleName;
                            TextAnnotation labelplastplot;
                            labelplastplot = new TextAnnotation();
                            //////// SampleName
                            SampleName = sampleRow["sample"].ToString();

                            ////// LL and PI for current sample
                            double plasttemp1 = (double)sampleRow["ll"];
                            double plasttemp2 = (double)sampleRow["PI"];


                            //create Data table for ploting LL and PI
                            DataTable LL_PIxy1 = new DataTable();

                            LL_PIxy1.Columns.Add("ll", typeof(double));
                            LL_PIxy1.Columns.Add("PI", typeof(double));

                            //add postions to table
                            LL_PIxy1.Rows.Add(plasttemp1, plasttemp2);

                            //definne plot plasticity as scatter
                            ScatterSeries dynamicseries = new ScatterSeries();
                            ///set the height of points
                            dynamicseries.ScatterHeight = 5;
                            ///set the widht of points
                            dynamicseries.ScatterWidth = 5;
                            //provide data source
                            dynamicseries.ItemsSource = LL_PIxy1;
                            //assign X and Y binding paths
                            dynamicseries.XBindingPath = "ll";
                            // These binding paths must match the column names of LL_PIxy1.
                            dynamicseries.YBindingPath = "PI";
                            ////add series to chart
                            bhclassplotchart.Series.Add(dynamicseries);

                            //// add text as labelplastic of current point
                            labelplastplot.X1 = plasttemp1;
                            labelplastplot.Y1 = plasttemp2;
                            labelplastplot.Text = SampleName;
                            labelplastplot.FontWeight = FontWeights.Bold;

                            bhclassplotchart.Annotations.Add(labelplastplot);

                        } // if sample ll pi not DBNull
                    } // if sample belongs to current BH
                } // loop sample

                ///// Refresh chart
                // Call the method 
                var chartArea = bhclassplotchart.GetType()
                .GetMethod("UpdateArea", BindingFlags.NonPublic | BindingFlags.Instance,
                null, new Type[] { typeof(bool) }, null);

                // Call the method 
                chartArea?.Invoke(bhclassplotchart, new object[] { true });

                // Runs right after the forced layout so the saved image shows the complete chart.
                reportaddimage(boreholeRow, "", bhclassplotcharthostgrid, 1024, 500, "bhclasschart", bhclassplotchart);
            }  // foreach boreholes

            //remove plot
            bhclassplotchart.Annotations.Clear();
            bhclassplotchart.Series.Clear();
            bhclassplotchart.Header = "";

            // Uses a different report template from the first handler, but the same viewer
            // control.
            reportviewer("JalvaTra.Resources.llpllibh.mrt", llplreportviewer);
        }
    }
}
