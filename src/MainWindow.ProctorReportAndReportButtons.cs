/*
 * Builds the Proctor compaction chart images for the reports, and handles the report buttons and
 * the mass-unit selector of the water content table. proctorreport runs over the data set twice.
 * First it makes one chart per borehole holding every sample of that borehole, then one chart per
 * sample. Each chart gets the measured points, the zero-air-void line and a cubic spline from
 * NSpline.data, and the spline's maximum is written into the sample row before reportaddimage
 * takes the chart. The two charts are shared fields reused on every iteration, so each iteration
 * clears them first and the method clears them again at the end. The click handlers run the needed
 * image builders before reportviewer opens an embedded template, so the images exist when the
 * report reads them.
 */
using Syncfusion.UI.Xaml.Charts;
using System;
using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Diagnostics.Eventing.Reader;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;



namespace JalvaTra
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// Both passes recompute the optimum from the current Proctor rows with the same fit, so a
        /// sample's stored values come out the same from either pass. Must run before any Proctor
        /// template is shown, because it produces the chart images those reports use.
        /// </summary>
        public void proctorreport()
        {


            // The non-public UpdateArea(bool) overload is looked up by reflection, once for each
            // chart, and called with true before each capture. If the lookup finds nothing the
            // variable is null and the later ?.Invoke calls do nothing.
            System.Reflection.MethodInfo methodinfochartbh = bhproctorsfchart.GetType().GetMethod("UpdateArea", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(bool) }, null);
            System.Reflection.MethodInfo methodinfochart = proctorsfchart.GetType().GetMethod("UpdateArea", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(bool) }, null);

            // A sample row deleted in the grid is committed first: reading it throws, and
            // reportaddimage commits Samples inside the loop.
            Dset.Samples.AcceptChanges();

            // First pass: one image per borehole row, combining all samples whose BH text equals
            // this borehole's.
            foreach (DataRow bhrow in Dset.Boreholes.Rows)
            {
                // The same chart object serves every borehole, so the previous borehole's series
                // and annotations must go before drawing.
                bhproctorsfchart.Annotations.Clear();
                bhproctorsfchart.Series.Clear();

                bhproctorsfchart.Header = "";
                // BH is compared as text. A borehole with no matching sample still gets an image,
                // showing only its header.
                var BH = bhrow["BH"].ToString();
                bhproctorsfchart.Header = BH;



                // Samples is scanned in full for each borehole, so the work grows with boreholes
                // times samples.
                foreach (DataRow row1 in Dset.Samples.Rows)
                {

                    if (row1["BH"].ToString() == BH)
                    {



                        // Sample2 is captured by the LINQ lambdas below. The queries are deferred,
                        // so they read Proctor again every time they are enumerated.
                        string Sample2 = row1["sample"].ToString();
                        // A missing or non-double proctorgs gives 0, and the label then reads "Gs:
                        // 0".
                        double Gs2 = row1["proctorgs"] as double? ?? 0;
                        // Rows marked Deleted are filtered out before any field is read, since
                        // reading a deleted row's current values throws. This query is enumerated
                        // by the copy loop and again by the chart.
                        var seriesc = Dset.Proctor.AsEnumerable()
                          .Where(row => row.RowState != DataRowState.Deleted && row.Field<string>("sample") == Sample2)
                          .Select(row => new { moistcontennt = row.Field<double>("moistcontennt"), dryunitweight = row.Field<double>("dryunitweight") });


                        {

                            // A copy of the points sorted by moisture. The scatter series below is
                            // bound to the query itself, not to this copy.
                            DataTable dt = new DataTable();
                            dt.Columns.Add("moistcontennt", typeof(double));
                            dt.Columns.Add("dryunitweight", typeof(double));
                            foreach (var item in seriesc)
                            {
                                dt.Rows.Add(item.moistcontennt, item.dryunitweight);
                            }
                            DataView DV = dt.DefaultView;
                            DV.Sort = "moistcontennt ASC";
                            DataTable dtS = DV.ToTable();
                            dt.DefaultView.Sort = "dryunitweight ASC";

                            {
                                DataTable dtR = DV.ToTable();
                                if (dtR.Rows.Count > 0)
                                {

                                    double.Parse(dtR.Rows[0]["dryunitweight"].ToString());
                                }
                                // Measured points are drawn as 5 by 5 markers, one unlabelled
                                // scatter series per sample on the borehole chart.
                                ScatterSeries series = new ScatterSeries() { ListenPropertyChange = true, ScatterHeight = 5, ScatterWidth = 5 };
                                series.ItemsSource = seriesc;
                                series.XBindingPath = "moistcontennt";
                                series.YBindingPath = "dryunitweight";

                                bhproctorsfchart.Series.Add(series);

                                {
                                    // Zero-air-void values come from each Proctor row's gammazav
                                    // column, paired with the same moisture values.
                                    var series1 = Dset.Proctor.AsEnumerable()
                                         .Where(row => row.RowState != DataRowState.Deleted && row.Field<string>("sample") == Sample2)
                                         .Select(row => new { moistcontennt = row.Field<double>("moistcontennt"), gammazav = row.Field<double>("gammazav") });



                                    DataTable dt1 = new DataTable();
                                    dt1.Columns.Add("moistcontennt", typeof(double));
                                    dt1.Columns.Add("gammazav", typeof(double));
                                    foreach (var item in series1)
                                    {
                                        dt1.Rows.Add(item.moistcontennt, item.gammazav);
                                    }
                                    // The Gs label is pinned to the sample's first Proctor row in
                                    // table order, which need not be the lowest moisture. With no
                                    // rows, no label is added.
                                    if (dt1.Rows.Count > 0)
                                    {
                                        var moistcontennt = series1.First().moistcontennt;
                                        var gammazav = series1.First().gammazav;
                                        TextAnnotation annotation1 = new TextAnnotation();
                                        annotation1.X1 = moistcontennt;
                                        annotation1.Y1 = gammazav;
                                        annotation1.Text = "Gs: " + Gs2.ToString();
                                        bhproctorsfchart.Annotations.Add(annotation1);
                                    }
                                    // Sorting by moisture makes the line run left to right instead
                                    // of in entry order.
                                    DataView DV2 = dt1.DefaultView;
                                    DV2.Sort = "moistcontennt ASC";
                                    DataTable dtS2 = DV2.ToTable();


                                    LineSeries series2 = new LineSeries();
                                    series2.ListenPropertyChange = true;
                                    series2.Label = "γzav";
                                    series2.Interior = Brushes.Black;
                                    series2.ItemsSource = dtS2;
                                    series2.XBindingPath = "moistcontennt";
                                    series2.YBindingPath = "gammazav";

                                    bhproctorsfchart.Series.Add(series2);

                                    // Each row returned here is used below as one cubic piece:
                                    // coefficients a, b, c, d over the moisture interval x1 to x2.
                                    var dataTable1 = NSpline.data(Dset.Proctor, "moistcontennt", "dryunitweight", Sample2);


                                    // With no spline rows, the sample's stored optimum is left
                                    // untouched and no curve is drawn.
                                    if (dataTable1.Rows.Count > 0)
                                    {
                                        // Old results are cleared first. If no piece has a
                                        // maximum, the sample then ends with empty optimum cells
                                        // rather than stale ones.
                                        row1["proctorgammadmax"] = DBNull.Value;
                                        row1["proctorwopt"] = DBNull.Value;
                                        DataTable curvedt = new DataTable();
                                        curvedt.Columns.Add("x", typeof(double));
                                        curvedt.Columns.Add("y", typeof(double));
                                        // Later pieces overwrite the row values. If several pieces
                                        // each hold a maximum, the last one found is stored, while
                                        // every one of them gets an annotation.
                                        for (int i = 0; i < dataTable1.Rows.Count; i++)
                                        {
                                            DataRow row3 = dataTable1.Rows[i];
                                            double a = Convert.ToDouble(row3["a"].ToString());
                                            double b = Convert.ToDouble(row3["b"].ToString());
                                            double c = Convert.ToDouble(row3["c"].ToString());
                                            double d = Convert.ToDouble(row3["d"].ToString());
                                            double x1 = Convert.ToDouble(row3["x1"].ToString());
                                            double x2 = Convert.ToDouble(row3["x2"].ToString());

                                            // The piece is sampled every 0.1 moisture units from
                                            // x1 while x <= x2. For x1 = 10 and x2 = 12 that is
                                            // about 21 points, and neighbouring pieces both add
                                            // their shared knot.
                                            for (double x = x1; x <= x2; x += 0.1)
                                            {
                                                // Local cubic in t = x - x1: y = a t^3 + b t^2 + c t
                                                // + d, so d is the value at x1.
                                                double y = a * Math.Pow(x - x1, 3) + b * Math.Pow(x - x1, 2) + c * Math.Pow(x - x1, 1) + d;
                                                curvedt.Rows.Add(x, y);
                                            }

                                            // Setting the derivative 3a t^2 + 2b t + c to zero
                                            // gives t = (-2b ± sqrt(4b^2 - 12ac)) / (6a). A
                                            // negative discriminant means no turning point, and
                                            // the piece is skipped. The search runs only when the
                                            // spline has at least two pieces.
                                            if (dataTable1.Rows.Count >= 2 & (4 * b * b >= 12 * a * c))
                                            {
                                                // Example: a = -1, b = 0, c = 3, x1 = 10 gives
                                                // sqrt(36) = 6. This root is t = 6 / -6 = -1, so x =
                                                // 9, outside the piece. With a = 0 the division
                                                // yields an infinity or NaN, which fails the range
                                                // test, so such a piece gives no optimum.
                                                var opt1x1 = (-2 * b + Math.Pow((4 * b * b - 12 * a * c), 0.5)) / (6 * a) + x1;
                                                var opt2x1 = (-2 * b - Math.Pow((4 * b * b - 12 * a * c), 0.5)) / (6 * a) + x1;

                                                // The root must lie in [x1, x2); the upper end is
                                                // excluded so a shared knot counts for only one
                                                // segment. Both roots are looked at; a cubic has at
                                                // most one maximum.
                                                if (opt1x1 >= x1 & opt1x1 < x2)
                                                {
                                                    double opt1x = opt1x1;
                                                    // A root is kept only if the second derivative 6a t
                                                    // + 2b is negative, so minima are ignored.
                                                    if (((6 * a) * (opt1x - x1) + (2 * b)) < 0)
                                                    {
                                                        // The curve is evaluated at the root with the same
                                                        // local cubic used for plotting.
                                                        double opt1y = a * Math.Pow(opt1x - x1, 3) + b * Math.Pow(opt1x - x1, 2) + c * Math.Pow(opt1x - x1, 1) + d;
                                                        // The root's moisture goes to proctorwopt and the
                                                        // curve value there to proctorgammadmax.
                                                        row1["proctorwopt"] = opt1x;
                                                        row1["proctorgammadmax"] = opt1y;
                                                        // The maximum is labelled with the sample name,
                                                        // which tells samples apart on the shared borehole
                                                        // chart.
                                                        TextAnnotation annotation = new TextAnnotation();
                                                        annotation.X1 = opt1x;
                                                        annotation.Y1 = opt1y;
                                                        annotation.Text = Sample2;
                                                        bhproctorsfchart.Annotations.Add(annotation);



                                                    }

                                                }
                                                if (opt2x1 >= x1 & opt2x1 < x2)
                                                {
                                                    double opt2x = opt2x1;
                                                    // Continuing the example, the other root is t = (0 -
                                                    // 6) / -6 = 1, x = 11, inside [10, 12). Here 6a t +
                                                    // 2b = -6, so it is a maximum with y = -1 + 0 + 3 +
                                                    // 10 = 12.
                                                    if (((6 * a) * (opt2x - x1) + (2 * b)) < 0)
                                                    {
                                                        double opt2y = a * Math.Pow(opt2x - x1, 3) + b * Math.Pow(opt2x - x1, 2) + c * Math.Pow(opt2x - x1, 1) + d;
                                                        row1["proctorwopt"] = opt2x;
                                                        row1["proctorgammadmax"] = opt2y;
                                                        TextAnnotation annotation = new TextAnnotation();
                                                        annotation.X1 = opt2x;
                                                        annotation.Y1 = opt2y;
                                                        annotation.Text = Sample2;
                                                        bhproctorsfchart.Annotations.Add(annotation);
                           

                                                    }

                                                }
                                            }


                                        }
                                        // Curve points are plotted in the order added, piece by
                                        // piece, following the order of NSpline.data's rows.
                                        LineSeries series1c = new LineSeries();
                                        series1c.ListenPropertyChange = true;
                                        series1c.ItemsSource = curvedt;
                                        series1c.XBindingPath = "x";
                                        series1c.YBindingPath = "y";

                                        bhproctorsfchart.Series.Add(series1c);








                                    }
                                }



                            }



                        }
                    }
                }
                // Invoked with true once all series and annotations for the borehole are in place,
                // and before reportaddimage captures the chart.
                methodinfochartbh?.Invoke(bhproctorsfchart, parameters: new object[] { true });

                // The image is attached to the borehole row under bhproctorchart at 1024 by 500,
                // using the given host grid.
                reportaddimage(bhrow, "", bhproctorsfcharthostgrid, 1024, 500, "bhproctorchart", bhproctorsfchart);













            }



            // Second pass: one image per sample. A sample with no Proctor rows still gets a chart
            // with empty series and its name as the header.
            foreach (DataRow samplerow in Dset.Samples.Rows)
            {


                // The per-sample chart is also reused, so it is emptied for each sample.
                proctorsfchart.Annotations.Clear();
                proctorsfchart.Series.Clear();

                proctorsfchart.Header = "";
                string Sample1 = samplerow["sample"].ToString();
                // A missing or non-double proctorgs gives 0 here as well.
                double Gs1 = samplerow["proctorgs"] as double? ?? 0;
                // Deleted Proctor rows are skipped for the same reason as in the borehole pass.
                // The query is deferred and is enumerated by the copy loop and by the chart.
                var series = Dset.Proctor.AsEnumerable()
                  .Where(row => row.RowState != DataRowState.Deleted && row.Field<string>("sample") == Sample1)
                  .Select(row => new { moistcontennt = row.Field<double>("moistcontennt"), dryunitweight = row.Field<double>("dryunitweight") });


                {

                    DataTable dt = new DataTable();
                    dt.Columns.Add("moistcontennt", typeof(double));
                    dt.Columns.Add("dryunitweight", typeof(double));
                    foreach (var item in series)
                    {
                        dt.Rows.Add(item.moistcontennt, item.dryunitweight);
                    }
                    DataView DV = dt.DefaultView;
                    DV.Sort = "moistcontennt ASC";
                    DataTable dtS = DV.ToTable();
                    dt.DefaultView.Sort = "dryunitweight ASC";

                    {
                        DataTable dtR = DV.ToTable();
                        if (dtR.Rows.Count > 0)
                        {

                            double.Parse(dtR.Rows[0]["dryunitweight"].ToString());
                        }
                        // Unlike the borehole pass, this scatter is labelled Points and no maximum
                        // annotation is drawn. The optimum is still written to the sample row.
                        ScatterSeries series2 = new ScatterSeries() { ListenPropertyChange = true, ScatterHeight = 5, ScatterWidth = 5 };
                        series2.Label = "Points";
                        series2.ItemsSource = series;
                        series2.XBindingPath = "moistcontennt";
                        series2.YBindingPath = "dryunitweight";

                        proctorsfchart.Series.Add(series2);

                        {
                            // Zero-air-void points for this sample, read the same way as the
                            // measured points.
                            var series1 = Dset.Proctor.AsEnumerable()
                                 .Where(row => row.RowState != DataRowState.Deleted && row.Field<string>("sample") == Sample1)
                                 .Select(row => new { moistcontennt = row.Field<double>("moistcontennt"), gammazav = row.Field<double>("gammazav") });



                            DataTable dt1 = new DataTable();
                            dt1.Columns.Add("moistcontennt", typeof(double));
                            dt1.Columns.Add("gammazav", typeof(double));
                            foreach (var item in series1)
                            {
                                dt1.Rows.Add(item.moistcontennt, item.gammazav);
                            }
                            DataView DV1 = dt1.DefaultView;
                            DV1.Sort = "moistcontennt ASC";
                            DataTable dtS1 = DV1.ToTable();
                            // The Gs label again sits at the sample's first Proctor row in table
                            // order.
                            if (dt1.Rows.Count > 0)
                            {
                                var moistcontennt = series1.First().moistcontennt;
                                var gammazav = series1.First().gammazav;
                                TextAnnotation annotation1 = new TextAnnotation();
                                annotation1.X1 = moistcontennt;
                                annotation1.Y1 = gammazav;
                                annotation1.Text = "Gs: " + Gs1.ToString();
                                proctorsfchart.Annotations.Add(annotation1);
                            }


                            // Bound to the moisture-sorted copy so the line is drawn left to
                            // right.
                            LineSeries series3 = new LineSeries();
                            series3.ListenPropertyChange = true;
                            series3.Label = "γzav";
                            series3.Interior = Brushes.Black;
                            series3.ItemsSource = dtS1;
                            series3.XBindingPath = "moistcontennt";
                            series3.YBindingPath = "gammazav";

                            proctorsfchart.Series.Add(series3);



                            // Same spline fit as the borehole pass. For a sample matched to a
                            // borehole, the values written here equal those from the first pass.
                            var dataTable2 = NSpline.data(Dset.Proctor, "moistcontennt", "dryunitweight", Sample1);


                            if (dataTable2.Rows.Count > 0)
                            {
                                // Cleared first so a sample whose spline has no maximum ends with
                                // empty cells.
                                samplerow["proctorgammadmax"] = DBNull.Value;
                                samplerow["proctorwopt"] = DBNull.Value;
                                DataTable curvedt = new DataTable();
                                curvedt.Columns.Add("x", typeof(double));
                                curvedt.Columns.Add("y", typeof(double));
                                // Repeats the borehole pass's walk over the pieces and its maximum
                                // test, but writes only to samplerow and adds no annotations.
                                for (int i = 0; i < dataTable2.Rows.Count; i++)
                                {
                                    DataRow row3 = dataTable2.Rows[i];
                                    double a = Convert.ToDouble(row3["a"].ToString());
                                    double b = Convert.ToDouble(row3["b"].ToString());
                                    double c = Convert.ToDouble(row3["c"].ToString());
                                    double d = Convert.ToDouble(row3["d"].ToString());
                                    double x1 = Convert.ToDouble(row3["x1"].ToString());
                                    double x2 = Convert.ToDouble(row3["x2"].ToString());

                                    // Sampled every 0.1 from x1 up to x2, as in the borehole pass.
                                    for (double x = x1; x <= x2; x += 0.1)
                                    {
                                        double y = a * Math.Pow(x - x1, 3) + b * Math.Pow(x - x1, 2) + c * Math.Pow(x - x1, 1) + d;
                                        curvedt.Rows.Add(x, y);
                                    }

                                    // Requires at least two pieces and a non-negative discriminant
                                    // of the derivative, as above.
                                    if (dataTable2.Rows.Count >= 2 & (4 * b * b >= 12 * a * c))
                                    {
                                        // Roots of the cubic's derivative in local t, shifted back
                                        // to absolute moisture by adding x1.
                                        var opt1x1 = (-2 * b + Math.Pow((4 * b * b - 12 * a * c), 0.5)) / (6 * a) + x1;
                                        var opt2x1 = (-2 * b - Math.Pow((4 * b * b - 12 * a * c), 0.5)) / (6 * a) + x1;

                                        // The upper bound is excluded so a shared knot is tested
                                        // by only one piece.
                                        if (opt1x1 >= x1 & opt1x1 < x2)
                                        {
                                            double opt1x = opt1x1;
                                            // Only a negative second derivative, meaning a
                                            // maximum, is stored.
                                            if (((6 * a) * (opt1x - x1) + (2 * b)) < 0)
                                            {
                                                double opt1y = a * Math.Pow(opt1x - x1, 3) + b * Math.Pow(opt1x - x1, 2) + c * Math.Pow(opt1x - x1, 1) + d;
                                                samplerow["proctorwopt"] = opt1x;
                                                samplerow["proctorgammadmax"] = opt1y;
                                            }

                                        }
                                        if (opt2x1 >= x1 & opt2x1 < x2)
                                        {
                                            double opt2x = opt2x1;
                                            if (((6 * a) * (opt2x - x1) + (2 * b)) < 0)
                                            {
                                                double opt2y = a * Math.Pow(opt2x - x1, 3) + b * Math.Pow(opt2x - x1, 2) + c * Math.Pow(opt2x - x1, 1) + d;

                                                // When several roots pass across the pieces, the
                                                // last one assigned wins.
                                                samplerow["proctorwopt"] = opt2x;
                                                samplerow["proctorgammadmax"] = opt2y;
                                     
                                            }

                                        }
                                    }


                                } LineSeries series1cc = new LineSeries();
                                // The fitted curve is added only when the spline has rows, and is
                                // labelled Curve.
                                series1cc.ListenPropertyChange = true;
                                series1cc.Label = "Curve";
                                series1cc.ItemsSource = curvedt;


                                series1cc.XBindingPath = "x";
                                series1cc.YBindingPath = "y";

                                proctorsfchart.Series.Add(series1cc);



                            }


                          // The header is the sample name, set just before the capture.
                          proctorsfchart.Header = Sample1;
                            // Invoked after the chart is complete for this sample and before the
                            // image is taken.
                            methodinfochart?.Invoke(proctorsfchart, parameters: new object[] { true });

                            // The image is stored on the sample row under proctorchartimage at
                            // 1024 by 500.
                            reportaddimage(samplerow, "", proctorsfcharthostgrid, 1024, 500, "proctorchartimage", proctorsfchart);




                        }

                    }



                }


            }
            // Both shared charts are left blank once the report images have been made.
            bhproctorsfchart.Annotations.Clear();
            bhproctorsfchart.Series.Clear();

            bhproctorsfchart.Header = "";


            proctorsfchart.Annotations.Clear();
            proctorsfchart.Series.Clear();

            proctorsfchart.Header = "";


        }

        /// <summary>
        /// Each Proctor button rebuilds all chart images first, then opens its embedded .mrt
        /// template in proctorreportviewer. These handlers differ only in the resource name.
        /// </summary>
        private void proctorreportastm_Click(object sender, RoutedEventArgs e)
        {
            proctorreport();
            reportviewer("JalvaTra.Resources.proctor1testastm.mrt", proctorreportviewer);

        }

        /// <summary>
        /// Same sequence as the other Proctor buttons, with a different template.
        /// </summary>
        private void proctorreportdartis_Click(object sender, RoutedEventArgs e)
        {
            proctorreport();
            reportviewer("JalvaTra.Resources.proctor1testdartis.mrt", proctorreportviewer);
        }

        /// <summary>
        /// Sieve images are built first, then the Proctor images, before the combined template
        /// opens.
        /// </summary>
        private void proctorreportsieve_Click(object sender, RoutedEventArgs e)
        {
            grainsizesievereport();
            proctorreport();
            reportviewer("JalvaTra.Resources.proctor1testsieve.mrt", proctorreportviewer);
        }

        /// <summary>
        /// The borehole template uses the same images, built by proctorreport.
        /// </summary>
        private void proctorreportbh_Click(object sender, RoutedEventArgs e)
        {
            proctorreport();
            reportviewer("JalvaTra.Resources.proctorbh.mrt", proctorreportviewer);
        }

        /// <summary>
        /// Opens its template directly, without building any chart images first.
        /// </summary>
        private void spgreportviewerbutton_Click(object sender, RoutedEventArgs e)
        {


            reportviewer("JalvaTra.Resources.DLabReportspecificgravity.mrt", spgreportviewer);


        }

        /// <summary>
        /// Both particle templates go through grainsizereport, but at different image sizes: 1024
        /// by 500 here and 1024 by 768 for the no-class template.
        /// </summary>
        private void particleastmreport_Click(object sender, RoutedEventArgs e)
        {




            // The image size is passed in, so the template must match the size used here.
            grainsizereport(1024, 500);
            reportviewer("JalvaTra.Resources.particleastm1test.mrt", particlereportviewer);








        }

        /// <summary>
        /// Same builder as the button above, with the taller 1024 by 768 images.
        /// </summary>
        private void particlnoclassreport_Click(object sender, RoutedEventArgs e)
        {




            grainsizereport(1024, 768);
            reportviewer("JalvaTra.Resources.particleastmnoclass1test.mrt", particlereportviewer);









        }

        /// <summary>
        /// Runs grainsizehydroreport before opening its template in particlereportviewer.
        /// </summary>
        private void particlhydroreport_Click(object sender, RoutedEventArgs e)
        {

            grainsizehydroreport();
            reportviewer("JalvaTra.Resources.particlehydro1test.mrt", particlereportviewer);
        }

        /// <summary>
        /// Runs grainsizebhreport before opening its template in particlereportviewer.
        /// </summary>
        private void particlbhreport_Click(object sender, RoutedEventArgs e)
        {


            grainsizebhreport();
            reportviewer("JalvaTra.Resources.particlebhbasic.mrt", particlereportviewer);

        }





        /// <summary>
        /// The remaining buttons open their templates straight away in their own viewer, with no
        /// chart preparation.
        /// </summary>
        private void constantheadreport_Click(object sender, RoutedEventArgs e)
        {
            reportviewer("JalvaTra.Resources.DLabReportconstanthead.mrt", permreportviewer);
        }

        private void fallingtheadreport_Click(object sender, RoutedEventArgs e)
        {
            reportviewer("JalvaTra.Resources.DLabReportfallinghead.mrt", permreportviewer);
        }

        private void basic_Click(object sender, RoutedEventArgs e)
        {
            reportviewer("JalvaTra.Resources.uncbasic.mrt", uncreportviewer);
        }

        private void withtestdata_Click(object sender, RoutedEventArgs e)
        {
            reportviewer("JalvaTra.Resources.uncbasictestdata.mrt", uncreportviewer);
        }

        private void shearreport_Click(object sender, RoutedEventArgs e)
        {
            reportviewer("JalvaTra.Resources.shear.mrt", shearreportviewer);
        }

        private void consreport_Click(object sender, RoutedEventArgs e)
        {
            reportviewer("JalvaTra.Resources.consolidation.mrt", consreportviewer);
        }




        /// <summary>
        /// Converts the stored masses when the user switches the mass unit, and records the new
        /// unit in the General row so later switches know the current unit.
        /// </summary>
        private void wunit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            {
                var selected = wunit.SelectedIndex;

                string unit = "";

                // Index 0 means grams and 1 means pounds. Any other index leaves unit empty, which
                // matches neither branch below, so only the commit at the end runs.
                if (selected == 0)
                {
                    unit = "gr";
                }
                else if (selected == 1)
                {
                    unit = "lb";
                }




                // Dset.General must hold at least one row, since the unit setting is read from its
                // first row.
                DataRow generaldatarow = Dset.General[0];




                string dbunit = generaldatarow["wunit"].ToString();
                // Returning when the choice equals the stored unit keeps values from being
                // converted twice.
                if (unit == dbunit)
                { return; }


                if (unit == "lb")
                {
                    foreach (DataRow row in Dset.WaterContent.Rows)
                    {
                        // Deleted rows and empty cells are left as they are. Grams to pounds
                        // divides by 453.59237, so 453.59237 g becomes 1 lb. Repeated switches can
                        // add small floating-point drift.
                        if (row.RowState == DataRowState.Deleted) continue;
                        // Only these three columns are rescaled, and each non-empty value is cast
                        // straight to double.
                        foreach (string column in new[] { "Mc", "Mcms", "Mcds" })
                            if (row[column] != DBNull.Value) row[column] = UnitsNet.Mass.FromGrams((double)row[column]).Pounds;
                    }

                    // The stored unit and the grid headers are updated together, so the General
                    // row and the grid labels agree.
                    generaldatarow["wunit"] = "lb";
                    wtable1.Header = "mass of container and moist specimen,(lb)";
                    wtable2.Header = "mass of container and oven dry specimen,(lb)";
                    wtable3.Header = "mass of container,(lb)";
                    wtable4.Header = "mass of water,(lb)";
                    wtable5.Header = "mass of oven dry specimen,(lb)";






                }
                else if (unit == "gr")
                {
                    foreach (DataRow row in Dset.WaterContent.Rows)
                    {
                        if (row.RowState == DataRowState.Deleted) continue;
                        // Pounds back to grams multiplies by 453.59237, so 2 lb becomes 907.18474
                        // g. Deleted rows and empty cells are skipped, as in the other branch.
                        foreach (string column in new[] { "Mc", "Mcms", "Mcds" })
                            if (row[column] != DBNull.Value) row[column] = UnitsNet.Mass.FromPounds((double)row[column]).Grams;
                    }


                    // Records grams as the current unit so the next switch converts in the right
                    // direction.
                    generaldatarow["wunit"] = "gr";
                    wtable1.Header = "mass of container and moist specimen,(gr)";
                    wtable2.Header = "mass of container and oven dry specimen,(gr)";
                    wtable3.Header = "mass of container,(gr)";
                    wtable4.Header = "mass of water,(gr)";
                    wtable5.Header = "mass of oven dry specimen,(gr)";


                }

                // Committing makes the rescaled rows count as unchanged and removes any rows
                // marked Deleted from the table.
                Dset.WaterContent.AcceptChanges();
            }
        }

    }
}
