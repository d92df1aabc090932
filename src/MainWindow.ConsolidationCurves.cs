/*
 * Builds the consolidation charts for the sample picked in conssamplecombo. It recomputes heights,
 * void ratios and cv values in Dset.consolidation1, plots void ratio against pressure in
 * cons3chart, and plots the two cv series against pressure in cons4chart. Pressures come from
 * Dset.consloadp and Dset.consunload. The sample's zero-pressure row gives the solids height, and
 * each later pressure row is chained to the row two above it, so rows must sit in test order with
 * one in-between row per step. The cubic pieces from NSpline.data over the loading points drive a
 * graphical construction for the preconsolidation pressure. Results go back to the selected sample
 * row as conspc, conscc and conscs.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using UnitsNet;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using Microsoft.Win32;
using Syncfusion.UI.Xaml.Charts;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using static JalvaTra.MainWindow;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using Window = System.Windows.Window;

namespace JalvaTra
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Rebuilds both charts from scratch on each call and writes the derived values into
        /// Dset.consolidation1 and the selected sample row, so it can be called again after any
        /// edit.
        /// </summary>
        public void consolidation3chart()
        {
            // Both charts are cleared first, so any early return below leaves them empty with a
            // blank header rather than showing the previous sample.
            cons3chart.Series.Clear();
            cons3chart.Header = "";

            cons4chart.Series.Clear();
            cons4chart.Header = "";

            DataRowView sampleRow = conssamplecombo.SelectedItem as DataRowView;

            // With nothing selected, or a selected row already removed from its table, there is no
            // sample to plot and nothing is written.
            if (sampleRow == null || sampleRow.Row.RowState == DataRowState.Detached)
            {
                return;
            }
            var Sample = sampleRow["sample"].ToString();

            bool found = false;

            double hs = 0;

            // Copies the sample's loading pressures into a plain table; its row count and order
            // are used below, and its last row marks where the unloading curve starts.
            var conspr = from row in Dset.consloadp.AsEnumerable()
                            where row.RowState != DataRowState.Deleted && row.Field<string>("sample") == Sample
                            select new
                            {
                                p = row.Field<double>("p"),
                                load = row.Field<string>("loadorunload")
                            };

            DataTable load = new DataTable();
            load.Columns.Add("p", typeof(double));
            load.Columns.Add("load", typeof(string));

            foreach (var l in conspr)
            {
                load.Rows.Add(l.p, l.load);
            }

            // Unloading pressures are gathered the same way and are matched only against rows
            // marked "unloading".
            var consunloadp = from row in Dset.consunload.AsEnumerable()
                            where row.RowState != DataRowState.Deleted && row.Field<string>("sample") == Sample
                            select new
                            {
                                p = row.Field<double>("p"),
                                load = row.Field<string>("loadorunload")
                            };

            DataTable unload = new DataTable();
            unload.Columns.Add("p", typeof(double));
            unload.Columns.Add("load", typeof(string));

            foreach (var l in consunloadp)
            {
                unload.Rows.Add(l.p, l.load);
            }

            // The timing rows for loading and unloading are copied into their own tables with the
            // same filtering on deleted rows and sample.
            var constimingload = from row in Dset.constiming.AsEnumerable()
                            where row.RowState != DataRowState.Deleted && row.Field<string>("sample") == Sample
                            select new
                            {
                                t = row.Field<double>("t"),
                                p = row.Field<double>("p"),
                                deltahdialread = row.Field<double>("verticaldialread"),
                                load = row.Field<string>("loadorunload")
                            };

            DataTable timingload = new DataTable();
            timingload.Columns.Add("t", typeof(double));
            timingload.Columns.Add("p", typeof(double));
            timingload.Columns.Add("verticaldialread", typeof(double));
            timingload.Columns.Add("load", typeof(string));

            foreach (var l in constimingload)
            {
                timingload.Rows.Add(l.t, l.p, l.deltahdialread, l.load);
            }

            var constimingunload = from row in Dset.constimingunload.AsEnumerable()
                                where row.RowState != DataRowState.Deleted && row.Field<string>("sample") == Sample
                                select new
                                {
                                    t = row.Field<double>("t"),
                                    p = row.Field<double>("p"),
                                    deltahdialread = row.Field<double>("verticaldialread"),
                                    load = row.Field<string>("loadorunload")
                                };

            DataTable timingunload = new DataTable();
            timingunload.Columns.Add("t", typeof(double));
            timingunload.Columns.Add("p", typeof(double));
            timingunload.Columns.Add("verticaldialread", typeof(double));
            timingunload.Columns.Add("load", typeof(string));

            foreach (var l in constimingunload)
            {
                timingunload.Rows.Add(l.t, l.p, l.deltahdialread, l.load);
            }

            // scatter holds (p, e) for each loading step and is the input to the spline fit and to
            // the cc calculation. spline holds the last loading point plus every unloading point.
            DataTable scatter = new DataTable();
            scatter.Columns.Add("x", typeof(double));
            scatter.Columns.Add("y", typeof(double));
            scatter.Columns.Add("sample", typeof(string));

            DataTable spline = new DataTable();
            spline.Columns.Add("x", typeof(double));
            spline.Columns.Add("y", typeof(double));

            // scatter90 and scatter50 collect (p, cv) pairs from the t90 and t50 branches for
            // cons4chart.
            DataTable scatter90 = new DataTable();
            scatter90.Columns.Add("x", typeof(double));
            scatter90.Columns.Add("y", typeof(double));

            DataTable scatter50 = new DataTable();
            scatter50.Columns.Add("x", typeof(double));
            scatter50.Columns.Add("y", typeof(double));

            // num is the number of pressure steps. Each step takes two rows in consolidation1, a
            // reading row and the row above it that holds the step's interval values.
            int num = load.Rows.Count + unload.Rows.Count;

            for (int i = 0; i < Dset.consolidation1.Rows.Count; i++)
            {
                // Finds the sample's zero-pressure row by comparing the formatted value with "0".
                // Only the first such row with enough rows below it is used.
                if (Dset.consolidation1.Rows[i].RowState != DataRowState.Deleted && Dset.consolidation1.Rows[i]["sample"].ToString() == Sample && Dset.consolidation1.Rows[i]["p"].ToString() == "0")
                {
                   
                    // Without hv at zero pressure the solids height is unknown, so the method
                    // stops before clearing or writing anything, and the old results stay on the
                    // sample row.
                    if (Dset.consolidation1.Rows[i]["hv"] == DBNull.Value)
                    {
                        return;
                    }
                    // hs, the solids height, is the total height minus the void height at zero
                    // pressure. It is the divisor for every void ratio below.
                    hs = Convert.ToDouble(Dset.consolidation1.Rows[i]["htf"].ToString()) - Convert.ToDouble(Dset.consolidation1.Rows[i]["hv"].ToString());

                    // Requires 2*num rows below the zero row. For example, 3 loading and 2
                    // unloading steps need rows i+1 to i+10.
                    if (Dset.consolidation1.Rows.Count-1 >= i + 2*num)
                    {
                        // Clears the step rows below the zero row by column position, so values
                        // from a previous run don't remain for steps that no longer match.
                        // Reordering the table's columns changes what gets cleared.
                        for (int k = 1; k <= 2 * num; k++)
                        {
                            Dset.consolidation1.Rows[i + k][4] = DBNull.Value;
                            Dset.consolidation1.Rows[i + k][5] = DBNull.Value;
                            Dset.consolidation1.Rows[i + k][6] = DBNull.Value;
                            Dset.consolidation1.Rows[i + k][7] = DBNull.Value;
                            Dset.consolidation1.Rows[i + k][8] = DBNull.Value;
                            Dset.consolidation1.Rows[i + k][11] = DBNull.Value;
                            Dset.consolidation1.Rows[i + k][12] = DBNull.Value;
                            
                        }
                        found = true;
                        break;
                    }
                }
            }

            // If no zero-pressure row had enough rows below it, nothing is recomputed and the
            // charts stay empty.
            if (!found)
            {
                return;
            }

            // Walks the rows in table order, so the htf written at row i is already in place when
            // row i+2 reads it. The height chain runs from the zero row through loading and then
            // unloading.
            for (int i = 0; i < Dset.consolidation1.Rows.Count; i++)
            {
                for (int j = 0; j < load.Rows.Count; j++)
                {
                    // A loading step matches when p is within 0.01 of a loading pressure and the
                    // final dial reading rose since the row two above, which needs final readings
                    // on both rows and a height on the earlier one. The row must sit at index 2 or
                    // later.
                    if (Dset.consolidation1.Rows[i].RowState != DataRowState.Deleted && 
                        Dset.consolidation1.Rows[i]["sample"].ToString() == Sample &&
                        Dset.consolidation1.Rows[i]["p"] != DBNull.Value &&
                        Math.Abs((double)Dset.consolidation1.Rows[i]["p"] - ((double)load.Rows[j]["p"])) < 0.01 &&
                        Dset.consolidation1.Rows[i]["loading"].ToString() == "loading" &&
                        Dset.consolidation1.Rows[i - 1].RowState != DataRowState.Deleted &&
                        Dset.consolidation1.Rows[i - 2].RowState != DataRowState.Deleted &&
                        Dset.consolidation1.Rows[i]["fdialread"] != DBNull.Value &
                        Dset.consolidation1.Rows[i - 2]["fdialread"] != DBNull.Value &
                        Dset.consolidation1.Rows[i - 2]["htf"] != DBNull.Value &&
                        Convert.ToDouble(Dset.consolidation1.Rows[i]["fdialread"]) > Convert.ToDouble(Dset.consolidation1.Rows[i - 2]["fdialread"])
                        )
                    {
                        // deltah is the dial change over the step and goes on the in-between row.
                        // For example, readings 1.00 then 1.50 give 0.50.
                        Dset.consolidation1.Rows[i - 1]["deltah"] = Convert.ToDouble(Dset.consolidation1.Rows[i]["fdialread"]) - Convert.ToDouble(Dset.consolidation1.Rows[i - 2]["fdialread"]);
                        double deltah = Convert.ToDouble(Dset.consolidation1.Rows[i]["fdialread"]) - Convert.ToDouble(Dset.consolidation1.Rows[i - 2]["fdialread"]);
                        // The new height is the previous height less the dial change. With htf
                        // 20.00 two rows up and deltah 0.50, htf becomes 19.50.
                        Dset.consolidation1.Rows[i]["htf"] = Convert.ToDouble(Dset.consolidation1.Rows[i - 2]["htf"]) - deltah;
                        double htf = Convert.ToDouble(Dset.consolidation1.Rows[i - 2]["htf"]) - deltah;
                        
                        // Void height and void ratio come from the solids height. With hs 12.00
                        // and htf 19.50, hv is 7.50 and e is 0.625.
                        Dset.consolidation1.Rows[i]["hv"] = htf - hs;
                        Dset.consolidation1.Rows[i]["e"] = (htf - hs) / hs;

                        // htav is the mean of the heights before and after the step, 19.75 in the
                        // example, and feeds both cv formulas.
                        Dset.consolidation1.Rows[i - 1]["htav"] = Convert.ToDouble(Dset.consolidation1.Rows[i - 2]["htf"]) / 2 + Convert.ToDouble(Dset.consolidation1.Rows[i]["htf"]) / 2;

                        // Each matched loading step adds one point to the loading scatter. A
                        // pressure matched by two rows adds two points.
                        scatter.Rows.Add(load.Rows[j]["p"], (htf - hs) / hs, Sample);
                   
                        // The last entry of the load table also starts the unloading series, so
                        // the unloading curve joins the loading curve at that pressure.
                        if(j == load.Rows.Count - 1)
                        {
                            spline.Rows.Add(load.Rows[j]["p"], (htf - hs) / hs);
                        }


                        // A missing or zero t90 is skipped, so there is no division by zero and no
                        // point is plotted for that step.
                        if (Dset.consolidation1.Rows[i - 1]["t90"] != DBNull.Value & Dset.consolidation1.Rows[i - 1]["t90"].ToString() != "0")
                        {
                            // cv = htav² · 848 / (4 · t90) is stored in t901 on the in-between row
                            // and plotted against the step pressure.
                            Dset.consolidation1.Rows[i - 1]["t901"] = Math.Pow(Convert.ToDouble(Dset.consolidation1.Rows[i - 1]["htav"].ToString()), 2) * 848 / (4 * Convert.ToDouble(Dset.consolidation1.Rows[i - 1]["t90"].ToString()));
                            double cv90 = Math.Pow(Convert.ToDouble(Dset.consolidation1.Rows[i - 1]["htav"].ToString()), 2) * 848 / (4 * Convert.ToDouble(Dset.consolidation1.Rows[i - 1]["t90"].ToString()));
                            scatter90.Rows.Add(load.Rows[j]["p"], cv90);
                        }
                        // The t50 branch uses the same form with constant 197 and stores its
                        // result in t501.
                        if (Dset.consolidation1.Rows[i - 1]["t50"] != DBNull.Value & Dset.consolidation1.Rows[i - 1]["t50"].ToString() != "0")
                        {
                            Dset.consolidation1.Rows[i - 1]["t501"] = Math.Pow(Convert.ToDouble(Dset.consolidation1.Rows[i - 1]["htav"].ToString()), 2) * 197 / (4 * Convert.ToDouble(Dset.consolidation1.Rows[i - 1]["t50"].ToString()));
                            double cv50 = Math.Pow(Convert.ToDouble(Dset.consolidation1.Rows[i - 1]["htav"].ToString()), 2) * 197 / (4 * Convert.ToDouble(Dset.consolidation1.Rows[i - 1]["t50"].ToString()));
                            scatter50.Rows.Add(load.Rows[j]["p"], cv50);
                        }

                   
                    }

                }
                // Unloading steps are matched the same way, but only on rows marked "unloading"
                // and only when the dial reading fell.
                for (int j = 0; j < unload.Rows.Count; j++)
                {
                    if (Dset.consolidation1.Rows[i].RowState != DataRowState.Deleted && Dset.consolidation1.Rows[i]["sample"].ToString() == Sample && Dset.consolidation1.Rows[i]["p"] != DBNull.Value && Math.Abs((double)Dset.consolidation1.Rows[i]["p"] - ((double)unload.Rows[j]["p"])) < 0.01 & Dset.consolidation1.Rows[i]["loading"].ToString() == "unloading" && Dset.consolidation1.Rows[i - 1].RowState != DataRowState.Deleted && Dset.consolidation1.Rows[i - 2].RowState != DataRowState.Deleted && Dset.consolidation1.Rows[i]["fdialread"] != DBNull.Value & Dset.consolidation1.Rows[i - 2]["fdialread"] != DBNull.Value & Dset.consolidation1.Rows[i - 2]["htf"] != DBNull.Value && Convert.ToDouble(Dset.consolidation1.Rows[i]["fdialread"]) < Convert.ToDouble(Dset.consolidation1.Rows[i - 2]["fdialread"]))
                    {

                        // On unloading deltah is negative, so the computed height grows. Readings
                        // 1.50 then 1.30 give deltah -0.20 and add 0.20 to htf.
                        Dset.consolidation1.Rows[i - 1]["deltah"] = Convert.ToDouble(Dset.consolidation1.Rows[i]["fdialread"]) - Convert.ToDouble(Dset.consolidation1.Rows[i - 2]["fdialread"]);
                        double deltah = Convert.ToDouble(Dset.consolidation1.Rows[i]["fdialread"]) - Convert.ToDouble(Dset.consolidation1.Rows[i - 2]["fdialread"]);

                        Dset.consolidation1.Rows[i]["htf"] = Convert.ToDouble(Dset.consolidation1.Rows[i - 2]["htf"]) - deltah;
                        double htf = Convert.ToDouble(Dset.consolidation1.Rows[i - 2]["htf"]) - deltah;
                        
                        Dset.consolidation1.Rows[i]["hv"] = htf - hs;
                        Dset.consolidation1.Rows[i]["e"] = (htf - hs) / hs;
                        
                        Dset.consolidation1.Rows[i - 1]["htav"] = Convert.ToDouble(Dset.consolidation1.Rows[i - 2]["htf"]) / 2 + Convert.ToDouble(Dset.consolidation1.Rows[i]["htf"]) / 2; ;

                        // Unloading points go only to the spline table. No cv values are computed
                        // for unloading steps.
                        spline.Rows.Add(unload.Rows[j]["p"], (htf - hs) / hs);
 

                    }

                }
            }

            // These hold the point of greatest curvature and the point of steepest negative slope
            // on the fitted loading curve. Each second point lies 0.01 further along p and is used
            // to take slopes against ln p.
            double curvx = 0;
            double curvy = 0;
            double curvx2 = 0;
            double maxcurvature = 0;
            double minslope = 0;
            double curvslope = 0;
            double steepy2 = 0;
            double steepx = 0;
            double steepy = 0;
            double steepx2 = 0;
            double curvy2 = 0;

            double a;
            double b;

            // Each row of segments describes one cubic piece y = a(x−x1)³ + b(x−x1)² + c(x−x1) + d
            // over [x1, x2].
            var segments = NSpline.data(scatter, "x", "y", Sample);
            DataTable loadingcurve = new DataTable();
            loadingcurve.Columns.Add("x", typeof(double));
            loadingcurve.Columns.Add("y", typeof(double));

            // The old preconsolidation pressure is cleared on every run, as cc and cs are below.
            sampleRow["conspc"] = DBNull.Value;
            if (segments.Rows.Count > 0)
            {

                // maxcurvature and minslope are not reset between segments, so the chosen points
                // are the extremes over the whole curve.
                for (int r = 0; r < segments.Rows.Count; r++)
                {
                    DataRow row = segments.Rows[r];
                    a = Convert.ToDouble(row["a"].ToString());
                    b = Convert.ToDouble(row["b"].ToString());
                    double c = Convert.ToDouble(row["c"].ToString());
                    double d = Convert.ToDouble(row["d"].ToString());

                    double x1 = Convert.ToDouble(row["x1"].ToString());
                    double x2 = Convert.ToDouble(row["x2"].ToString());
                    // Samples each piece every 0.1 in p for the drawn loading curve, so a piece
                    // shorter than 0.1 contributes only its start point.
                    for (double j = x1; j <= x2; j += 0.1)
                    {
                        loadingcurve.Rows.Add(j, a * Math.Pow((j - x1), 3) + b * Math.Pow((j - x1), 2) + c * Math.Pow((j - x1), 1) + d);
                    }
                    // A second pass over the same sample points evaluates the slope and curvature.
                    for (double j = x1; j <= x2; j += 0.1)
                    {
                        // Points within 0.02 of a piece's end are left out of the search.
                        if (j < x2 - 0.02)
                        {
                            // dy is the first derivative of the cubic. Curvature and slope are
                            // taken against p itself, not ln p.
                            double dy = 3 * a * Math.Pow((j - x1), 2) + 2 * b * Math.Pow((j - x1), 1) + c;
                            // Curvature κ = |y''| / (1 + y'²)^1.5. The point of greatest curvature
                            // (curvx, curvy) is the start of the curvature construction for
                            // preconsolidation pressure.
                            double curvature = Math.Abs(6 * a * Math.Pow((j - x1), 1) + 2 * b) / (Math.Pow(1 + Math.Pow(3 * a * Math.Pow((j - x1), 2) + 2 * b * Math.Pow((j - x1), 1) + c, 2), 1.5));
                            // Tracks the steepest negative slope, which marks the virgin
                            // compression branch (steepx, steepy). minslope starts at 0, so this is
                            // recorded only if some slope is negative.
                            if (dy < minslope)
                            {
                                minslope = dy;
                                steepx = j;
                                steepy = a * Math.Pow((j - x1), 3) + b * Math.Pow((j - x1), 2) + c * Math.Pow((j - x1), 1) + d;

                                steepx2 = j + 0.01;
                                steepy2 = a * Math.Pow((j + 0.01 - x1), 3) + b * Math.Pow((j + 0.01 - x1), 2) + c * Math.Pow((j + 0.01 - x1), 1) + d;
                            }

                            if (curvature > maxcurvature)
                            {
                                maxcurvature = curvature;
                                curvslope = dy;
                                curvx = j;
                                curvy = a * Math.Pow((j - x1), 3) + b * Math.Pow((j - x1), 2) + c * Math.Pow((j - x1), 1) + d;

                                curvx2 = j + 0.01;
                                curvy2 = a * Math.Pow((j + 0.01 - x1), 3) + b * Math.Pow((j + 0.01 - x1), 2) + c * Math.Pow((j + 0.01 - x1), 1) + d;
                            }

                        }
                    }
                }

            }

            // The construction runs only when both special points were found. Any of these values
            // being exactly zero, including a curvature slope of zero, skips it and leaves conspc
            // empty.
            if (steepx != 0 && steepy != 0 && minslope != 0 && curvx != 0 && curvy != 0 && curvslope != 0)
            {

                // The horizontal line runs from the point of greatest curvature to one pressure
                // unit to its right.
                DataTable horizontal = new DataTable();
                horizontal.Columns.Add("x", typeof(double));
                horizontal.Columns.Add("y", typeof(double));

                horizontal.Rows.Add(curvx, curvy);
                horizontal.Rows.Add(curvx + 1, curvy);

                // The tangent slope is the rise per unit of ln p between curvx and curvx+0.01, so
                // the drawn lines are straight in ln p.
                double tangentslope = (curvy2 - curvy) / Math.Log(curvx2 / curvx);

                DataTable tangent = new DataTable();
                tangent.Columns.Add("x", typeof(double));
                tangent.Columns.Add("y", typeof(double));
                tangent.Rows.Add(curvx, curvy);
                // The tangent's second point evaluates the line through (curvx, curvy) with that
                // ln-p slope at curvx+1.
                tangent.Rows.Add(curvx + 1, tangentslope * Math.Log(curvx + 1) + curvy - tangentslope * Math.Log(curvx));

                double bisectorx = curvx + 1;
                // The bisector's y at bisectorx is the mean of the tangent's y and the
                // horizontal's y (curvy), so bisectorslope is the slope of the line that halves
                // the angle between them.
                double bisectory = (tangentslope * Math.Log(curvx + 1) + curvy - tangentslope * Math.Log(curvx) + curvy) / 2;

                // This reduces to half of tangentslope, because bisectory−curvy is half the
                // tangent's rise over the same ln interval. For example, a tangent slope of -0.2
                // gives -0.1.
                double bisectorslope = (bisectory - curvy) / Math.Log(bisectorx / curvx);

                DataTable bisector = new DataTable();
                bisector.Columns.Add("x", typeof(double));
                bisector.Columns.Add("y", typeof(double));
                bisector.Rows.Add(curvx, curvy);
                bisector.Rows.Add(curvx + 1, bisectorslope * Math.Log(curvx + 1) + bisectory - bisectorslope * Math.Log(bisectorx));

                // The steepest-point line's slope per unit ln p comes from the same 0.01 step.
                double steepslope = (steepy2 - steepy) / Math.Log(steepx2 / steepx);

                DataTable steepline = new DataTable();
                steepline.Columns.Add("x", typeof(double));
                steepline.Columns.Add("y", typeof(double));
                steepline.Rows.Add(steepx, steepy);
                // The steep line is drawn from the steepest point to the ln-p position of curvx,
                // where it meets the bisector's region.
                steepline.Rows.Add(curvx, steepslope * Math.Log(curvx) + steepy - steepslope * Math.Log(steepx));

                // Preconsolidation pressure is the intersection of the bisector with the line
                // through the steepest point, solved in ln p and then exponentiated. Nearly equal
                // steepslope and bisectorslope make this blow up.
                double pcu = Math.Exp((bisectory - bisectorslope * Math.Log(bisectorx) - (steepy - steepslope * Math.Log(steepx))) / (steepslope - bisectorslope));

                // conspc is set only here. On any path that skips the construction it stays DBNull
                // from the reset above.
                sampleRow["conspc"] = pcu;

                // The four construction lines are drawn in black on cons3chart.
                LineSeries horizontalseries = new LineSeries()
                {
                    Interior = Brushes.Black,
                    ItemsSource = horizontal,
                    XBindingPath = "x",
                    YBindingPath = "y"
                };

                LineSeries tangentseries = new LineSeries()
                {
                    Interior = Brushes.Black,
                    ItemsSource = tangent,
                    XBindingPath = "x",
                    YBindingPath = "y"
                };
                LineSeries bisectorseries = new LineSeries()
                {
                    Interior = Brushes.Black,
                    ItemsSource = bisector,
                    XBindingPath = "x",
                    YBindingPath = "y"
                };
                LineSeries steeplineseries = new LineSeries()
                {
                    Interior = Brushes.Black,
                    ItemsSource = steepline,
                    XBindingPath = "x",
                    YBindingPath = "y"
                };


                cons3chart.Series.Add(horizontalseries);
                cons3chart.Series.Add(tangentseries);
                cons3chart.Series.Add(bisectorseries);
                cons3chart.Series.Add(steeplineseries);

            }

            // ListenPropertyChange is off on every data series, since each table is filled once
            // before it is bound.
            LineSeries loadingcurveseries = new LineSeries()
            {
                ListenPropertyChange = false,
                ItemsSource = loadingcurve,

                XBindingPath = "x",
                YBindingPath = "y"
            };

            ScatterSeries loadingpointseries = new ScatterSeries()
            {
                ScatterWidth = 8,
                ScatterHeight = 8,
                ListenPropertyChange = false,
                ItemsSource = scatter,
                XBindingPath = "x",
                YBindingPath = "y"
            };

            // The unloading curve and its points both bind to the spline table, which starts at
            // the last loading point.
            SplineSeries unloadingcurveseries = new SplineSeries()
            {
                ListenPropertyChange = false,
                ItemsSource = spline,
                XBindingPath = "x",
                YBindingPath = "y"
            };
            ScatterSeries unloadingpointseries = new ScatterSeries()
            {
                ScatterWidth = 8,
                ScatterHeight = 8,
                ListenPropertyChange = false,
                ItemsSource = spline,
                XBindingPath = "x",
                YBindingPath = "y"
            };

            // The t90 and t50 cv series go to cons4chart, each as a smooth curve with its own
            // scatter points.
            SplineSeries cv90curveseries = new SplineSeries()
            {
                ListenPropertyChange = false,
                Label = "From t90",
                ItemsSource = scatter90,
                XBindingPath = "x",
                YBindingPath = "y"
            };
            ScatterSeries cv90pointseries = new ScatterSeries()
            {
                ScatterWidth = 8,
                ScatterHeight = 8,
                ListenPropertyChange = false,
                ItemsSource = scatter90,
                XBindingPath = "x",
                YBindingPath = "y"
            };

            SplineSeries cv50curveseries = new SplineSeries()
            {
                ListenPropertyChange = false,
                Label = "From t50",
                ItemsSource = scatter50,
                XBindingPath = "x",
                YBindingPath = "y"
            };
            ScatterSeries cv50pointseries = new ScatterSeries()
            {
                ScatterWidth = 8,
                ScatterHeight = 8,
                ListenPropertyChange = false,
                ItemsSource = scatter50,
                XBindingPath = "x",
                YBindingPath = "y"
            };

           
            
            // The headers are set only after all the checks above passed, so an empty header means
            // the charts were not built.
            cons3chart.Header = Sample;
            cons4chart.Header = Sample;


            cons4chart.Series.Add(cv90curveseries);
            cons4chart.Series.Add(cv90pointseries);
            cons4chart.Series.Add(cv50curveseries);
            cons4chart.Series.Add(cv50pointseries);

            cons3chart.Series.Add(loadingcurveseries);
            cons3chart.Series.Add(loadingpointseries);
            cons3chart.Series.Add(unloadingcurveseries);
            cons3chart.Series.Add(unloadingpointseries);

            // conscc is reset first, so fewer than three loading points leaves it empty.
            sampleRow["conscc"] = DBNull.Value;
            DataView scatterview = scatter.DefaultView;
            // Sorting by pressure makes the last rows the highest pressures, regardless of the
            // order the points were added.
            scatterview.Sort = "x ASC";
            DataTable scattersorted = scatterview.ToTable();
            // Uses the third- and second-highest loading pressures, not the highest one.
            if (scattersorted.Rows.Count > 2 && scattersorted.Rows[scattersorted.Rows.Count - 2]["y"] != null && scattersorted.Rows[scattersorted.Rows.Count - 3]["y"] != null)
            {
                double y1 = (double)scattersorted.Rows[scattersorted.Rows.Count - 3]["y"];
                double y2 = (double)scattersorted.Rows[scattersorted.Rows.Count - 2]["y"];
                double x1 = (double)scattersorted.Rows[scattersorted.Rows.Count - 3]["x"];
                double x2 = (double)scattersorted.Rows[scattersorted.Rows.Count - 2]["x"];
                // cc is the drop in e per log10 cycle. For example, e 0.80 at 100 and 0.65 at 200
                // gives 0.15 / 0.301 ≈ 0.50.
                sampleRow["conscc"] = (y1 - y2) / Math.Log10(x2 / x1);
            }

            // conscs is reset the same way, and stays empty unless the spline table holds at least
            // two points.
            sampleRow["conscs"] = DBNull.Value;
            DataView splineview = spline.DefaultView;
            splineview.Sort = "x ASC";
            DataTable splinesorted = splineview.ToTable();
            // After sorting, the last two rows are the two highest pressures in the spline table,
            // the last loading point and the first unloading step when unloading goes to lower
            // pressures.
            if (splinesorted.Rows.Count > 1 && splinesorted.Rows[splinesorted.Rows.Count - 1]["y"] != null && splinesorted.Rows[splinesorted.Rows.Count - 2]["y"] != null)
            {
                double y1 = (double)splinesorted.Rows[splinesorted.Rows.Count - 2]["y"];
                double y2 = (double)splinesorted.Rows[splinesorted.Rows.Count - 1]["y"];
                double x1 = (double)splinesorted.Rows[splinesorted.Rows.Count - 2]["x"];
                double x2 = (double)splinesorted.Rows[splinesorted.Rows.Count - 1]["x"];
                // cs is positive when e is higher at the lower pressure. For example, e 0.60 at
                // 200 and 0.62 at 100 gives 0.02 / 0.301 ≈ 0.066.
                sampleRow["conscs"] = (y1 - y2) / Math.Log10(x2 / x1);
            }

        }


    }


}
