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
        /// Rebuilds both charts for the sample selected in conssamplecombo and writes derived
        /// heights, void ratios, cv values, conspc, conscc and conscs back into the data set. It
        /// returns early, leaving both charts empty, when nothing is selected, the row is detached,
        /// the p = 0 row has no hv, or too few rows follow that row.
        /// </summary>
        public void consolidation3chart()
        {
            cons3chart.Series.Clear();
            cons3chart.Header = "";

            cons4chart.Series.Clear();
            cons4chart.Header = "";

            DataRowView abc = conssamplecombo.SelectedItem as DataRowView;

            if (abc == null || abc.Row.RowState == DataRowState.Detached)
            {
                return;
            }
            var Sample = abc["sample"].ToString();

            bool found = false;

            double hs = 0;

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

            DataTable scatter = new DataTable();
            scatter.Columns.Add("x", typeof(double));
            scatter.Columns.Add("y", typeof(double));
            scatter.Columns.Add("sample", typeof(string));

            DataTable spline = new DataTable();
            spline.Columns.Add("x", typeof(double));
            spline.Columns.Add("y", typeof(double));

            DataTable scatter90 = new DataTable();
            scatter90.Columns.Add("x", typeof(double));
            scatter90.Columns.Add("y", typeof(double));

            DataTable scatter50 = new DataTable();
            scatter50.Columns.Add("x", typeof(double));
            scatter50.Columns.Add("y", typeof(double));

            int num = load.Rows.Count + unload.Rows.Count;

            for (int i = 0; i < Dset.consolidation1.Rows.Count; i++)
            {
                if (Dset.consolidation1.Rows[i].RowState != DataRowState.Deleted && Dset.consolidation1.Rows[i]["sample"].ToString() == Sample && Dset.consolidation1.Rows[i]["p"].ToString() == "0")
                {
                   
                    if (Dset.consolidation1.Rows[i]["hv"] == DBNull.Value)
                    {
                        return;
                    }
                    // Height of solids stays fixed for the whole test: hs = htf − hv of the p = 0
                    // row. For example, htf 20.0 and hv 8.0 give hs 12.0, and every later void
                    // ratio divides by that.
                    hs = Convert.ToDouble(Dset.consolidation1.Rows[i]["htf"].ToString()) - Convert.ToDouble(Dset.consolidation1.Rows[i]["hv"].ToString());

                    // The rows after the p = 0 row are expected in groups of two per load or
                    // unload step, so 2 * num rows must exist beyond it before any of them are
                    // cleared. Without this check, the indexes i + k could run past the end of the
                    // table.
                    if (Dset.consolidation1.Rows.Count-1 >= i + 2*num)
                    {
                        for (int k = 1; k <= 2 * num; k++)
                        {
                            // Columns are cleared by ordinal here, so this depends on the column
                            // order of consolidation1. Stale results from an earlier run are wiped
                            // before the loops below refill them.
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

            if (!found)
            {
                return;
            }

            // Each reading row at index i is paired with the row at i − 2, which holds the
            // previous final reading and height. The row at i − 1 between them receives the
            // per-step results deltah, htav, t901 and t501. A match at i < 2 would index out of
            // range.
            for (int i = 0; i < Dset.consolidation1.Rows.Count; i++)
            {
                for (int j = 0; j < load.Rows.Count; j++)
                {
                    // Loading steps are accepted only when the dial reading grew since the
                    // previous step. The non-short-circuit & operators mean both fdialread checks
                    // are evaluated even when an earlier test already failed.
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
                        Dset.consolidation1.Rows[i - 1]["deltah"] = Convert.ToDouble(Dset.consolidation1.Rows[i]["fdialread"]) - Convert.ToDouble(Dset.consolidation1.Rows[i - 2]["fdialread"]);
                        double deltah = Convert.ToDouble(Dset.consolidation1.Rows[i]["fdialread"]) - Convert.ToDouble(Dset.consolidation1.Rows[i - 2]["fdialread"]);
                        // New height equals the previous height minus the dial change. For
                        // example, 20.0 mm minus a change of 0.35 gives 19.65, and with hs 12.0
                        // the void ratio is e = 7.65 / 12.0 ≈ 0.6375.
                        Dset.consolidation1.Rows[i]["htf"] = Convert.ToDouble(Dset.consolidation1.Rows[i - 2]["htf"]) - deltah;
                        double htf = Convert.ToDouble(Dset.consolidation1.Rows[i - 2]["htf"]) - deltah;
                        
                        Dset.consolidation1.Rows[i]["hv"] = htf - hs;
                        Dset.consolidation1.Rows[i]["e"] = (htf - hs) / hs;

                        // htav is the mean of the heights before and after the step, and it is
                        // used as the drainage path basis for the cv formulas below.
                        Dset.consolidation1.Rows[i - 1]["htav"] = Convert.ToDouble(Dset.consolidation1.Rows[i - 2]["htf"]) / 2 + Convert.ToDouble(Dset.consolidation1.Rows[i]["htf"]) / 2;

                        scatter.Rows.Add(load.Rows[j]["p"], (htf - hs) / hs, Sample);
                   
                        // The last loading point is added to the spline table as well, so the
                        // unloading curve starts from the end of the loading curve.
                        if(j == load.Rows.Count - 1)
                        {
                            spline.Rows.Add(load.Rows[j]["p"], (htf - hs) / hs);
                        }


                        // A t90 of zero or null is skipped so the division below never divides by
                        // zero. cv = htav² · 848 / (4 · t90), where htav/2 is the drainage path
                        // for double drainage. For example, htav 20 with t90 10 gives 400 · 848 /
                        // 40 = 8480.
                        if (Dset.consolidation1.Rows[i - 1]["t90"] != DBNull.Value & Dset.consolidation1.Rows[i - 1]["t90"].ToString() != "0")
                        {
                            Dset.consolidation1.Rows[i - 1]["t901"] = Math.Pow(Convert.ToDouble(Dset.consolidation1.Rows[i - 1]["htav"].ToString()), 2) * 848 / (4 * Convert.ToDouble(Dset.consolidation1.Rows[i - 1]["t90"].ToString()));
                            double temp90 = Math.Pow(Convert.ToDouble(Dset.consolidation1.Rows[i - 1]["htav"].ToString()), 2) * 848 / (4 * Convert.ToDouble(Dset.consolidation1.Rows[i - 1]["t90"].ToString()));
                            scatter90.Rows.Add(load.Rows[j]["p"], temp90);
                        }
                        // Same form as the t90 case, with 197 in place of 848. For example, htav
                        // 20 with t50 5 gives 400 · 197 / 20 = 3940.
                        if (Dset.consolidation1.Rows[i - 1]["t50"] != DBNull.Value & Dset.consolidation1.Rows[i - 1]["t50"].ToString() != "0")
                        {
                            Dset.consolidation1.Rows[i - 1]["t501"] = Math.Pow(Convert.ToDouble(Dset.consolidation1.Rows[i - 1]["htav"].ToString()), 2) * 197 / (4 * Convert.ToDouble(Dset.consolidation1.Rows[i - 1]["t50"].ToString()));
                            double temp50 = Math.Pow(Convert.ToDouble(Dset.consolidation1.Rows[i - 1]["htav"].ToString()), 2) * 197 / (4 * Convert.ToDouble(Dset.consolidation1.Rows[i - 1]["t50"].ToString()));
                            scatter50.Rows.Add(load.Rows[j]["p"], temp50);
                        }

                   
                    }

                }
                for (int j = 0; j < unload.Rows.Count; j++)
                {
                    // For unloading, the dial reading must have dropped. Unlike loading, no cv is
                    // computed for these steps; the points go only to the spline table.
                    if (Dset.consolidation1.Rows[i].RowState != DataRowState.Deleted && Dset.consolidation1.Rows[i]["sample"].ToString() == Sample && Dset.consolidation1.Rows[i]["p"] != DBNull.Value && Math.Abs((double)Dset.consolidation1.Rows[i]["p"] - ((double)unload.Rows[j]["p"])) < 0.01 & Dset.consolidation1.Rows[i]["loading"].ToString() == "unloading" && Dset.consolidation1.Rows[i - 1].RowState != DataRowState.Deleted && Dset.consolidation1.Rows[i - 2].RowState != DataRowState.Deleted && Dset.consolidation1.Rows[i]["fdialread"] != DBNull.Value & Dset.consolidation1.Rows[i - 2]["fdialread"] != DBNull.Value & Dset.consolidation1.Rows[i - 2]["htf"] != DBNull.Value && Convert.ToDouble(Dset.consolidation1.Rows[i]["fdialread"]) < Convert.ToDouble(Dset.consolidation1.Rows[i - 2]["fdialread"]))
                    {

                        Dset.consolidation1.Rows[i - 1]["deltah"] = Convert.ToDouble(Dset.consolidation1.Rows[i]["fdialread"]) - Convert.ToDouble(Dset.consolidation1.Rows[i - 2]["fdialread"]);
                        double deltah = Convert.ToDouble(Dset.consolidation1.Rows[i]["fdialread"]) - Convert.ToDouble(Dset.consolidation1.Rows[i - 2]["fdialread"]);

                        Dset.consolidation1.Rows[i]["htf"] = Convert.ToDouble(Dset.consolidation1.Rows[i - 2]["htf"]) - deltah;
                        double htf = Convert.ToDouble(Dset.consolidation1.Rows[i - 2]["htf"]) - deltah;
                        
                        Dset.consolidation1.Rows[i]["hv"] = htf - hs;
                        Dset.consolidation1.Rows[i]["e"] = (htf - hs) / hs;
                        
                        Dset.consolidation1.Rows[i - 1]["htav"] = Convert.ToDouble(Dset.consolidation1.Rows[i - 2]["htf"]) / 2 + Convert.ToDouble(Dset.consolidation1.Rows[i]["htf"]) / 2; ;

                        spline.Rows.Add(unload.Rows[j]["p"], (htf - hs) / hs);
 

                    }

                }
            }

            double campa = 0;
            double campb = 0;
            double campc = 0;
            double campd = 0;
            double mincamp = 0;
            double campp = 0;
            double campr = 0;
            double campx = 0;
            double campy = 0;
            double campz = 0;
            double campo = 0;

            double a;
            double b;

            // Fits piecewise cubic segments through the loading points. Each returned row gives
            // coefficients a to d valid over x1..x2, in local form y = a·u³ + b·u² + c·u + d with
            // u = x − x1.
            var consolidation = NSpline.data(scatter, "x", "y", Sample);
            DataTable consolidationspline95al = new DataTable();
            consolidationspline95al.Columns.Add("x", typeof(double));
            consolidationspline95al.Columns.Add("y", typeof(double));

            // The old preconsolidation pressure is cleared on every run, as cc and cs are below.
            abc["conspc"] = DBNull.Value;
            if (consolidation.Rows.Count > 0)
            {

                for (int r = 0; r < consolidation.Rows.Count; r++)
                {
                    DataRow row = consolidation.Rows[r];
                    a = Convert.ToDouble(row["a"].ToString());
                    b = Convert.ToDouble(row["b"].ToString());
                    double c = Convert.ToDouble(row["c"].ToString());
                    double d = Convert.ToDouble(row["d"].ToString());

                    double x1 = Convert.ToDouble(row["x1"].ToString());
                    double x2 = Convert.ToDouble(row["x2"].ToString());
                    // Samples the fitted curve every 0.1 of pressure for plotting. Floating-point
                    // accumulation can drop the x2 end point itself.
                    for (double j = x1; j <= x2; j += 0.1)
                    {
                        consolidationspline95al.Rows.Add(j, a * Math.Pow((j - x1), 3) + b * Math.Pow((j - x1), 2) + c * Math.Pow((j - x1), 1) + d);
                    }
                    for (double j = x1; j <= x2; j += 0.1)
                    {
                        // Ignores the last sample of each segment, where it meets the next
                        // segment, so the boundary is not counted twice.
                        if (j < x2 - 0.02)
                        {
                            double dy = 3 * a * Math.Pow((j - x1), 2) + 2 * b * Math.Pow((j - x1), 1) + c;
                            // Curvature κ = |y''| / (1 + y'²)^1.5. The point of greatest curvature
                            // (campa, campb) is the start of the curvature construction for
                            // preconsolidation pressure.
                            double R = Math.Abs(6 * a * Math.Pow((j - x1), 1) + 2 * b) / (Math.Pow(1 + Math.Pow(3 * a * Math.Pow((j - x1), 2) + 2 * b * Math.Pow((j - x1), 1) + c, 2), 1.5));
                            // Tracks the steepest negative slope, which marks the virgin
                            // compression branch (campx, campy). mincamp starts at 0, so this is
                            // recorded only if some slope is negative.
                            if (dy < mincamp)
                            {
                                mincamp = dy;
                                campx = j;
                                campy = a * Math.Pow((j - x1), 3) + b * Math.Pow((j - x1), 2) + c * Math.Pow((j - x1), 1) + d;

                                // A second point 0.01 further along gives the secant used to turn
                                // each found point into a slope in ln p.
                                campz = j + 0.01;
                                campr = a * Math.Pow((j + 0.01 - x1), 3) + b * Math.Pow((j + 0.01 - x1), 2) + c * Math.Pow((j + 0.01 - x1), 1) + d;
                            }

                            if (R > campd)
                            {
                                campd = R;
                                campp = dy;
                                campa = j;
                                campb = a * Math.Pow((j - x1), 3) + b * Math.Pow((j - x1), 2) + c * Math.Pow((j - x1), 1) + d;

                                campc = j + 0.01;
                                campo = a * Math.Pow((j + 0.01 - x1), 3) + b * Math.Pow((j + 0.01 - x1), 2) + c * Math.Pow((j + 0.01 - x1), 1) + d;
                            }

                        }
                    }
                }

            }

            // Zero doubles as "not found" for every tracked value. The construction is skipped
            // unless both the steepest-slope point and the max-curvature point were set.
            if (campx != 0 && campy != 0 && mincamp != 0 && campa != 0 && campb != 0 && campp != 0)
            {

                DataTable max = new DataTable();
                max.Columns.Add("x", typeof(double));
                max.Columns.Add("y", typeof(double));

                // Horizontal line through the point of maximum curvature, drawn over one unit of
                // pressure.
                max.Rows.Add(campa, campb);
                max.Rows.Add(campa + 1, campb);

                // Tangent at maximum curvature, expressed as the slope of e against ln p.
                double sm = (campo - campb) / Math.Log(campc / campa);

                DataTable smm = new DataTable();
                smm.Columns.Add("x", typeof(double));
                smm.Columns.Add("y", typeof(double));
                smm.Rows.Add(campa, campb);
                smm.Rows.Add(campa + 1, sm * Math.Log(campa + 1) + campb - sm * Math.Log(campa));

                double b2 = campa + 1;
                // The bisector's y at b2 is the mean of the tangent's y and the horizontal's y
                // (campb), so s2 is the slope of the line that halves the angle between them.
                double yb2 = (sm * Math.Log(campa + 1) + campb - sm * Math.Log(campa) + campb) / 2;

                double s2 = (yb2 - campb) / Math.Log(b2 / campa);

                DataTable s22 = new DataTable();
                s22.Columns.Add("x", typeof(double));
                s22.Columns.Add("y", typeof(double));
                s22.Rows.Add(campa, campb);
                s22.Rows.Add(campa + 1, s2 * Math.Log(campa + 1) + yb2 - s2 * Math.Log(b2));

                double s1 = (campr - campy) / Math.Log(campz / campx);

                DataTable s11 = new DataTable();
                s11.Columns.Add("x", typeof(double));
                s11.Columns.Add("y", typeof(double));
                s11.Rows.Add(campx, campy);
                s11.Rows.Add(campa, s1 * Math.Log(campa) + campy - s1 * Math.Log(campx));

                // Preconsolidation pressure is the intersection of the bisector with the line
                // through the steepest point, solved in ln p and then exponentiated. Nearly equal
                // s1 and s2 make this blow up.
                double pcu = Math.Exp((yb2 - s2 * Math.Log(b2) - (campy - s1 * Math.Log(campx))) / (s1 - s2));

                abc["conspc"] = pcu;

                LineSeries maxchart = new LineSeries()
                {
                    Interior = Brushes.Black,
                    ItemsSource = max,
                    XBindingPath = "x",
                    YBindingPath = "y"
                };

                LineSeries smm1chart = new LineSeries()
                {
                    Interior = Brushes.Black,
                    ItemsSource = smm,
                    XBindingPath = "x",
                    YBindingPath = "y"
                };
                LineSeries s22chart = new LineSeries()
                {
                    Interior = Brushes.Black,
                    ItemsSource = s22,
                    XBindingPath = "x",
                    YBindingPath = "y"
                };
                LineSeries s11chart = new LineSeries()
                {
                    Interior = Brushes.Black,
                    ItemsSource = s11,
                    XBindingPath = "x",
                    YBindingPath = "y"
                };


                cons3chart.Series.Add(maxchart);
                cons3chart.Series.Add(smm1chart);
                cons3chart.Series.Add(s22chart);
                cons3chart.Series.Add(s11chart);

            }

            LineSeries consolidationspline95chart95al = new LineSeries()
            {
                ListenPropertyChange = false,
                ItemsSource = consolidationspline95al,

                XBindingPath = "x",
                YBindingPath = "y"
            };

            ScatterSeries consolidationscatter95chart95al = new ScatterSeries()
            {
                ScatterWidth = 8,
                ScatterHeight = 8,
                ListenPropertyChange = false,
                ItemsSource = scatter,
                XBindingPath = "x",
                YBindingPath = "y"
            };

            SplineSeries consolidationspline95chart95al1 = new SplineSeries()
            {
                ListenPropertyChange = false,
                ItemsSource = spline,
                XBindingPath = "x",
                YBindingPath = "y"
            };
            ScatterSeries consolidationscatter95chart95al1 = new ScatterSeries()
            {
                ScatterWidth = 8,
                ScatterHeight = 8,
                ListenPropertyChange = false,
                ItemsSource = spline,
                XBindingPath = "x",
                YBindingPath = "y"
            };

            SplineSeries consolidationspline90chart95al = new SplineSeries()
            {
                ListenPropertyChange = false,
                Label = "From t90",
                ItemsSource = scatter90,
                XBindingPath = "x",
                YBindingPath = "y"
            };
            ScatterSeries consolidationscatter90chart95al = new ScatterSeries()
            {
                ScatterWidth = 8,
                ScatterHeight = 8,
                ListenPropertyChange = false,
                ItemsSource = scatter90,
                XBindingPath = "x",
                YBindingPath = "y"
            };

            SplineSeries consolidationspline50chart95al = new SplineSeries()
            {
                ListenPropertyChange = false,
                Label = "From t50",
                ItemsSource = scatter50,
                XBindingPath = "x",
                YBindingPath = "y"
            };
            ScatterSeries consolidationscatter50chart95al = new ScatterSeries()
            {
                ScatterWidth = 8,
                ScatterHeight = 8,
                ListenPropertyChange = false,
                ItemsSource = scatter50,
                XBindingPath = "x",
                YBindingPath = "y"
            };

           
            
            cons3chart.Header = Sample;
            cons4chart.Header = Sample;


            cons4chart.Series.Add(consolidationspline90chart95al);
            cons4chart.Series.Add(consolidationscatter90chart95al);
            cons4chart.Series.Add(consolidationspline50chart95al);
            cons4chart.Series.Add(consolidationscatter50chart95al);

            cons3chart.Series.Add(consolidationspline95chart95al);
            cons3chart.Series.Add(consolidationscatter95chart95al);
            cons3chart.Series.Add(consolidationspline95chart95al1);
            cons3chart.Series.Add(consolidationscatter95chart95al1);

            abc["conscc"] = DBNull.Value;
            DataView scatterview = scatter.DefaultView;
            scatterview.Sort = "x ASC";
            DataTable scattersorted = scatterview.ToTable();
            // Compression index is taken from the last two loading points: the second- and
            // third-highest pressures. For example, e 0.80 → 0.70 over p 100 → 200 gives 0.10 /
            // log10(2) ≈ 0.332. The null tests never fail on a DataRow, since missing values are
            // DBNull.
            if (scattersorted.Rows.Count > 2 && scattersorted.Rows[scattersorted.Rows.Count - 2]["y"] != null && scattersorted.Rows[scattersorted.Rows.Count - 3]["y"] != null)
            {
                double y1 = (double)scattersorted.Rows[scattersorted.Rows.Count - 3]["y"];
                double y2 = (double)scattersorted.Rows[scattersorted.Rows.Count - 2]["y"];
                double x1 = (double)scattersorted.Rows[scattersorted.Rows.Count - 3]["x"];
                double x2 = (double)scattersorted.Rows[scattersorted.Rows.Count - 2]["x"];
                abc["conscc"] = (y1 - y2) / Math.Log10(x2 / x1);
            }

            abc["conscs"] = DBNull.Value;
            DataView splineview = spline.DefaultView;
            splineview.Sort = "x ASC";
            DataTable splinesorted = splineview.ToTable();
            // Swelling index comes from the two highest pressures in the combined spline table.
            // That table includes the last loading point as the start of the unloading branch.
            if (splinesorted.Rows.Count > 1 && splinesorted.Rows[splinesorted.Rows.Count - 1]["y"] != null && splinesorted.Rows[splinesorted.Rows.Count - 2]["y"] != null)
            {
                double y1 = (double)splinesorted.Rows[splinesorted.Rows.Count - 2]["y"];
                double y2 = (double)splinesorted.Rows[splinesorted.Rows.Count - 1]["y"];
                double x1 = (double)splinesorted.Rows[splinesorted.Rows.Count - 2]["x"];
                double x2 = (double)splinesorted.Rows[splinesorted.Rows.Count - 1]["x"];
                abc["conscs"] = (y1 - y2) / Math.Log10(x2 / x1);
            }

        }


    }


}
