/*
 * Plots one consolidation load step of the sample selected in conscombo on cons2chart, showing
 * dial reading against time. For loading steps it also fits straight lines in log time to derive
 * d100, d0, d50 and t50. The readings are gathered from Dset.consolidation into a local table that
 * feeds both the plotted points and the fits. Two sliders pick which adjacent point pairs define
 * the early and late lines. Results go back into the selected row, and t50 is also copied into
 * Dset.consolidation1. Each result field is cleared first, so a step that cannot be fitted keeps
 * no stale value.
 */
using Stimulsoft.Report.Dictionary;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace JalvaTra
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Works in nested stages: collect readings, plot them, stop for unloading, fit lines
        /// chosen by the sliders, then locate d50 between plotted points. Each stage runs only
        /// inside the checks of the one before, so a failed check leaves the later results cleared
        /// and their lines undrawn.
        /// </summary>
        public void consolidation2chart()

        {
            // Chart and label are reset before the null check, so with nothing selected the chart
            // ends up empty.
            cons2chart.Series.Clear();
            cons2chart.Header = "";
            t50label.Content = "";


            var currentrow = conscombo.SelectedItem as DataRowView;

            if (currentrow == null)
            { return; }

            // Any path that returns early or skips a fit leaves these four results as DBNull
            // rather than values from an earlier call.
            currentrow["t50"] = DBNull.Value;
            currentrow["d0"] = DBNull.Value;
            currentrow["d50"] = DBNull.Value;
            currentrow["d100"] = DBNull.Value;


            var loading = currentrow["loading"].ToString();
            var Sample = currentrow["sample"].ToString();
            // P is later matched against each row's p by their ToString forms, so both sides use
            // the same double formatting.
            var P = Convert.ToDouble(currentrow["p"].ToString());
            bool istherepoint1 = false;
            bool istherepoint2 = false;
            int y = 0;
            int irow = 0;
            double d1 = 0;
            double d2 = 0;
            // DT holds the plotted points and is the source for every fit; column i is each
            // point's 1-based position.
            DataTable DT = new DataTable();
            DT.Columns.Add("sample", typeof(string));
            DT.Columns.Add("t", typeof(double));
            DT.Columns.Add("verticaldialread", typeof(double));
            DT.Columns.Add("i", typeof(int));

            // Unlike the loop below, this query keeps rows whose verticaldialread is null, so
            // positions in DT1 can differ from positions in DT when a reading is missing.
            var results1 = from row in
                               Dset.consolidation.AsEnumerable()
                           where row.RowState != DataRowState.Deleted &&
                                 row.Field<string>("sample") == Sample &&
                                 row.Field<double>("p").ToString() == P.ToString() &&
                                 row.Field<string>("loading") == loading
                           select new { t = row.Field<double?>("t"), verticaldialread = row.Field<double?>("verticaldialread") };

            // DT1 holds every reading of this step in table order; its rows 1 and 2 give the
            // second and third times, whose readings become d1 and d2. With fewer than three rows
            // the missing ones are skipped.
            DataTable DT1 = new DataTable();
            DT1.Columns.Add("t", typeof(double));
            DT1.Columns.Add("verticaldialread", typeof(double));

            foreach (var a in results1)
            {
                DT1.Rows.Add(new object[] { a.t, a.verticaldialread });
            }

            // Rows are visited in table order, so DT keeps that order, and y ends as the number of
            // points, which is copied into irow.
            foreach (DataRow row in Dset.consolidation.Rows)
            {
                if (row.RowState != DataRowState.Deleted && row["sample"].ToString() == Sample && row["verticaldialread"] != DBNull.Value && row["p"].ToString() == P.ToString() && row["loading"].ToString() == loading)
                {
                    // A time of zero is stored as 1e-10 so the later Math.Log calls stay finite;
                    // the d1 and d2 checks below still compare the raw t.
                    if (Convert.ToDouble(row["t"].ToString()) == 0)
                    {
                        y = y + 1;
                        irow = y;
                        DT.Rows.Add(new object[] { Sample, 0.0000000001, row["verticaldialread"], y });
                    }
                    else
                    {
                        y = y + 1;
                        irow = y;
                        DT.Rows.Add(new object[] { Sample, row["t"], row["verticaldialread"], y });
                    }

                    // d1 and d2 are matched by time value, not by position; if several readings
                    // share that time, the last one wins.
                    if (DT1.Rows.Count > 1 && row["t"].ToString() == DT1.Rows[1]["t"].ToString())
                    {
                        d1 = Convert.ToDouble(row["verticaldialread"].ToString());
                        istherepoint1 = true;
                    }

                    if (DT1.Rows.Count > 2 && row["t"].ToString() == DT1.Rows[2]["t"].ToString())
                    {
                        d2 = Convert.ToDouble(row["verticaldialread"].ToString());
                        istherepoint2 = true;
                    }
                }
            }

            // Points and a smooth curve through them are both bound to DT, with t on the x axis
            // and the reading on y.
            ScatterSeries scatterseries1 = new ScatterSeries();
            scatterseries1.StrokeThickness = 0.4;
            scatterseries1.ScatterWidth = 8;
            scatterseries1.ScatterHeight = 8;
            scatterseries1.ListenPropertyChange = false;
            scatterseries1.ItemsSource = DT;
            scatterseries1.XBindingPath = "t";
            scatterseries1.YBindingPath = "verticaldialread";
            cons2chart.Header = Sample + ", P: " + P.ToString() + "(ton/ft2)";
            cons2chart.Series.Add(scatterseries1);

            SplineSeries scatterseries2 = new SplineSeries();
            scatterseries2.ListenPropertyChange = false;
            scatterseries2.ItemsSource = DT;
            scatterseries2.XBindingPath = "t";
            scatterseries2.YBindingPath = "verticaldialread";
            cons2chart.Series.Add(scatterseries2);

            // Unloading steps are only plotted; no results are computed, so they keep the DBNull
            // values set above.
            if (loading == "unloading")
            {
                return;
            }

            // At least two points are needed for any line, and a primary slider at 0 turns fitting
            // off.
            if (irow >= 2)
            {
                if (cons2sliderprimary.Value != 0)
                {
                    // Each slider value is clamped to the point count and marks the 1-based second
                    // point of a pair, so the pair is DT rows value-2 and value-1.
                    int intprimary = Convert.ToInt32(cons2sliderprimary.Value);
                    if (irow < intprimary) { intprimary = irow; }
                    int intsecondary = Convert.ToInt32(cons2slidersecondary.Value);
                    if (irow < intsecondary) { intsecondary = irow; }

                    // Both lines are drawn only when each slider picks a full pair and the
                    // secondary pair lies after the primary one; otherwise the branch below draws
                    // the primary line alone.
                    if (intsecondary >= 2 & intsecondary > intprimary & intprimary >= 2)
                    {

                        var t1 = Convert.ToDouble(DT.Rows[intprimary - 2]["t"].ToString());
                        var dprimary1 = Convert.ToDouble(DT.Rows[intprimary - 2]["verticaldialread"].ToString());
                        var t2 = Convert.ToDouble(DT.Rows[intprimary - 1]["t"].ToString());
                        var dprimary2 = Convert.ToDouble(DT.Rows[intprimary - 1]["verticaldialread"].ToString());
                        // The pair defines d = s*ln t + a. Example: points (t 1, d 0.10) and (t 4,
                        // d 0.30) give s = 0.2/ln 4 = 0.1443 and a = 0.10.
                        var s = (dprimary2 - dprimary1) / Math.Log(t2 / t1);
                        var a = dprimary1 - s * Math.Log(t1);

                        var T1 = Convert.ToDouble(DT.Rows[intsecondary - 2]["t"].ToString());
                        var D1 = Convert.ToDouble(DT.Rows[intsecondary - 2]["verticaldialread"].ToString());
                        var T2 = Convert.ToDouble(DT.Rows[intsecondary - 1]["t"].ToString());
                        var D2 = Convert.ToDouble(DT.Rows[intsecondary - 1]["verticaldialread"].ToString());
                        var S = (D2 - D1) / Math.Log(T2 / T1);

                        // Setting s*ln t + a equal to the secondary line gives the crossing.
                        // Continuing the example with secondary points (100, 0.50) and (400,
                        // 0.52): S = 0.01443, the secondary intercept is 0.4336, ln t100 = (0.4336
                        // - 0.10)/(0.1443 - 0.01443) = 2.568, so t100 is about 13.0 and d100 about
                        // 0.471.
                        var t100 = Math.Exp((D1 - S * Math.Log(T1) - a) / (s - S));
                        var d100 = s * Math.Log(t100) + a;

                        currentrow["d100"] = d100;

                        // The first two lines run from an end point of each fitted pair to the
                        // crossing, so the chart shows where the lines meet.
                        DataTable line1 = new DataTable();
                        line1.Columns.Add("x", typeof(double));
                        line1.Columns.Add("y", typeof(double));
                        line1.Rows.Add(new object[] { t1, dprimary1 });
                        line1.Rows.Add(new object[] { t100, d100 });

                        DataTable line2 = new DataTable();
                        line2.Columns.Add("x", typeof(double));
                        line2.Columns.Add("y", typeof(double));
                        line2.Rows.Add(new object[] { T2, D2 });
                        line2.Rows.Add(new object[] { t100, d100 });

                        // A horizontal line at d100 from a time near zero out to t100.
                        DataTable line3 = new DataTable();
                        line3.Columns.Add("x", typeof(double));
                        line3.Columns.Add("y", typeof(double));
                        line3.Rows.Add(new object[] { 0.00000001, d100 });
                        line3.Rows.Add(new object[] { t100, d100 });

                        LineSeries lineseries1 = new LineSeries();
                        lineseries1.ListenPropertyChange = false;
                        lineseries1.ItemsSource = line1;
                        lineseries1.XBindingPath = "x";
                        lineseries1.YBindingPath = "y";

                        LineSeries lineseries2 = new LineSeries();
                        lineseries2.ListenPropertyChange = false;
                        lineseries2.ItemsSource = line2;
                        lineseries2.XBindingPath = "x";
                        lineseries2.YBindingPath = "y";

                        LineSeries lineseries3 = new LineSeries();
                        lineseries3.ListenPropertyChange = false;
                        lineseries3.ItemsSource = line3;
                        lineseries3.XBindingPath = "x";
                        lineseries3.YBindingPath = "y";


                        cons2chart.Series.Add(lineseries1);
                        cons2chart.Series.Add(lineseries2);
                        cons2chart.Series.Add(lineseries3);

                        // d50 is sought only if both the second and third readings were matched
                        // and the reading grew between them.
                        if (istherepoint1 == true && istherepoint2 == true)
                        {
                            if (d2 > d1)
                            {
                                for (int i = 0; i < DT.Rows.Count; i++)
                                {
                                    if (i < DT.Rows.Count - 1)
                                    {
                                        // d0 = d1 - (d2 - d1) extends the change between the two
                                        // early times back once; for example, d1 0.12 and d2 0.15
                                        // give 0.09. Neither d0 nor d50 depends on i, so both are
                                        // set again on every pass.
                                        currentrow["d0"] = (2 * d1) - d2;

                                        // Written this way, d50 equals (d0 + d100)/2, the reading
                                        // halfway between the two ends.
                                        var d50 = d1 - d2 / 2 + d100 / 2;
                                        currentrow["d50"] = d50;

                                        var d3 = Convert.ToDouble(DT.Rows[i]["verticaldialread"].ToString());
                                        var d4 = Convert.ToDouble(DT.Rows[i + 1]["verticaldialread"].ToString());

                                        // The first adjacent pair whose readings bracket d50,
                                        // lower end inclusive, is used, which expects readings
                                        // that rise with time. If no pair brackets it, t50 stays
                                        // DBNull while d0 and d50 are still stored.
                                        if (d50 >= d3 && d50 < d4)
                                        {
                                            var t3 = Convert.ToDouble(DT.Rows[i]["t"].ToString());
                                            var t4 = Convert.ToDouble(DT.Rows[i + 1]["t"].ToString());
                                            // Interpolation is linear in ln t between the two
                                            // points. Example: (4, 0.30) and (9, 0.40) with d50
                                            // 0.35 give ln t = 1.79 and t = 6, the geometric mean,
                                            // so t50 is stored as 360 and the label shows 6.
                                            var s1 = (d4 - d3) / Math.Log(t4 / t3);
                                            var a1 = d3 - s1 * Math.Log(t3);
                                            var t50 = Math.Exp(((d50) - a1) / s1) * 60;
                                            t50label.Content = Math.Round(t50 / 60, 2).ToString();

                                            currentrow["t50"] = t50;

                                            for (int j = 0; j < Dset.consolidation1.Rows.Count; j++)
                                            {
                                                // On the first consolidation1 row matching sample
                                                // and p, t50 is written to the interval row just
                                                // before it, where the step calculation reads it.
                                                if (Dset.consolidation1.Rows[j]["sample"].ToString() == Sample && Dset.consolidation1.Rows[j]["p"].ToString() == P.ToString())
                                                { Dset.consolidation1.Rows[j - 1]["t50"] = t50; break; }
                                            }

                                            // Horizontal marker at d50 ending at the interpolated
                                            // time, which is t50/60 because t50 holds 60 times
                                            // that value.
                                            DataTable line4 = new DataTable();
                                            line4.Columns.Add("x", typeof(double));
                                            line4.Columns.Add("y", typeof(double));
                                            line4.Rows.Add(new object[] { 0.1, d50 });
                                            line4.Rows.Add(new object[] { t50 / 60, d50 });

                                            LineSeries lineseries4 = new LineSeries();
                                            lineseries4.ListenPropertyChange = false;
                                            lineseries4.ItemsSource = line4;
                                            lineseries4.XBindingPath = "x";
                                            lineseries4.YBindingPath = "y";
                                            cons2chart.Series.Add(lineseries4);

                                            // Short horizontal marker at the d0 level between
                                            // times 0.1 and 1.
                                            DataTable line5 = new DataTable();
                                            line5.Columns.Add("x", typeof(double));
                                            line5.Columns.Add("y", typeof(double));
                                            line5.Rows.Add(new object[] { 0.1, 2 * d1 - d2 });
                                            line5.Rows.Add(new object[] { 1, 2 * d1 - d2 });

                                            LineSeries lineseries5 = new LineSeries();
                                            lineseries5.ListenPropertyChange = false;
                                            lineseries5.ItemsSource = line5;
                                            lineseries5.XBindingPath = "x";
                                            lineseries5.YBindingPath = "y";
                                            cons2chart.Series.Add(lineseries5);

                                            // Only the first bracketing pair is used.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (intprimary >= 2)
                    {
                        // Without a usable secondary pair, the primary line is extended until it
                        // reaches the last reading df1; tf2 solves s*ln t + a = df1.
                        var t1 = Convert.ToDouble(DT.Rows[intprimary - 2]["t"].ToString());
                        var dprimary1 = Convert.ToDouble(DT.Rows[intprimary - 2]["verticaldialread"].ToString());
                        var t2 = Convert.ToDouble(DT.Rows[intprimary - 1]["t"].ToString());
                        var dprimary2 = Convert.ToDouble(DT.Rows[intprimary - 1]["verticaldialread"].ToString());
                        var s = (dprimary2 - dprimary1) / Math.Log(t2 / t1);
                        var a = dprimary1 - s * Math.Log(t1);
                        var df1 = Convert.ToDouble(DT.Rows[DT.Rows.Count - 1]["verticaldialread"].ToString());
                        var tf2 = Math.Exp((df1 - a) / s);

                        // This single line runs from the first primary point to that time, and no
                        // result is stored on this path.
                        DataTable line1 = new DataTable();
                        line1.Columns.Add("x", typeof(double));
                        line1.Columns.Add("y", typeof(double));
                        line1.Rows.Add(new object[] { t1, dprimary1 });
                        line1.Rows.Add(new object[] { tf2, df1 });

                        LineSeries lineseries1 = new LineSeries();
                        lineseries1.ListenPropertyChange = false;
                        lineseries1.ItemsSource = line1;
                        lineseries1.XBindingPath = "x";
                        lineseries1.YBindingPath = "y";

                        cons2chart.Series.Add(lineseries1);
                    }
                }
            }
        }
    }
}
