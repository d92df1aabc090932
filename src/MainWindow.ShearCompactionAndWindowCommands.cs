/*
 * Handles several main-window actions: it fits direct shear strength lines, copies values for
 * classification, answers menu and close events, sets the Proctor method, and plots compaction
 * curves by borehole. The direct shear and Proctor handlers share one pattern. They read the
 * selection from a combo box, query the shared dataset `Dset` with LINQ, build small `DataTable`s
 * for Syncfusion chart series, and write the derived results back into the matching `Samples`
 * rows. They then hand the chart to `addimage` or `bhaddimage`. Several handlers call
 * `AcceptChanges`, which commits every pending edit in that table or in the whole dataset, so
 * deleted rows disappear for good.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using System.Xml;
using UnitsNet;

using System.Diagnostics;
using Stimulsoft.Report;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Tools.Controls;
using JalvaTra.Properties;
using Stimulsoft.Report.Dictionary;
using System.Resources;
using MathNet.Numerics.LinearAlgebra;

namespace JalvaTra
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private void directshearC_Click(object sender, RoutedEventArgs e)
        {
            // The chart is redrawn before the selection is checked, so it is refreshed even when
            // the handler then stops.
            directshearchart();

            DataRowView row = dshearsamplecombo.SelectedItem as DataRowView;
            String Sample;
            if (row == null) {
                System.Windows.MessageBox.Show("Please select a sample");
                return;
            }

            Sample = row["sample"].ToString();

            // The query is deferred, so it is run again by `Count()` and again by the `foreach`.
            // Rows marked deleted are skipped here because reading their fields would throw.
            var tests = (from row1 in Dset.Dshear.AsEnumerable()
                         where row1.RowState != DataRowState.Deleted && row1.Field<string>("sample") == Sample
                         select new { TestNo = row1.Field<int>("TestNo"), normalstress = row1.Field<double>("normalstress") }).AsEnumerable();

            // The handler stops when the sample has fewer than two tests, which is the least a
            // straight-line fit can use.
            if (tests.Count()<2)
            {
                System.Windows.MessageBox.Show("At least 3 test data is required");
                return;
            }
            // The largest normal stress sets the right end of both fit lines drawn below.
            var maxnormal = (from row1 in Dset.Dshear.AsEnumerable()
                             where row1.RowState != DataRowState.Deleted && row1.Field<string>("sample") == Sample
                             select row1.Field<double>("normalstress")).ToList().Max();

            // Holds one row per test that has shear readings. It is both the scatter source and
            // the input to the line fit.
            DataTable dt = new DataTable();
            dt.Columns.Add("normalstress", typeof(double));
            dt.Columns.Add("peakshearstrength", typeof(double));
            dt.Columns.Add("ultshearstrength", typeof(double));
            dt.Columns.Add("sample", typeof(string));
            foreach (var i in tests)
            {
                double normal = i.normalstress;
                int testno = i.TestNo;

                // Shear stress readings for one test, in table order.
                var shearstresses = (from row1 in Dset.DirectShear.AsEnumerable()
                                     where row1.RowState != DataRowState.Deleted && row1.Field<string>("sample") == Sample && row1.Field<int>("TestNo") == testno
                                     select row1.Field<double>("shearstress")).ToList();
                // A test with no readings adds no row, so `dt` can hold fewer rows than `tests`.
                if (shearstresses.Count > 0)
                {
                    double peakstrength = shearstresses.Max();
                    // The ultimate strength is the last reading in table order, not the smallest.
                    // This relies on the readings being stored in shearing order.
                    double ultstrength = shearstresses.Last();
                    dt.Rows.Add(normal, peakstrength, ultstrength, Sample);
                    // Writes peak and ultimate strength into the first matching `Dshear` row only.
                    for (int h = 0; h < Dset.Dshear.Rows.Count; h++)
                    {
                        if (Dset.Dshear.Rows[h].RowState != DataRowState.Deleted && Dset.Dshear.Rows[h]["sample"].ToString() == Sample & Convert.ToInt32(Dset.Dshear.Rows[h]["TestNo"].ToString()) == testno)
                        {
                            Dset.Dshear.Rows[h]["peakshearstrength"] = peakstrength;
                            Dset.Dshear.Rows[h]["ultshearstrength"] = ultstrength;
                            break;
                        }
                    }
                }
            }

            if (dt.Rows.Count>0)
            {
                double slope = 0;
                double cohesion = 0;
                double ultslope = 0;
                double ultcohesion = 0;

                // As used here, index 0 of the `fitline.normal` result is the slope and index 1 is
                // the intercept. The fit runs once per value read.
                slope = Convert.ToDouble(fitline.normal(dt, "normalstress", "peakshearstrength", Sample)[0].ToString());
                cohesion = Convert.ToDouble(fitline.normal(dt, "normalstress", "peakshearstrength", Sample)[1].ToString());
                ultslope = Convert.ToDouble(fitline.normal(dt, "normalstress", "ultshearstrength", Sample)[0].ToString());
                ultcohesion = Convert.ToDouble(fitline.normal(dt, "normalstress", "ultshearstrength", Sample)[1].ToString());

                // Turns the slope into a friction angle in degrees. For example, a slope of 0.5
                // gives atan(0.5) = 26.57°.
                double angle = Math.Atan(slope) * 180 / Math.PI;
                double ultangle = Math.Atan(ultslope) * 180 / Math.PI;

                directshearChart.Series.Clear();
                directshearChart.Header = "";
                ScatterSeries customScatter = new ScatterSeries();
                customScatter.ListenPropertyChange = true;
                customScatter.ScatterHeight = 10;
                customScatter.ScatterWidth = 10;
                customScatter.Label = "ⱷ´ test points";
                customScatter.ItemsSource = dt;
                customScatter.XBindingPath = "normalstress";
                customScatter.YBindingPath = "peakshearstrength";
                directshearChart.Series.Add(customScatter);

                ScatterSeries customScatter2 = new ScatterSeries();
                customScatter2.ListenPropertyChange = true;
                customScatter2.ScatterHeight = 10;
                customScatter2.ScatterWidth = 10;
                customScatter2.Label = "ⱷ´u test points";
                customScatter2.ItemsSource = dt;
                customScatter2.XBindingPath = "normalstress";
                customScatter2.YBindingPath = "ultshearstrength";
                directshearChart.Series.Add(customScatter2);

                DataTable dt2 = new DataTable();
                dt2.Columns.Add("normalstress", typeof(double));
                dt2.Columns.Add("peakshearstrength", typeof(double));
                // The fit line runs from zero normal stress to `maxnormal`. With cohesion 10,
                // slope 0.5 and maxnormal 200, the endpoints are (0, 10) and (200, 110).
                dt2.Rows.Add(0, cohesion);
                dt2.Rows.Add(maxnormal, slope * maxnormal + cohesion);

                var customSeries = new LineSeries();
                customSeries.ListenPropertyChange = true;
                customSeries.Label = "ⱷ´ fit line";
                customSeries.ItemsSource = dt2;
                customSeries.XBindingPath = "normalstress";
                customSeries.YBindingPath = "peakshearstrength";
                directshearChart.Series.Add(customSeries);

                DataTable dt3 = new DataTable();
                dt3.Columns.Add("normalstress", typeof(double));
                dt3.Columns.Add("ultshearstrength", typeof(double));
                dt3.Rows.Add(0, ultcohesion);
                dt3.Rows.Add(maxnormal, ultslope * maxnormal + ultcohesion);

                var customSeries2 = new LineSeries();
                customSeries2.ListenPropertyChange = true;
                customSeries2.Label = "ⱷ´u fit line";
                customSeries2.ItemsSource = dt3;
                customSeries2.XBindingPath = "normalstress";
                customSeries2.YBindingPath = "ultshearstrength";
                directshearChart.Series.Add(customSeries2);

                directshearChart.Header = Sample;

                // Stores cohesion and friction angles on the first `Samples` row whose name
                // matches.
                for (int i = 0; i < Dset.Samples.Rows.Count; i++)
                {
                    if (Dset.Samples.Rows[i]["sample"].ToString() == Sample)
                    {
                        Dset.Samples.Rows[i]["cohesiondh"] = cohesion;
                        Dset.Samples.Rows[i]["ultcohesiondh"] = ultcohesion;
                        Dset.Samples.Rows[i]["angleoffriction"] = angle;
                        Dset.Samples.Rows[i]["ultangleoffriction"] = ultangle;
                        break;
                    }
                }

                // Runs only after a successful fit, so a sample with no shear readings gets no
                // image.
                addimage(dshearsamplecombo, "Direct Shear", directshearCharthostgrid, 700, 500, "dshearchartimage", directshearChart);
            }
        }

        private void autoclassify_Checked(object sender, RoutedEventArgs e)
        {
            // With no general record loaded, the handler returns before saving the setting, so the
            // preference stays unchanged.
            if (Dset.General.Rows.Count == 0)
            {
                return;
            }

            Settings.Default.autoclassify = true;

            // Copies each measured value into its classification column. Null sources leave any
            // existing classification value in place.
            foreach (DataRow row in Dset.Samples.Rows)
            {
                //autoclassify
                if (row["ppass4"] != DBNull.Value)
                {
                    row["classppass4"] = row["ppass4"];
                }

                //autoclassify
                if (row["ppass10"] != DBNull.Value)
                {
                    row["classppass10"] = row["ppass10"];
                }

                //autoclassify
                if (row["ppass40"] != DBNull.Value)
                {
                    row["classppass40"] = row["ppass40"];
                }

                //autoclassify
                if (row["ppass200"] != DBNull.Value)
                {
                    row["classppass200"] = row["ppass200"];
                }

                //autoclassify
                if (row["LL"] != DBNull.Value)
                {
                    row["classll"] = row["LL"];
                }

                //autoclassify
                if (row["PL"] != DBNull.Value)
                {
                    row["classpl"] = row["PL"];
                }

                //autoclassify
                if (row["cu"] != DBNull.Value)
                {
                    row["classcu"] = row["cu"];
                }

                //autoclassify
                if (row["cc"] != DBNull.Value)
                {
                    row["classcc"] = row["cc"];
                }
            }
        }

        private void autoclassify_Unchecked(object sender, RoutedEventArgs e)
        {
            if (Dset.General.Rows.Count == 0)
            {
                return;
            }

            // Clearing the setting does not undo values already copied by `autoclassify_Checked`.
            Settings.Default.autoclassify = false;
        }

        private void infoT_Click(object sender, RoutedEventArgs e)
        {
            tabgeneral.IsSelected = true;
        }

        private void BHT_Click(object sender, RoutedEventArgs e)
        {
            bhmanagetab.IsSelected = true;
        }

        /// <summary>
        /// Copies a stream to a byte array in 16 KB chunks until `Read` returns 0. A 40 KB stream
        /// is read as 16, 16 and 8 KB. The input stream is left open.
        /// </summary>
        public static Byte[] ReadFully(Stream input)
        {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        private void Licmanager_Click(object sender, RoutedEventArgs e)
        {
            LicManager licmanager = new LicManager();
            licmanager.Show();
        }

        private void Help_Click(object sender, RoutedEventArgs e)
        {
            // Opens the help file from the application folder, handing the path to the shell.
            Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HelpCHM.chm"));
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A prompt appears only when a file is open and saving is enabled. In every other case
            // the application shuts down at once.
            if (filename != "" & save.IsEnabled == true)
            {
                // Once the user has answered Yes or No, a later close event skips the prompt and
                // does not cancel.
                if (isconfirmed == false)
                {
                    MessageBoxResult result = System.Windows.MessageBox.Show("Would you like to save on exitting?", "Exiting Rallafen Soil Lab", MessageBoxButton.YesNoCancel);

                    if (result == MessageBoxResult.Yes)
                    {
                        Settings.Default.Save();
                        // `Encoding.Unicode` is UTF-16. `FileMode.Create` overwrites the existing
                        // file.
                        XmlTextWriter writer = new XmlTextWriter(new FileStream(filename, FileMode.Create), System.Text.Encoding.Unicode);
                        Dset.WriteXml(writer);
                        writer.Close();
                        System.Windows.Application.Current.Shutdown();
                    }
                    else if (result == MessageBoxResult.No)
                    {
                        System.Windows.Application.Current.Shutdown();
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        // Cancel keeps the window open and leaves isconfirmed unset, so the
                        // next close prompts again.
                        e.Cancel = true;
                    }

                    // Set after the Yes and No branches have already called `Shutdown`, so closing
                    // events raised afterwards do not prompt again.
                    isconfirmed = result != MessageBoxResult.Cancel;
                }
            }
            else
            {
                System.Windows.Application.Current.Shutdown();
            }
        }

        private void dshearsamplecombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The chart is cleared on every selection change, before the selection is checked.
            directshearChart.Series.Clear();
            string Sample = string.Empty;
            string BH = string.Empty;
            int testno;

            // Reads the test from `dshearcombo`, not from the combo box that raised the event.
            DataRowView row = dshearcombo.SelectedItem as DataRowView;
            if (row == null)
            {
                return;
            }

            testno = Convert.ToInt32(row["TestNo"].ToString());
            BH = row["BH"].ToString();
            Sample = row["sample"].ToString();

            // Column defaults make new `DirectShear` rows, such as rows added in a grid, belong to
            // the selected test, borehole and sample.
            Dset.DirectShear.Columns["TestNo"].DefaultValue = testno;
            Dset.DirectShear.Columns["BH"].DefaultValue = BH;
            Dset.DirectShear.Columns["sample"].DefaultValue = Sample;
        }

        private void dshearbhcombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            directshearChart.Series.Clear();
            string Sample = string.Empty;
            string BH = string.Empty;
            int testno;

            // Same logic as `dshearsamplecombo_SelectionChanged`. It also reads `dshearcombo`, not
            // the sender.
            DataRowView row = dshearcombo.SelectedItem as DataRowView;
            if (row == null)
            {
                return;
            }

            testno = Convert.ToInt32(row["TestNo"].ToString());
            BH = row["BH"].ToString();
            Sample = row["sample"].ToString();

            Dset.DirectShear.Columns["TestNo"].DefaultValue = testno;
            Dset.DirectShear.Columns["BH"].DefaultValue = BH;
            Dset.DirectShear.Columns["sample"].DefaultValue = Sample;
        }

        private void proctorDel_Click(object sender, RoutedEventArgs e)
        {
            // Deletes the row of the grid's current cell. With no current row it only commits.
            DataRowView row = proctorlist.CurrentCell.Item as DataRowView;
            if (row != null)
            {
                row.Row.Delete();
            }

            // Committing turns the deletion into removal, so the row cannot be restored.
            // `Dset.AcceptChanges` also commits pending edits in every other table.
            Dset.Proctor.AcceptChanges();
            Dset.AcceptChanges();
        }

        private void modifiedradio_Checked(object sender, RoutedEventArgs e)
        {
            string Sample;
            DataRowView row = proctorsamplecombo.SelectedItem as DataRowView;
            if (row == null)
            {
                return;
            }

            Sample = row["sample"].ToString();

            // Sets modified-Proctor parameters (hammer weight 10, 5 layers) on the first matching
            // sample row.
            for (int i = 0; i < Dset.Samples.Rows.Count; i++)
            {
                if (Dset.Samples.Rows[i]["sample"].ToString() == Sample)
                {
                    Dset.Samples.Rows[i]["proctorhammerw"] = 10;
                    Dset.Samples.Rows[i]["proctorlayers"] = 5;
                    Dset.Samples.Rows[i]["proctorstandard"] = false;
                    Dset.Samples.Rows[i]["proctormodified"] = true;
                    // Commits all pending `Samples` edits, not only this row.
                    Dset.Samples.AcceptChanges();
                    break;
                }
            }
        }

        private void standardradio_Checked(object sender, RoutedEventArgs e)
        {
            string Sample;
            DataRowView row = proctorsamplecombo.SelectedItem as DataRowView;
            if (row == null)
            {
                return;
            }

            Sample = row["sample"].ToString();

            // Searches from the end, so the last row with this sample name is the one set to
            // standard parameters (5.5, 3 layers).
            for (int i = Dset.Samples.Rows.Count - 1; i >= 0; i--)
            {
                if (Dset.Samples.Rows[i]["sample"].ToString() == Sample)
                {
                    Dset.Samples.Rows[i]["proctorhammerw"] = 5.5;
                    Dset.Samples.Rows[i]["proctorlayers"] = 3;
                    Dset.Samples.Rows[i]["proctorstandard"] = true;
                    Dset.Samples.Rows[i]["proctormodified"] = false;
                    Dset.Samples.AcceptChanges();
                    break;
                }
            }
        }

        private void proctoraddimage_Click(object sender, RoutedEventArgs e)
        {
            // Committing first removes deleted rows from both tables before they are read below.
            Dset.Samples.AcceptChanges();
            Dset.Proctor.AcceptChanges();

            // Annotations are cleared along with the series, so labels from an earlier borehole do
            // not stay on the chart.
            bhproctorsfchart.Annotations.Clear();
            bhproctorsfchart.Series.Clear();
            bhproctorsfchart.Header = "";
            string BH;
            DataRowView row = proctorbhcombo.SelectedItem as DataRowView;
            if (row == null)
            {
                return;
            }

            BH = row["BH"].ToString();
            bhproctorsfchart.Header = BH;

            // Each sample in the selected borehole adds its own test points, zero-air-voids line,
            // spline and peak label to the one borehole chart.
            foreach (DataRow row1 in Dset.Samples.Rows)
            {
                if (row1["BH"].ToString() == BH)
                {
                    string Sample = row1["sample"].ToString();
                    // A null value or a non-double value gives Gs = 0.
                    double Gs = row1["proctorgs"] as double? ?? 0;
                    var chart = (from row2 in Dset.Proctor.AsEnumerable()
                                 where row2.RowState != DataRowState.Deleted && row2.Field<string>("sample") == Sample
                                 select new { moistcontennt = row2.Field<double>("moistcontennt"), dryunitweight = row2.Field<double>("dryunitweight") }).AsEnumerable();
                    ScatterSeries customScatter = new ScatterSeries();
                    customScatter.ListenPropertyChange = true;
                    customScatter.ScatterHeight = 5;
                    customScatter.ScatterWidth = 5;
                    customScatter.ItemsSource = chart;
                    customScatter.XBindingPath = "moistcontennt";
                    customScatter.YBindingPath = "dryunitweight";
                    bhproctorsfchart.Series.Add(customScatter);

                    // Zero-air-voids values are copied into a table so they can be counted and
                    // sorted.
                    var gammaz = (from row2 in Dset.Proctor.AsEnumerable()
                                  where row2.RowState != DataRowState.Deleted && row2.Field<string>("sample") == Sample
                                  select new { moistcontennt = row2.Field<double>("moistcontennt"), gammazav = row2.Field<double>("gammazav") }).AsEnumerable();
                    DataTable gammaz1 = new DataTable();
                    gammaz1.Columns.Add("moistcontennt", typeof(double));
                    gammaz1.Columns.Add("gammazav", typeof(double));

                    foreach (var i in gammaz)
                    {
                        gammaz1.Rows.Add(i.moistcontennt, i.gammazav);
                    }
                    // The Gs label is placed at the first zero-air-voids point in table order,
                    // before sorting.
                    if (gammaz1.Rows.Count>0)
                    {
                        double X1 = gammaz.First().moistcontennt ;
                        double Y1 = gammaz.First().gammazav;

                        TextAnnotation textannotation = new TextAnnotation();
                        textannotation.X1 = X1;
                        textannotation.Y1 = Y1;
                        textannotation.Text="Gs: " + Gs.ToString();
                        bhproctorsfchart.Annotations.Add(textannotation);
                    }

                    DataView dv2 = gammaz1.DefaultView;
                    // Sorting by moisture makes the line series draw from left to right.
                    dv2.Sort = "moistcontennt ASC";

                    DataTable sortedgammaz = dv2.ToTable();

                    var gammazav = new LineSeries();
                    gammazav.ListenPropertyChange = true;
                    gammazav.Label = "γzav";
                    gammazav.Interior = new SolidColorBrush(Colors.Black);                    
                    gammazav.ItemsSource = sortedgammaz;
                    gammazav.XBindingPath = "moistcontennt";
                    gammazav.YBindingPath = "gammazav";
                    bhproctorsfchart.Series.Add(gammazav);

                    // As used below, each returned row describes one spline segment on [x1, x2]: y
                    // = a(x−x1)³ + b(x−x1)² + c(x−x1) + d.
                    DataTable pointstoshow = NSpline.data(Dset.Proctor, "moistcontennt", "dryunitweight", Sample);

                    if (pointstoshow.Rows.Count > 0)
                    {
                        // Clears the optimum before searching, so a sample whose spline has no
                        // inner maximum ends with nulls rather than stale values.
                        row1["proctorgammadmax"] = DBNull.Value;
                        row1["proctorwopt"] = DBNull.Value;

                        DataTable line = new DataTable();
                        line.Columns.Add("x", typeof(double));
                        line.Columns.Add("y", typeof(double));

                        for (int i = 0; i < pointstoshow.Rows.Count; i++)
                        {
                            DataRow row2 = pointstoshow.Rows[i];

                            double a = Convert.ToDouble(row2["a"].ToString());
                            double b = Convert.ToDouble(row2["b"].ToString());
                            double c = Convert.ToDouble(row2["c"].ToString());
                            double d = Convert.ToDouble(row2["d"].ToString());
                            double x1 = Convert.ToDouble(row2["x1"].ToString());
                            double x2 = Convert.ToDouble(row2["x2"].ToString());

                            // Samples each segment every 0.1 in moisture. Because of repeated
                            // float addition, x2 itself may not be reached exactly.
                            for (double x = x1; x <= x2; x = x + 0.1)
                            {
                                line.Rows.Add(x, a * Math.Pow((x - x1), 3) + b * Math.Pow((x - x1), 2) + c * Math.Pow((x - x1), 1) + d);
                            }

                            // A maximum is searched for only when there are at least two segments
                            // and the roots of the derivative 3a·t² + 2b·t + c are real.
                            if (pointstoshow.Rows.Count >= 2 && 4 * b * b >= 12 * a * c)
                            {
                                // x and x3 are the two stationary points turned back into moisture
                                // values by adding x1. Both are tried; a cubic has at most one
                                // maximum.
                                double x = (-2 * b + Math.Pow(4 * b * b - 12 * a * c, 0.5)) / (6 * a) + x1;
                                double x3 = (-2 * b - Math.Pow(4 * b * b - 12 * a * c, 0.5)) / (6 * a) + x1;
                                // Example: a=−1, b=0, c=3, x1=10, x2=12. The square root is 6, so
                                // x = 9 and x3 = 11. Only x3 lies in [10, 12). There the second
                                // derivative is 6·(−1)·1 + 0 = −6, so x3 is the maximum, with y =
                                // 2 + d.
                                if (x >= x1 & x < x2)
                                {
                                    // A negative second derivative, 6a·t + 2b, marks a maximum
                                    // rather than a minimum.
                                    if (6 * a * (x - x1) + 2 * b < 0)
                                    {
                                        double y = a * Math.Pow((x - x1), 3) + b * Math.Pow((x - x1), 2) + c * Math.Pow((x - x1), 1) + d;

                                        // A later segment with a maximum overwrites these values,
                                        // so the last such segment sets the optimum.
                                        row1["proctorwopt"] = x;
                                        row1["proctorgammadmax"] = y;

                                        //show points
                                        TextAnnotation textannotation1 = new TextAnnotation();
                                        textannotation1.X1 = x;
                                        textannotation1.Y1 = y;
                                        textannotation1.Text = Sample;
                                        bhproctorsfchart.Annotations.Add(textannotation1);
                                    }
                                }
                                // The same check for the other root. It also writes `proctorwopt`,
                                // so when both roots pass, x3 is the one kept.
                                if (x3 >= x1 & x3 < x2 && 6 * a * (x3 - x1) + 2 * b < 0)
                                {
                                    double y = a * Math.Pow((x3 - x1), 3) + b * Math.Pow((x3 - x1), 2) + c * Math.Pow((x3 - x1), 1) + d;

                                    row1["proctorwopt"] = x3;
                                    row1["proctorgammadmax"] = y;

                                    //show points
                                    TextAnnotation textannotation1 = new TextAnnotation();
                                    textannotation1.X1 = x3;
                                    textannotation1.Y1 = y;
                                    textannotation1.Text = Sample;
                                    bhproctorsfchart.Annotations.Add(textannotation1);
                                }
                            }
                        }

                        // One line series holds every segment's sampled points, in segment order.
                        var customSeries = new LineSeries();
                        customSeries.ListenPropertyChange = true;
                        customSeries.ItemsSource = line;
                        customSeries.XBindingPath = "x";
                        customSeries.YBindingPath = "y";
                        bhproctorsfchart.Series.Add(customSeries);
                    }
                }
            }

            // The borehole chart image is stored before `proctorchart` rebuilds the single-sample
            // chart, which is then stored as its own image.
            bhaddimage(proctorbhcombo, bhproctorsfcharthostgrid, 1024, 500, "bhproctorchart", bhproctorsfchart);
            proctorchart();
            addimage(proctorsamplecombo, "Proctor", proctorsfcharthostgrid, 1024, 500, "proctorchartimage", proctorsfchart);
        }
    }
}
