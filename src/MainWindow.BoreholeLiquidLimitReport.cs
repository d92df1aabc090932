/*
 * For every borehole row, builds two charts on shared chart controls and passes each chart to
 * reportaddimage; after the last borehole it clears both charts and calls reportviewer with the
 * report template. The first chart plots each sample's liquid limit test points (cranks against
 * water content w), fits a line of the form w = tangent·ln(cranks) + Yint through fitline.semilog,
 * and writes the water content at 25 cranks back into the sample's "ll" column. The second chart
 * draws fixed classification lines and region labels, then plots each sample at (ll, PI). Order
 * matters: the plasticity points read the "ll" values written by the first chart's loop for the
 * same borehole.
 */
using Syncfusion.UI.Xaml.Charts;
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

namespace JalvaTra
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private void llplbhclassllcharts_Click(object sender, RoutedEventArgs e)
        {
            // Reflection looks up a non-public instance method UpdateArea(bool) on each chart's
            // runtime type; if none is found the variable is null and every ?.Invoke below does
            // nothing, so the charts are then captured without that refresh.
            var updateArea = bhclassplotchart.GetType().GetMethod("UpdateArea",
               BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(bool) }, null);
            updateArea?.Invoke(bhclassplotchart, new object[] { true });
            var updateArea2 = classindexchart.GetType().GetMethod("UpdateArea",
               BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(bool) }, null);
            updateArea2?.Invoke(classindexchart, new object[] { true });
            // Both chart controls are reused for every borehole, so each pass starts by clearing
            // the series, annotations and header left by the previous borehole.
            foreach (DataRow bhrow in Dset.Boreholes.Rows)/// for each borehole in the db
            {
                classindexchart.Annotations.Clear();
                classindexchart.Series.Clear();
                classindexchart.Header = "";
                string bh = bhrow["BH"].ToString();
                classindexchart.Header = bh;
                foreach (DataRow row in Dset.Samples.Rows) /// for each sample of the borehole
                {
                    // Samples are matched to the borehole by comparing the BH values as strings.
                    if (row["BH"].ToString() == bh)
                    {
                        TextAnnotation textAnnotation = new TextAnnotation();
                        string Sample = row["sample"].ToString();/// for each specimen in the db
                        // This is a deferred LINQ query, so it is re-run by Count(), First(), the
                        // foreach and the chart binding. Deleted rows are filtered out first
                        // because their fields cannot be read. The cranks and w values must be
                        // non-null, since Field<int> and Field<double> throw on DBNull.
                        var visibleRows = Dset.LL.AsEnumerable()
                        .Where(llRow => llRow.RowState != DataRowState.Deleted && llRow.Field<string>("sample") == Sample)
                        .Select(llRow => new
                        {
                            cranks = llRow.Field<int>("cranks"),
                            w = llRow.Field<double>("w")
                        });
                        // The scatter series is added even when a sample has too few points to
                        // fit, so those samples still show their raw points without a line or LL
                        // label.
                        ScatterSeries scatterSeries2 = new ScatterSeries();/// a scatter point for each wcranks pair for that sample
                        scatterSeries2.ScatterHeight = 5;scatterSeries2.ScatterWidth = 5;
                        scatterSeries2.Label = "Liquid Limit Test Points";
                        scatterSeries2.ItemsSource = visibleRows;
                        scatterSeries2.XBindingPath = "cranks";
                        scatterSeries2.YBindingPath = "w";
                        classindexchart.Series.Add(scatterSeries2);
                        // A fit needs more than two test points and a non-empty result from
                        // semilog. The single & evaluates both sides, so semilog runs even when
                        // the count check fails.
                        if (visibleRows.Count() > 2 & fitline.semilog(Dset.LL, 10, 5, Sample).Count > 0)
                        {
                            //find the smallest and largest cranks
                            int cL = visibleRows.First().cranks;
                            // Both bounds start at the first point and the loop widens them; for
                            // cranks 15, 22 and 31 this leaves cL = 15 and cH = 31, the x range of
                            // the drawn fit line.
                            int cH = visibleRows.First().cranks;
                            foreach (var row2 in visibleRows)
                            {
                                if (row2.cranks < cL)
                                {
                                    cL = row2.cranks;
                                }
                                if (row2.cranks > cH)
                                {
                                    cH = row2.cranks;
                                }
                            }
                            /// create a line that's fitting the data points on the semilog paper
                            double tangent = 0;/// fitting line tangent
                            double Yint = 0;/// fitting line Y intercept
                            double y;// w at 25 cranks
                            
                            // Element 0 of the semilog result is used as the slope and element 1
                            // as the intercept against the natural log of cranks.
                            tangent = Convert.ToDouble(fitline.semilog(Dset.LL, 10, 5, Sample)[0].ToString());
                            Yint = Convert.ToDouble(fitline.semilog(Dset.LL, 10, 5, Sample)[1].ToString());
                            // Example: with tangent = -10 and Yint = 80, y = -10 × ln 25 + 80 =
                            // -10 × 3.2189 + 80 ≈ 47.81, and the label reads "S1 LL:47.81" for
                            // sample S1.
                            y = (tangent * (Math.Log(25)) + Yint);// The water content at the 25 hit mark on the semilog graph char
                            textAnnotation.X1 = 25;textAnnotation.Y1 = y;// position of the sample label annotation in the indexclass chart
                            textAnnotation.Text = Sample + " LL:" + Math.Round(y, 2).ToString();/// place the label 
                            classindexchart.Annotations.Add(textAnnotation);
                            // The computed LL is stored on the sample row, which is where the
                            // plasticity loop below reads it from. classll is only overwritten
                            // when the autoclassify setting is on.
                            row["ll"] = y;
                            if(Properties.Settings.Default.autoclassify == true)
                            {
                                row["classll"] = y;
                            }
                            // The fit line is drawn through three points of the fitted curve, in
                            // the order lowest cranks, 25 and highest cranks; for the example
                            // above these are (15, 52.92), (25, 47.81) and (31, 45.66).
                            DataTable dtFit = new DataTable();
                            dtFit.Columns.Add("cranks", typeof(int));
                            dtFit.Columns.Add("w", typeof(double));
                            dtFit.Rows.Add(cL, ((tangent * (Math.Log(cL))) + Yint));
                            dtFit.Rows.Add(25, ((tangent * (Math.Log(25))) + Yint));
                            dtFit.Rows.Add(cH, ((tangent * (Math.Log(cH))) + Yint));

                            LineSeries lineseries2 = new LineSeries();
                            lineseries2.Label = "Auto Fitting Line";
                            lineseries2.ItemsSource = dtFit;
                            lineseries2.XBindingPath = "cranks";
                            lineseries2.YBindingPath = "w";
                            classindexchart.Series.Add(lineseries2);
                        }
                    }
                }
                // After the series and annotations for this borehole are in place, the chart area
                // is refreshed, then the chart goes to reportaddimage with its host grid, a 1024
                // by 320 size and the key "bhindexclasschart".
                updateArea2?.Invoke(classindexchart, new object[] { true });
                reportaddimage(bhrow, "", classindexcharthostgrid, 1024, 320, "bhindexclasschart", classindexchart);
                bhclassplotchart.Annotations.Clear();
                bhclassplotchart.Series.Clear();
                bhclassplotchart.Header = "";
                bhclassplotchart.Header = bh;
                
                // Each table holds the vertices of one fixed line on the plasticity chart; the
                // same lines are rebuilt for every borehole because the chart was cleared above.
                DataTable dt = new DataTable();
                dt.Columns.Add("x", typeof(double));
                dt.Columns.Add("y", typeof(double));

                DataTable dtA = new DataTable();
                dtA.Columns.Add("x", typeof(double));
                dtA.Columns.Add("y", typeof(double));

                DataTable dt2 = new DataTable();
                dt2.Columns.Add("x", typeof(double));
                dt2.Columns.Add("y", typeof(double));

                DataTable dt3 = new DataTable();
                dt3.Columns.Add("x", typeof(double));
                dt3.Columns.Add("y", typeof(double));

                DataTable dt4 = new DataTable();
                dt4.Columns.Add("x", typeof(double));
                dt4.Columns.Add("y", typeof(double));
                //adding xy values to establish the chart lines
                dt.Rows.Add(50, 0.0);dt.Rows.Add(50, 50);
                dtA.Rows.Add(20, 0.0);dtA.Rows.Add(100, 58.4);
                dt2.Rows.Add(25.48, 4);dt2.Rows.Add(10, 4);dt2.Rows.Add(10, 7);dt2.Rows.Add(29.59, 7);
                dt3.Rows.Add(0.0, 0.0);dt3.Rows.Add(70, 70);
                dt4.Rows.Add(16.6, 0.0);dt4.Rows.Add(16.6, 7);dt4.Rows.Add(86.6, 70);

                LineSeries lineSeries = new LineSeries();
                lineSeries.ItemsSource = dt;
                lineSeries.XBindingPath = "x";
                lineSeries.YBindingPath = "y";
                LineSeries lineseriesA = new LineSeries();
                lineseriesA.ItemsSource = dtA;
                lineseriesA.XBindingPath = "x";
                lineseriesA.YBindingPath = "y";
                LineSeries lineSeries2 = new LineSeries();
                lineSeries2.ItemsSource = dt2;
                lineSeries2.XBindingPath = "x";
                lineSeries2.YBindingPath = "y";
                LineSeries lineSeries3 = new LineSeries();
                lineSeries3.ItemsSource = dt3;
                lineSeries3.XBindingPath = "x";
                lineSeries3.YBindingPath = "y";
                LineSeries lineSeries4 = new LineSeries();
                lineSeries4.ItemsSource = dt4;
                lineSeries4.XBindingPath = "x";
                lineSeries4.YBindingPath = "y";
                //set profile line color and thickness
                lineSeries.Interior = Brushes.Black;
                // Green marks the A line, the PI 4 to 7 band and the dt4 line, red the PI = LL
                // diagonal and black the LL = 50 divider; dt4 is drawn thinner than the others.
                lineseriesA.Interior = Brushes.Green;
                lineSeries2.Interior = Brushes.Green;
                lineSeries3.Interior = Brushes.Red;
                lineSeries4.Interior = Brushes.Green;
                lineSeries.StrokeThickness = 2;
                lineseriesA.StrokeThickness = 2;
                lineSeries2.StrokeThickness = 2;
                lineSeries3.StrokeThickness = 2;
                lineSeries4.StrokeThickness = 1;
                //adding lines to the chart
                bhclassplotchart.Series.Add(lineSeries);
                bhclassplotchart.Series.Add(lineseriesA);
                bhclassplotchart.Series.Add(lineSeries2);
                bhclassplotchart.Series.Add(lineSeries3);bhclassplotchart.Series.Add(lineSeries4);
                //addint labels
                TextAnnotation textAnnotation1 = new TextAnnotation();
                TextAnnotation textAnnotation2 = new TextAnnotation();
                TextAnnotation textAnnotation3 = new TextAnnotation();
                TextAnnotation textAnnotation4 = new TextAnnotation();
                TextAnnotation textAnnotation5 = new TextAnnotation();
                TextAnnotation textAnnotation6 = new TextAnnotation();

                // Region labels are placed at fixed data coordinates, so they stay in position
                // only while the axis ranges cover those values.
                textAnnotation1.X1 = 15;
                textAnnotation1.Y1 = 7;
                textAnnotation1.Text = "CL_ML";

                textAnnotation2.X1 = 40;
                textAnnotation2.Y1 = 5;
                textAnnotation2.Text = "ML";

                textAnnotation3.X1 = 70;
                textAnnotation3.Y1 = 8;
                textAnnotation3.Text = "MH";

                textAnnotation4.X1 = 40;
                textAnnotation4.Y1 = 25;
                textAnnotation4.Text = "CL";

                textAnnotation5.X1 = 80;
                textAnnotation5.Y1 = 60;
                textAnnotation5.Text = "CH";

                textAnnotation6.X1 = 70;
                textAnnotation6.Y1 = 37;
                textAnnotation6.Text = "A Line, PI=0.73(LL-20)";
                // The A-line label is rotated so it runs roughly along the sloped line.
                textAnnotation6.Angle = -36;

                bhclassplotchart.Annotations.Add(textAnnotation1);
                bhclassplotchart.Annotations.Add(textAnnotation2);
                bhclassplotchart.Annotations.Add(textAnnotation3);
                bhclassplotchart.Annotations.Add(textAnnotation4);
                bhclassplotchart.Annotations.Add(textAnnotation5);
                bhclassplotchart.Annotations.Add(textAnnotation6);

                //creating plot point tags and scatter points for each sample of the borehole
                foreach (DataRow row in Dset.Samples.Rows) /// for each sample of the borehole
                {
                    // Only samples of this borehole that have both ll and PI are plotted. ll may
                    // come from the fit above or may already have been stored. The (double) casts
                    // require both columns to hold double values.
                    if (row["BH"].ToString() == bh && row["ll"] != DBNull.Value && row["PI"] != DBNull.Value)
                    {
                        TextAnnotation textAnnotation8 = new TextAnnotation();
                        string sample = row["sample"].ToString();
                        double X1 = (double)row["ll"];
                        double Y1 = (double)row["PI"];
                        DataTable dt7 = new DataTable();
                        dt7.Columns.Add("ll", typeof(double));
                        dt7.Columns.Add("PI", typeof(double));
                        dt7.Rows.Add(X1, Y1);
                        // Each sample gets its own one-point scatter series, and a bold annotation
                        // at the same coordinates carries the sample name.
                        ScatterSeries scatterSeries = new ScatterSeries();
                        scatterSeries.ItemsSource = dt7;
                        scatterSeries.XBindingPath = "ll";
                        scatterSeries.YBindingPath = "PI";
                        scatterSeries.ScatterHeight = 5; scatterSeries.ScatterWidth = 5;
                        bhclassplotchart.Series.Add(scatterSeries);
                        //add a sample tag 
                        textAnnotation8.X1 = X1;
                        textAnnotation8.Y1 = Y1;
                        textAnnotation8.Text = sample;
                        textAnnotation8.FontWeight = FontWeights.Bold;
                        bhclassplotchart.Annotations.Add(textAnnotation8);
                        
                    }
                }
                // As with the first chart, the area is refreshed before the chart is passed to
                // reportaddimage under the key "bhclasschart".
                updateArea?.Invoke(bhclassplotchart, new object[] { true });// for repositioning chart area
                reportaddimage(bhrow, "", bhclassplotcharthostgrid, 1024, 320, "bhclasschart", bhclassplotchart);
            }
            // Once every borehole has been captured, both charts are cleared so the last
            // borehole's data is not left on the controls, and the report is then loaded from the
            // embedded template resource into llplreportviewer.
            classindexchart.Annotations.Clear();
            classindexchart.Series.Clear();
            classindexchart.Header = "";
            bhclassplotchart.Annotations.Clear();
            bhclassplotchart.Series.Clear();
            bhclassplotchart.Header = "";
            reportviewer("JalvaTra.Resources.llplbhclassliquidcharts.mrt", llplreportviewer);
        }
    }
}
