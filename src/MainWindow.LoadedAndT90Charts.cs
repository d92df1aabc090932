/*
 * Builds the main window's startup state and draws the consolidation time-reading charts for two
 * parallel data sets. Window_Loaded checks the licence, tiles a trial image behind the charts when
 * the evaluation flag is set, loads the shared Dset, and wires row-change handlers, including one
 * that redraws the consolidation charts. The two chart methods each plot the dial readings of the
 * selected sample, pressure and loading stage. For a loading stage they find where a construction
 * line meets the plotted curve, store the result as t90 on the combo row and in a per-stage table,
 * and show it in a label. One method uses consolidation/consolidation1 and ton/ft2; the other uses
 * consolidation2/consolidation11 and kPa.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Tools.Controls;
using MessageBox = System.Windows.MessageBox;

namespace JalvaTra
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Runs once when the window has loaded; the licence check comes first, and the data set
        /// setup below it runs whatever the check returned.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A positive exit code shuts the application down; zero or a negative code continues,
            // and -1 only marks the licence manager button.
            int exitcode = softworkz.DNA.DNA_Validate3(App.ProductKey);
            if (exitcode > 0)
            {
                System.Windows.Application.Current.Shutdown();
            }
            else
            {
                // When the licence parameter reports "1", every chart listed below gets a tiled
                // background image and istrial is set.
                if (softworkz.DNA.DNA_Param("EVAL_CODE") == "1")
                {
                    // The embedded icon resource is read into a byte array so the bitmap can be
                    // decoded from an in-memory stream.
                    byte[] bytes = ReadFully(Assembly.GetExecutingAssembly().GetManifestResourceStream("JalvaTra.Icon.RallafenTrialLogo.ico"));

                    BitmapImage bi4 = new BitmapImage();

                    using (MemoryStream ms = new MemoryStream(bytes))
                    {
                        bi4.BeginInit();
                        // OnLoad makes the bitmap decode all its data during EndInit, so it stays
                        // usable after the using block disposes the memory stream.
                        bi4.CacheOption = BitmapCacheOption.OnLoad;
                        bi4.StreamSource = ms;
                        bi4.EndInit();
                    }

                    // One brush instance is shared by all fourteen charts; Tile with Stretch.None
                    // repeats the image at its own size across each plot area.
                    ImageBrush imgbrush = new ImageBrush();
                    imgbrush.TileMode = TileMode.Tile;
                    imgbrush.Stretch = Stretch.None;
                    imgbrush.ImageSource = bi4;
                    indexchart.AreaBackground = imgbrush;
                    grainplotchart.AreaBackground = imgbrush;
                    sievechart.AreaBackground = imgbrush;
                    hydrochart.AreaBackground = imgbrush;
                    directshcart.AreaBackground = imgbrush;
                    direct1shcart.AreaBackground = imgbrush;
                    directshearChart.AreaBackground = imgbrush;
                    proctorsfchart.AreaBackground = imgbrush;
                    unconfinedchart.AreaBackground = imgbrush;
                    cons1chart.AreaBackground = imgbrush;
                    cons2chart.AreaBackground = imgbrush;
                    cons3chart.AreaBackground = imgbrush;
                    cons4chart.AreaBackground = imgbrush;
                    bhgrainplotchart.AreaBackground = imgbrush;
                    istrial = true;
                }
                if (exitcode == -1) { Licmanager.Content = "License Manager*"; };
            }
            // These steps run after both branches, so the main tab starts hidden and Dset is set
            // up even when Shutdown was requested.
            maintab.Visibility = Visibility.Hidden;
            // Dset is the instance declared as a resource, so the bindings that use that resource
            // and this code see the same tables.
            Dset = (Dset)FindResource("dset");

            // This makes sampleinfo a computed column that the DataTable rebuilds from the uscs
            // and aashto values of each row.
            Dset.Samples.sampleinfoColumn.Expression = "'USCS: '+uscs+', AASHTO: '+aashto";
            Dset.Hydro.RowChanged += new DataRowChangeEventHandler(HydroTableRowChanged);
            Dset.PL.RowChanged += new DataRowChangeEventHandler(PL_RowChanged);
            Dset.consolidation.RowChanged += new DataRowChangeEventHandler(Consolidation_RowChanged);
        }

        /// <summary>
        /// Redraws the three consolidation charts after any consolidation row changes, but only
        /// while the consolidation tab is selected, so edits on other tabs do no chart work.
        /// </summary>
        private void Consolidation_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            if (maintab.SelectedItem == tabcons)
            {
                consolidation1chart();
                consolidation2chart();
                consolidation3chart();
            }
        }

        /// <summary>
        /// Redraws cons1chart for the stage picked in conscombo, from matching consolidation rows;
        /// for a loading stage it also derives t90 from the cons1slider construction lines.
        /// </summary>
        public void consolidation1chart()
        {
            cons1chart.Series.Clear();
            cons1chart.Header = "";
            t90label.Content = "";
            if (!(conscombo.SelectedItem is DataRowView combo)) { return; }

            // t90 is cleared first so that a stale value does not remain when no intersection is
            // found below.
            combo["t90"] = DBNull.Value;

            string loading = combo["loading"].ToString();
            string sample = combo["sample"].ToString();
            double p = Convert.ToDouble(combo["p"].ToString());

            bool found = false;
            bool founde = false;
            double dialread = 0;
            double fdialread = 0;
            double Hi = 0;

            // A private table holds only the rows plotted for this stage, so the series and the
            // intersection search share the same ordered points.
            DataTable t = new DataTable();
            t.Columns.Add("sample", typeof(string));
            t.Columns.Add("radicalt", typeof(double));
            t.Columns.Add("verticaldialread", typeof(double));


            // Rows must match sample, the string form of p and loading, have a reading, and not be
            // deleted; fdialread ends as the last such row's reading.
            foreach (DataRow row in Dset.consolidation)
            {
                if (row.RowState != DataRowState.Deleted)
                    if (row["sample"].ToString() == sample && row["verticaldialread"] != DBNull.Value && row["p"].ToString() == p.ToString() && row["loading"].ToString() == loading)
                    {
                        t.Rows.Add(sample, row["radicalt"], row["verticaldialread"]);
                        if (row["verticaldialread"] != DBNull.Value)
                        {
                            fdialread = Convert.ToDouble(row["verticaldialread"].ToString());
                        }

                    }
            }




            // The final reading is stored on the first consolidation1 row with the same sample, p
            // and loading; if none matches, nothing is written.
            for (int i = 0; i < Dset.consolidation1.Rows.Count; i++)
            {
                if (Dset.consolidation1.Rows[i]["sample"].ToString() == sample & Dset.consolidation1.Rows[i]["p"].ToString() == p.ToString() & Dset.consolidation1.Rows[i]["loading"].ToString() == loading)
                {
                    Dset.consolidation1.Rows[i]["fdialread"] = fdialread;
                    break;
                }
            }



            SplineSeries dialseries = new SplineSeries();
            dialseries.ListenPropertyChange = false;
            dialseries.ItemsSource = t;
            dialseries.XBindingPath = "radicalt";
            dialseries.YBindingPath = "verticaldialread";
            ScatterSeries scat = new ScatterSeries();
            scat.StrokeThickness = 0.4;
            scat.ScatterWidth = 8;
            scat.ScatterHeight = 8;
            scat.ListenPropertyChange = false;
            scat.ItemsSource = t;
            scat.XBindingPath = "radicalt";
            scat.YBindingPath = "verticaldialread";
            cons1chart.Header = (sample + ", P: " + p.ToString() + "(ton/ft2)");
            cons1chart.Series.Add(dialseries);
            cons1chart.Series.Add(scat);
            // Unloading stages are plotted but get no construction lines and no t90.
            if (loading == "unloading")
            {
                return;
            }
            // Scanning backwards, Hi takes the reading of the last matching row that has one, and
            // founde stops later rows from replacing it.
            for (int i = Dset.consolidation.Rows.Count - 1; i >= 0; i--)
            {
                if (Dset.consolidation.Rows[i].RowState != DataRowState.Deleted && Dset.consolidation.Rows[i]["sample"].ToString() == sample && Convert.ToDouble(Dset.consolidation.Rows[i]["p"].ToString()) == p && !founde & Dset.consolidation.Rows[i]["loading"].ToString() == loading)
                {
                    if (Dset.consolidation.Rows[i]["verticaldialread"] != DBNull.Value)
                    {
                        Hi = Convert.ToDouble(Dset.consolidation.Rows[i]["verticaldialread"].ToString());
                        founde = true;
                    }
                }

                // The first zero-time row met from the end gives dialread; if its reading is empty
                // the scan stops with found false, so no lines are drawn.
                if (Dset.consolidation.Rows[i].RowState != DataRowState.Deleted && Dset.consolidation.Rows[i]["sample"].ToString() == sample && Convert.ToDouble(Dset.consolidation.Rows[i]["p"].ToString()) == p && Convert.ToDouble(Dset.consolidation.Rows[i]["radicalt"].ToString()) == 0 & Dset.consolidation.Rows[i]["loading"].ToString() == loading)
                {
                    if (Dset.consolidation.Rows[i]["verticaldialread"] == DBNull.Value)
                    {
                        break;
                    }
                    dialread = Convert.ToDouble(Dset.consolidation.Rows[i]["verticaldialread"].ToString());
                    found = true;
                    break;
                }
            }

            // Lines are only built when a zero-time reading exists and the slider is not at 0; the
            // slider value s scales their horizontal reach.
            if (found && cons1slider.Value != 0)
            {
                double s = cons1slider.Value;
                DataTable t1 = new DataTable();
                t1.Columns.Add("x", typeof(double));
                t1.Columns.Add("y", typeof(double));
                t1.Rows.Add(0, dialread);
                // For example, with dialread 2, Hi 10 and s 0.5, line1 runs from (0, 2) to (4,
                // 10).
                t1.Rows.Add((Hi - dialread) * s, Hi);

                LineSeries line1 = new LineSeries();
                line1.ListenPropertyChange = false;
                line1.ItemsSource = t1;
                line1.XBindingPath = "x";
                line1.YBindingPath = "y";
                cons1chart.Series.Add(line1);

                DataTable t2 = new DataTable();
                t2.Columns.Add("x", typeof(double));
                t2.Columns.Add("y", typeof(double));
                t2.Rows.Add(0, dialread);
                // line2 reaches 1.15 times as far, so with the same numbers it ends at (4.6, 10)
                // and is the flatter of the two lines.
                t2.Rows.Add((Hi - dialread) * s * 1.15, Hi);

                LineSeries line2 = new LineSeries();
                line2.ListenPropertyChange = false;
                line2.ItemsSource = t2;
                line2.XBindingPath = "x";
                line2.YBindingPath = "y";
                cons1chart.Series.Add(line2);

                // Segments are checked from the last pair of points backwards, down to the pair
                // made of rows 1 and 2; the first match ends the method.
                for (int i = t.Rows.Count - 1; i > 0; i--)
                {
                    if (i > 1)
                    {
                        double x1 = Convert.ToDouble(t.Rows[i - 1]["radicalt"].ToString());
                        double y1 = Convert.ToDouble(t.Rows[i - 1]["verticaldialread"].ToString());

                        double x2 = Convert.ToDouble(t.Rows[i]["radicalt"].ToString());
                        double y2 = Convert.ToDouble(t.Rows[i]["verticaldialread"].ToString());

                        // m and c describe the straight line through the two neighbouring points
                        // of the plotted curve.
                        double m = (y2 - y1) / (x2 - x1);
                        double c = y1 - (m * x1);

                        // hc is line2's slope, which reduces to 1 / (1.15 * s); for s 0.5 that is
                        // about 1.739. If Hi equals dialread, it is 0/0, giving NaN, and no pair
                        // matches.
                        double hc = (Hi - dialread) / (1.15 * (Hi - dialread) * s);
                        // pt is the x value where line2, y = dialread + hc * x, meets the segment
                        // line; this comes from solving dialread + hc * x = m * x + c.
                        double pt = (dialread - c) / (m - hc);

                        // Only an intersection inside the current segment counts. Two points with
                        // the same radicalt give a NaN pt, which fails both comparisons.
                        if (pt >= x1 & pt <= x2)
                        {
                            // t90 is pt squared times 60, so pt 3 gives 540; the label shows pt
                            // itself rounded to two decimals, not t90.
                            double t90 = pt * pt * 60;
                            t90label.Content = Math.Round(pt, 2).ToString();
                            combo["t90"] = t90;
                            // Here only sample and p are matched, not loading, and the first match
                            // decides the row that gets the value.
                            for (int c1 = 0; c1 < Dset.consolidation1.Rows.Count; c1++)
                            {
                                if (Dset.consolidation1.Rows[c1]["sample"].ToString() == sample & Dset.consolidation1.Rows[c1]["p"].ToString() == p.ToString())
                                {
                                    // The t90 result is written into consolidation1 on the
                                    // interval row before the matching pressure row, where the
                                    // step calculation reads it. Unloading returned above.
                                    Dset.consolidation1.Rows[c1 - 1]["t90"] = t90;
                                    return;
                                }
                            }
                            // Once a segment matched, the search ends even if no consolidation1
                            // row matched.
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works like consolidation1chart but reads consolidation2 and writes consolidation11,
        /// driven by conscombo1, cons1slider1, cons1chart1 and t90label1.
        /// </summary>
        public void consolidation11chart()
        {
            cons1chart1.Series.Clear();
            cons1chart1.Header = "";
            t90label1.Content = "";
            if (!(conscombo1.SelectedItem is DataRowView combo)) { return; }

            combo["t90"] = DBNull.Value;

            string loading = combo["loading"].ToString();
            string sample = combo["sample"].ToString();
            double p = Convert.ToDouble(combo["p"].ToString());

            bool found = false;
            bool founde = false;
            double dialread = 0;
            double fdialread = 0;
            double Hi = 0;

            DataTable t = new DataTable();
            t.Columns.Add("sample", typeof(string));
            t.Columns.Add("radicalt", typeof(double));
            t.Columns.Add("verticaldialread", typeof(double));


            // The same filter as in the first chart, applied to consolidation2; fdialread again
            // ends as the last match's reading.
            foreach (DataRow row in Dset.consolidation2)
            {
                if (row.RowState != DataRowState.Deleted)
                    if (row["sample"].ToString() == sample && row["verticaldialread"] != DBNull.Value && row["p"].ToString() == p.ToString() && row["loading"].ToString() == loading)
                    {
                        t.Rows.Add(sample, row["radicalt"], row["verticaldialread"]);
                        if (row["verticaldialread"] != DBNull.Value)
                        {
                            fdialread = Convert.ToDouble(row["verticaldialread"].ToString());
                        }

                    }
            }




            // The final reading goes to the first consolidation11 row that matches sample, p and
            // loading.
            for (int i = 0; i < Dset.consolidation11.Rows.Count; i++)
            {
                if (Dset.consolidation11.Rows[i]["sample"].ToString() == sample & Dset.consolidation11.Rows[i]["p"].ToString() == p.ToString() & Dset.consolidation11.Rows[i]["loading"].ToString() == loading)
                {
                    Dset.consolidation11.Rows[i]["fdialread"] = fdialread;
                    break;
                }
            }



            SplineSeries dialseries = new SplineSeries();
            dialseries.ListenPropertyChange = false;
            dialseries.ItemsSource = t;
            dialseries.XBindingPath = "radicalt";
            dialseries.YBindingPath = "verticaldialread";
            ScatterSeries scat = new ScatterSeries();
            scat.StrokeThickness = 0.4;
            scat.ScatterWidth = 8;
            scat.ScatterHeight = 8;
            scat.ListenPropertyChange = false;
            scat.ItemsSource = t;
            scat.XBindingPath = "radicalt";
            scat.YBindingPath = "verticaldialread";
            // This header labels the pressure in kPa, where the first chart uses ton/ft2.
            cons1chart1.Header = (sample + ", P: " + p.ToString() + "(kPa)");
            cons1chart1.Series.Add(dialseries);
            cons1chart1.Series.Add(scat);
            // As in the first chart, an unloading stage stops after plotting its points.
            if (loading == "unloading")
            {
                return;
            }
            // Hi again comes from the last matching row with a reading, found by the backward
            // scan.
            for (int i = Dset.consolidation2.Rows.Count - 1; i >= 0; i--)
            {
                if (Dset.consolidation2.Rows[i].RowState != DataRowState.Deleted && Dset.consolidation2.Rows[i]["sample"].ToString() == sample && Convert.ToDouble(Dset.consolidation2.Rows[i]["p"].ToString()) == p && !founde & Dset.consolidation2.Rows[i]["loading"].ToString() == loading)
                {
                    if (Dset.consolidation2.Rows[i]["verticaldialread"] != DBNull.Value)
                    {
                        Hi = Convert.ToDouble(Dset.consolidation2.Rows[i]["verticaldialread"].ToString());
                        founde = true;
                    }
                }

                // As in the first chart, dialread becomes the reading at radicalt 0 for this stage.
                if (Dset.consolidation2.Rows[i].RowState != DataRowState.Deleted && Dset.consolidation2.Rows[i]["sample"].ToString() == sample && Convert.ToDouble(Dset.consolidation2.Rows[i]["p"].ToString()) == p && Convert.ToDouble(Dset.consolidation2.Rows[i]["radicalt"].ToString()) == 0 & Dset.consolidation2.Rows[i]["loading"].ToString() == loading)
                {
                    if (Dset.consolidation2.Rows[i]["verticaldialread"] == DBNull.Value)
                    {
                        break;
                    }
                    dialread = Convert.ToDouble(Dset.consolidation2.Rows[i]["verticaldialread"].ToString());
                    found = true;
                    break;
                }
            }

            // Construction lines need a zero-time reading and a non-zero cons1slider1 value.
            if (found && cons1slider1.Value != 0)
            {
                double s = cons1slider1.Value;
                DataTable t1 = new DataTable();
                t1.Columns.Add("x", typeof(double));
                t1.Columns.Add("y", typeof(double));
                t1.Rows.Add(0, dialread);
                t1.Rows.Add((Hi - dialread) * s, Hi);

                LineSeries line1 = new LineSeries();
                line1.ListenPropertyChange = false;
                line1.ItemsSource = t1;
                line1.XBindingPath = "x";
                line1.YBindingPath = "y";
                cons1chart1.Series.Add(line1);

                DataTable t2 = new DataTable();
                t2.Columns.Add("x", typeof(double));
                t2.Columns.Add("y", typeof(double));
                t2.Rows.Add(0, dialread);
                t2.Rows.Add((Hi - dialread) * s * 1.15, Hi);

                LineSeries line2 = new LineSeries();
                line2.ListenPropertyChange = false;
                line2.ItemsSource = t2;
                line2.XBindingPath = "x";
                line2.YBindingPath = "y";
                cons1chart1.Series.Add(line2);

                // The intersection search and its formulas are the same as in consolidation1chart,
                // with the same NaN cases when Hi equals dialread or radicalt repeats.
                for (int i = t.Rows.Count - 1; i > 0; i--)
                {
                    if (i > 1)
                    {
                        double x1 = Convert.ToDouble(t.Rows[i - 1]["radicalt"].ToString());
                        double y1 = Convert.ToDouble(t.Rows[i - 1]["verticaldialread"].ToString());

                        double x2 = Convert.ToDouble(t.Rows[i]["radicalt"].ToString());
                        double y2 = Convert.ToDouble(t.Rows[i]["verticaldialread"].ToString());

                        double m = (y2 - y1) / (x2 - x1);
                        double c = y1 - (m * x1);

                        double hc = (Hi - dialread) / (1.15 * (Hi - dialread) * s);
                        double pt = (dialread - c) / (m - hc);

                        if (pt >= x1 & pt <= x2)
                        {
                            // pt squared times 60 is stored as t90, while t90label1 shows pt
                            // rounded to two decimals.
                            double t90 = pt * pt * 60;
                            t90label1.Content = Math.Round(pt, 2).ToString();
                            combo["t90"] = t90;
                            for (int c1 = 0; c1 < Dset.consolidation11.Rows.Count; c1++)
                            {
                                if (Dset.consolidation11.Rows[c1]["sample"].ToString() == sample & Dset.consolidation11.Rows[c1]["p"].ToString() == p.ToString())
                                {
                                    // The t90 result is written into consolidation11 on the
                                    // interval row before the matching pressure row.
                                    Dset.consolidation11.Rows[c1 - 1]["t90"] = t90;
                                    return;
                                }
                            }
                            return;
                        }
                    }
                }
            }
        }
    }
}
