using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Syncfusion.UI.Xaml.Charts;
using MathNet.Numerics.LinearAlgebra.Double.Solvers;
using MathNet.Numerics.LinearAlgebra.Factorization;
using MathNet.Numerics.LinearAlgebra.Single;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.Optimization;
using LinearAlgebra = MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra;
using System.Windows.Media.Effects;
using Syncfusion.Windows.Tools.Controls;
using System.Windows.Controls.Primitives;
using UnitsNet;
using UnitsNet.Units;
using static JalvaTra.MainWindow;
using Stimulsoft.Report;

namespace JalvaTra
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// Recomputes heights, void ratios and consolidation coefficients for the sample picked in
        /// consssamplecombo1. It writes them back into Dset.consolidation11, estimates the
        /// preconsolidation pressure (siconspc) and the compression and swelling indices (siconscc,
        /// siconscs), and redraws cons3chart1 and cons4chart1.
        /// </summary>
        public void consolidation33chart()
        {
 
            // Both charts are emptied before any early return, so an unselected sample or
            // incomplete data leaves blank charts rather than the previous sample's curves.
            cons3chart1.Series.Clear();
            this.cons3chart1.Header = "";
            cons4chart1.Series.Clear();
            this.cons4chart1.Header = "";


            DataRowView myData = consssamplecombo1.SelectedItem as DataRowView;
            if (myData == null)
            {
                return;
            }
          
            string sSample = myData["sample"].ToString();

            bool flag = false;
            var dhvonehundredtwenty5kpa = 0d;

            var q = this.Dset.consloadp1.AsEnumerable()
            .Where(row => row.RowState != DataRowState.Deleted && row.Field<string>("sample") == sSample)
            .Select(row => new
            {
                 p = row.Field<double>("p") ,
                 load = row.Field<string>("loadorunload")
            });
            var loading = new DataTable();
            loading.Columns.Add("p", typeof(double));
            loading.Columns.Add("load", typeof(string));
            foreach (var pp in q)
            {
                  loading.Rows.Add(pp.p, pp.load);
            }

            var uq = this.Dset.consunload1.AsEnumerable()
            .Where(row => row.RowState != DataRowState.Deleted && row.Field<string>("sample") == sSample)
            .Select(row => new
            {
                p = row.Field<double>("p"),
                load = row.Field<string>("loadorunload")
            });
            var unloading = new DataTable();
            unloading.Columns.Add("p", typeof(double));
            unloading.Columns.Add("load", typeof(string));
            foreach (var pp in uq)
            {
                unloading.Rows.Add(pp.p, pp.load);
            }


            var q2 = this.Dset.constiming1.AsEnumerable()
                .Where(row => row.RowState != DataRowState.Deleted && row.Field<string>("sample") == sSample)
                .Select(row => new
                {
                    t = row.Field<double>("t"),
                    p = row.Field<double>("p"),
                    verticaldialread = row.Field<double>("verticaldialread"),
                    load = row.Field<string>("loadorunload")
                });
            var timing = new DataTable();
            timing.Columns.Add("t", typeof(double));
            timing.Columns.Add("p", typeof(double));
            timing.Columns.Add("verticaldialread", typeof(double));
            timing.Columns.Add("load", typeof(string));
            foreach (var p2 in q2)
            {
                timing.Rows.Add(p2.t, p2.p, p2.verticaldialread, p2.load);
            }


            var q3 = this.Dset.constimingunload1.AsEnumerable()
            .Where(row => row.RowState != DataRowState.Deleted && row.Field<string>("sample") == sSample)
            .Select(row => new
            {
                t = row.Field<double>("t"),
                p = row.Field<double>("p"),
                verticaldialread = row.Field<double>("verticaldialread"),
                load = row.Field<string>("loadorunload")
            });
            var timingunload = new DataTable();
            timingunload.Columns.Add("t", typeof(double));
            timingunload.Columns.Add("p", typeof(double));
            timingunload.Columns.Add("verticaldialread", typeof(double));
            timingunload.Columns.Add("load", typeof(string));
            foreach (var p3 in q3)
            {
                timingunload.Rows.Add(p3.t, p3.p, p3.verticaldialread, p3.load);
            }

            var dchart1 = new DataTable();
            dchart1.Columns.Add("x", typeof(double));
            dchart1.Columns.Add("y", typeof(double));
            dchart1.Columns.Add("sample", typeof(string));
            var dchartone = new DataTable();
            dchartone.Columns.Add("x", typeof(double));
            dchartone.Columns.Add("y", typeof(double));
            var dchartondcc = new DataTable();
            dchartondcc.Columns.Add("x", typeof(double));
            dchartondcc.Columns.Add("y", typeof(double));
            var dchartone2 = new DataTable();
            dchartone2.Columns.Add("x", typeof(double));
            dchartone2.Columns.Add("y", typeof(double));

            var rows = loading.Rows.Count + unloading.Rows.Count;
            for (int i = 0; i < this.Dset.consolidation11.Rows.Count; i++)
            {
                if(this.Dset.consolidation11.Rows[i].RowState != DataRowState.Deleted)
                { 
                    // The p = 0 row of the sample anchors the calculation. It is matched by its
                    // text form "0", and hv must already be filled there or the method stops. Its
                    // htf minus hv is kept as dhvonehundredtwenty5kpa and serves as the solids
                    // height in every void ratio below (e = hv / that height).
                    if (this.Dset.consolidation11.Rows[i]["sample"].ToString() == sSample && this.Dset.consolidation11.Rows[i]["p"].ToString() == "0")
                    {
                        if(this.Dset.consolidation11.Rows[i]["hv"] == DBNull.Value)
                        {
                            return;
                        }
                        dhvonehundredtwenty5kpa = Convert.ToDouble(this.Dset.consolidation11.Rows[i]["htf"].ToString()) - Convert.ToDouble(this.Dset.consolidation11.Rows[i]["hv"].ToString());
                        // The derived columns are blanked on the 2 × (loading + unloading) rows
                        // that follow the p = 0 row, so stale values from an earlier pass do not
                        // survive. This happens only when that many rows exist. Otherwise flag
                        // stays false and nothing is computed or drawn.
                        if (this.Dset.consolidation11.Rows.Count - 1 >= i + 2 * rows)
                        {
                            for (int j = 1; j <= 2 * rows; j++)
                            {
                                this.Dset.consolidation11.Rows[i + j][4] = DBNull.Value;
                                this.Dset.consolidation11.Rows[i + j][5] = DBNull.Value;
                                this.Dset.consolidation11.Rows[i + j][6] = DBNull.Value;
                                this.Dset.consolidation11.Rows[i + j][7] = DBNull.Value;
                                this.Dset.consolidation11.Rows[i + j][8] = DBNull.Value;
                                this.Dset.consolidation11.Rows[i + j][11] = DBNull.Value;
                                this.Dset.consolidation11.Rows[i + j][12] = DBNull.Value;
                            }
                            flag = true;
                            break;
                        }
                    }
                }
            }
            if (flag == false)
            {
                return;
            }

            for (int i = 0; i < this.Dset.consolidation11.Rows.Count; i++)
            {

                for (int j = 0; j < loading.Rows.Count; j++)
                {
                    if (this.Dset.consolidation11.Rows[i].RowState != DataRowState.Deleted)
                    {
                        // Rows are taken to alternate between pressure rows and interval rows. Row
                        // i holds the current pressure, i-1 the interval leading to it, and i-2
                        // the previous pressure. Pressures match within 0.01. A loading step is
                        // used only when fdialread has risen since i-2.
                        if (this.Dset.consolidation11.Rows[i]["sample"].ToString() == sSample && this.Dset.consolidation11.Rows[i]["p"] != DBNull.Value && Math.Abs((double)this.Dset.consolidation11.Rows[i]["p"] - (double)loading.Rows[j]["p"]) < 0.01 && this.Dset.consolidation11.Rows[i]["loading"].ToString() == "loading")
                            if (this.Dset.consolidation11.Rows[i - 1].RowState != DataRowState.Deleted && this.Dset.consolidation11.Rows[i - 2].RowState != DataRowState.Deleted && this.Dset.consolidation11.Rows[i]["fdialread"] != DBNull.Value & this.Dset.consolidation11.Rows[i-2]["fdialread"] != DBNull.Value & this.Dset.consolidation11.Rows[i - 2]["htf"] != DBNull.Value && Convert.ToDouble(this.Dset.consolidation11.Rows[i]["fdialread"]) > Convert.ToDouble(this.Dset.consolidation11.Rows[i - 2]["fdialread"]))
                            {
                                // deltah goes on the interval row, and the new height is the
                                // previous height less the dial change. For example, a previous
                                // htf of 20 and a rise of 0.5 give htf 19.5. With a solids height
                                // of 10, that gives hv 9.5 and e 0.95.
                                this.Dset.consolidation11.Rows[i - 1]["deltah"] = Convert.ToDouble(this.Dset.consolidation11.Rows[i]["fdialread"]) - Convert.ToDouble(this.Dset.consolidation11.Rows[i - 2]["fdialread"]);
                                var ff = Convert.ToDouble(this.Dset.consolidation11.Rows[i]["fdialread"]) - Convert.ToDouble(this.Dset.consolidation11.Rows[i - 2]["fdialread"]);
                                this.Dset.consolidation11.Rows[i]["htf"] = Convert.ToDouble(this.Dset.consolidation11.Rows[i - 2]["htf"]) - ff;
                                double gg = Convert.ToDouble(this.Dset.consolidation11.Rows[i - 2]["htf"]) - ff;
                                this.Dset.consolidation11.Rows[i]["hv"] = gg - dhvonehundredtwenty5kpa;
                                this.Dset.consolidation11.Rows[i]["e"] = (gg - dhvonehundredtwenty5kpa) / dhvonehundredtwenty5kpa;
                                // htav is the mean of the heights before and after the step, and
                                // it is stored on the interval row.
                                this.Dset.consolidation11.Rows[i - 1]["htav"] = Convert.ToDouble(this.Dset.consolidation11.Rows[i - 2]["htf"]) / 2 + Convert.ToDouble(this.Dset.consolidation11.Rows[i]["htf"]) / 2;


                                dchart1.Rows.Add(loading.Rows[j]["p"], (gg - dhvonehundredtwenty5kpa) / dhvonehundredtwenty5kpa, sSample);
                                // The last loading point is also put into dchartone, so the
                                // unloading curve starts at the peak pressure.
                                if (j == loading.Rows.Count - 1)
                                {dchartone.Rows.Add(loading.Rows[j]["p"], (gg - dhvonehundredtwenty5kpa) / dhvonehundredtwenty5kpa); }

                                // The step is skipped when t90 is empty or "0", which avoids a
                                // division by zero.
                                if ((this.Dset.consolidation11.Rows[i - 1]["t90"] != DBNull.Value) & this.Dset.consolidation11.Rows[i - 1]["t90"].ToString() != "0")
                                {
                                    // Coefficient from t90: htav² × 848 / (4 × t90). The factor 4
                                    // squares the half height as the drainage path, and 848 is
                                    // 1000 × 0.848. For example, htav 20 and t90 10 give 400 × 848
                                    // / 40 = 8480.
                                    this.Dset.consolidation11.Rows[i - 1]["t901"] = Math.Pow(Convert.ToDouble(this.Dset.consolidation11.Rows[i - 1]["htav"].ToString()), 2) * 848 / (4 * Convert.ToDouble(this.Dset.consolidation11.Rows[i - 1]["t90"].ToString()));
                                    var final = Math.Pow(Convert.ToDouble(this.Dset.consolidation11.Rows[i - 1]["htav"].ToString()), 2) * 848 / (4 * Convert.ToDouble(this.Dset.consolidation11.Rows[i - 1]["t90"].ToString()));
                                    dchartone2.Rows.Add(loading.Rows[j]["p"], final);
                                }


                                if ((this.Dset.consolidation11.Rows[i - 1]["t50"] != DBNull.Value) & this.Dset.consolidation11.Rows[i - 1]["t50"].ToString() != "0")
                                {
                                    // The same form from t50 uses 197 (1000 × 0.197) in place of
                                    // 848.
                                    this.Dset.consolidation11.Rows[i - 1]["t501"] = Math.Pow(Convert.ToDouble(this.Dset.consolidation11.Rows[i - 1]["htav"].ToString()), 2) * 197 / (4 * Convert.ToDouble(this.Dset.consolidation11.Rows[i - 1]["t50"].ToString()));
                                    var final2 = Math.Pow(Convert.ToDouble(this.Dset.consolidation11.Rows[i - 1]["htav"].ToString()), 2) * 197 / (4 * Convert.ToDouble(this.Dset.consolidation11.Rows[i - 1]["t50"].ToString()));

                                    dchartondcc.Rows.Add(loading.Rows[j]["p"], final2);

                                }
                            }
                    }
                }
                for (int j = 0; j < unloading.Rows.Count; j++)
                {
                    if (this.Dset.consolidation11.Rows[i].RowState != DataRowState.Deleted)
                    {
                        // An unloading step is used only when fdialread has fallen since i-2. Its
                        // void ratios go to dchartone only, not to the loading curve.
                        if (this.Dset.consolidation11.Rows[i]["sample"].ToString() == sSample && this.Dset.consolidation11.Rows[i]["p"] != DBNull.Value && Math.Abs((double)this.Dset.consolidation11.Rows[i]["p"] - (double)unloading.Rows[j]["p"]) < 0.01 & this.Dset.consolidation11.Rows[i]["loading"].ToString() == "unloading")
                            if (this.Dset.consolidation11.Rows[i - 1].RowState != DataRowState.Deleted && this.Dset.consolidation11.Rows[i - 2].RowState != DataRowState.Deleted && this.Dset.consolidation11.Rows[i]["fdialread"] != DBNull.Value & this.Dset.consolidation11.Rows[i - 2]["fdialread"] != DBNull.Value & this.Dset.consolidation11.Rows[i - 2]["htf"] != DBNull.Value && Convert.ToDouble(this.Dset.consolidation11.Rows[i]["fdialread"]) < Convert.ToDouble(this.Dset.consolidation11.Rows[i - 2]["fdialread"]))
                            {

                                this.Dset.consolidation11.Rows[i - 1]["deltah"] = Convert.ToDouble(this.Dset.consolidation11.Rows[i]["fdialread"]) - Convert.ToDouble(this.Dset.consolidation11.Rows[i - 2]["fdialread"]);
                                var ff = Convert.ToDouble(this.Dset.consolidation11.Rows[i]["fdialread"]) - Convert.ToDouble(this.Dset.consolidation11.Rows[i - 2]["fdialread"]);
                                this.Dset.consolidation11.Rows[i]["htf"] = Convert.ToDouble(this.Dset.consolidation11.Rows[i - 2]["htf"]) - ff;
                                double gg = Convert.ToDouble(this.Dset.consolidation11.Rows[i - 2]["htf"]) - ff;
                                this.Dset.consolidation11.Rows[i]["hv"] = gg - dhvonehundredtwenty5kpa;
                                this.Dset.consolidation11.Rows[i]["e"] = (gg - dhvonehundredtwenty5kpa) / dhvonehundredtwenty5kpa;
                                this.Dset.consolidation11.Rows[i - 1]["htav"] = Convert.ToDouble(this.Dset.consolidation11.Rows[i - 2]["htf"]) / 2 + Convert.ToDouble(this.Dset.consolidation11.Rows[i]["htf"]) / 2;

                                dchartone.Rows.Add(unloading.Rows[j]["p"], (gg - dhvonehundredtwenty5kpa) / dhvonehundredtwenty5kpa);
                            }
                    }
                }
            }

            double sellos = 0, sideltalos = 0, schleft = 0, scwleft = 0, scwright = 0, sckleft = 0, scai = 0, scai2 = 0, pc = 0, cc = 0, kc = 0;


            // Each returned row is read as a cubic piece a(x−x1)³ + b(x−x1)² + c(x−x1) + d, valid
            // from x1 to x2.
            var dregression = NSpline.data(dchart1, "x", "y", sSample);

            DataTable finaldfreg = new DataTable();
            finaldfreg.Columns.Add("x", typeof(double));
            finaldfreg.Columns.Add("y", typeof(double));


            // The old siconspc is cleared on every run, as siconscc and siconscs are below.
            myData["siconspc"] = DBNull.Value;
            for (int j = 0; j < dregression.Rows.Count; j++)
            {
                DataRow row = dregression.Rows[j];
                double A = Convert.ToDouble(row["a"].ToString());
                double B = Convert.ToDouble(row["b"].ToString());
                double C = Convert.ToDouble(row["c"].ToString());
                double D = Convert.ToDouble(row["d"].ToString());

                double x1 = Convert.ToDouble(row["x1"].ToString());
                double x2 = Convert.ToDouble(row["x2"].ToString());

                // Drawn points are spaced 5 pressure units apart. x2 itself appears only when x2 −
                // x1 is a multiple of 5.
                for (double x = x1; x <= x2; x += 5)
                {
                    finaldfreg.Rows.Add(x, (A * Math.Pow(x - x1, 3) + B * Math.Pow(x - x1, 2) + C * Math.Pow(x - x1, 1) + D));
                }

                // The scan steps 1 unit at a time and skips the last 0.02 before x2, so the 0.01
                // look-ahead stays inside the piece.
                for (double x = x1; x <= x2; x += 1)
                {
                    if (!(x >= x2 - 0.02))

                    {
                        var s12 = Math.Abs((A * Math.Pow(x + 0.01 - x1, 3) + B * Math.Pow(x + 0.01 - x1, 2) + C * Math.Pow(x + 0.01 - x1, 1) + D - (A * Math.Pow(x - x1, 3) + B * Math.Pow(x - x1, 2) + C * Math.Pow(x - x1, 1) + D)) / (Math.Log(x + 0.01 - x1) - Math.Log((x) - x1)));
                        // c is the curvature |y''| / (1 + y'²)^1.5. The point with the largest
                        // value over all pieces becomes pc, with scwright as its height and a
                        // second point 0.01 to the right (cc, sckleft).
                        var c = Math.Abs((6 * A * Math.Pow(x - x1, 1) + 2 * B) / Math.Pow(1 + Math.Pow(3 * A * Math.Pow(x - x1, 2) + 2 * B * Math.Pow(x - x1, 1) + C, 2), 3d / 2d));
                        // The point with the largest s12 over all pieces marks the steep part of
                        // the curve (sellos, scai), and a second point 0.01 to the right (scai2,
                        // scwleft) fixes its slope.
                        if (s12 > sideltalos)
                        {
                            sideltalos = s12;
                            sellos = x;
                            scai = (A * Math.Pow(x - x1, 3) + B * Math.Pow(x - x1, 2) + C * Math.Pow(x - x1, 1) + D);
                            scai2 = x + 0.01;
                            scwleft = A * Math.Pow((x + 0.01) - x1, 3) + B * Math.Pow((x + 0.01) - x1, 2) + C * Math.Pow((x + 0.01) - x1, 1) + D;
                        }
                        if (c > kc)
                        {
                            kc = c;
                            schleft = s12;
                            pc = x;
                            scwright = A * Math.Pow(x - x1, 3) + B * Math.Pow(x - x1, 2) + C * Math.Pow(x - x1, 1) + D;
                            cc = x + 0.01;
                            sckleft = A * Math.Pow((x + 0.01) - x1, 3) + B * Math.Pow((x + 0.01) - x1, 2) + C * Math.Pow((x + 0.01) - x1, 1) + D;
                        }

                    }
                }


            }

            // The construction is drawn and siconspc is set only when both searches found a
            // nonzero point.
            if (sellos != 0 & scai != 0 & schleft != 0 & pc != 0 & scwright != 0 & sideltalos != 0)
            {

                DataTable stepone = new DataTable();
                stepone.Columns.Add("x", typeof(double));
                stepone.Columns.Add("y", typeof(double));
                // Horizontal line from the point of greatest curvature, drawn 110 pressure units
                // long.
                stepone.Rows.Add(pc, scwright);
                stepone.Rows.Add(pc + 110, scwright);


                // Slope of the curve at pc per unit of ln p, taken over the 0.01 step. stepone2
                // draws that tangent out to pc + 110.
                var steponeafterpc = (sckleft - scwright) / Math.Log(cc / pc);
                DataTable stepone2 = new DataTable();
                stepone2.Columns.Add("x", typeof(double));
                stepone2.Columns.Add("y", typeof(double));
                stepone2.Rows.Add(pc, scwright);
                stepone2.Rows.Add(pc + 110, steponeafterpc * Math.Log(pc + 110) + scwright - steponeafterpc * Math.Log(pc));
                var kway22 = pc + 110;
                // e averages the heights of the tangent and the horizontal line at pc + 110. The
                // line through pc and that midpoint is the bisector drawn as steptwo.
                var e = (steponeafterpc * Math.Log(pc + 110) + scwright - steponeafterpc * Math.Log(pc) + scwright) / 2;
                var steptwoafterpc = (e - scwright) / Math.Log(kway22 / pc);
                DataTable steptwo = new DataTable();
                steptwo.Columns.Add("x", typeof(double));
                steptwo.Columns.Add("y", typeof(double));
                steptwo.Rows.Add(pc, scwright);
                steptwo.Rows.Add(pc + 110, steptwoafterpc * Math.Log(pc + 110) + e - steptwoafterpc * Math.Log(kway22));

                // Slope of the steep part per unit of ln p. kway extends that line back from
                // sellos to pc.
                var ess = (scwleft - scai) / Math.Log(scai2 / sellos);
                DataTable kway = new DataTable();
                kway.Columns.Add("x", typeof(double));
                kway.Columns.Add("y", typeof(double));
                kway.Rows.Add(sellos, scai);
                kway.Rows.Add(pc, ess * Math.Log(pc) + scai - ess * Math.Log(sellos));


                // Both lines have the form y = slope · ln p + intercept. Setting them equal gives
                // ln p = (bisector intercept − steep-line intercept) / (ess − steptwoafterpc), and
                // its exponential is stored as the preconsolidation pressure.
                var intersectionx = Math.Exp((e - steptwoafterpc * Math.Log(kway22) - (scai - ess * Math.Log(sellos))) / (ess - steptwoafterpc)); //x

                myData["siconspc"] = intersectionx;


                var chart1a = new LineSeries()
                {
                    Interior = System.Windows.Media.Brushes.Black,
                    ItemsSource = stepone,
                    XBindingPath = "x",
                    YBindingPath = "y"
                };
                var chart1b = new LineSeries()
                {
                    Interior = System.Windows.Media.Brushes.Black,
                    ItemsSource = stepone2,
                    XBindingPath = "x",
                    YBindingPath = "y"
                };
                var chart1c = new LineSeries()
                {
                    Interior = System.Windows.Media.Brushes.Black,
                    ItemsSource = steptwo,
                    XBindingPath = "x",
                    YBindingPath = "y"
                };
                var chart1d = new LineSeries()
                {
                    Interior = System.Windows.Media.Brushes.Black,
                    ItemsSource = kway,
                    XBindingPath = "x",
                    YBindingPath = "y"
                };
                cons3chart1.Series.Add(chart1a);
                cons3chart1.Series.Add(chart1b);
                cons3chart1.Series.Add(chart1c);
                cons3chart1.Series.Add(chart1d);
            }

            // The drawn series come from local tables, and property-change listening is turned
            // off.
            var chart11s = new LineSeries()
            {
                ListenPropertyChange = false,
                ItemsSource = finaldfreg,
                XBindingPath = "x",
                YBindingPath = "y",
            };

            var chart1p = new ScatterSeries()
            {
                ScatterWidth = 8,
                ScatterHeight = 8,
                ListenPropertyChange = false,
                ItemsSource = dchart1,
                XBindingPath = "x",
                YBindingPath = "y",
            };

            var chart2 = new SplineSeries()
            {
                ListenPropertyChange = false,
                ItemsSource = dchartone,
                XBindingPath = "x",
                YBindingPath = "y",
            };
            var chart2p = new ScatterSeries()
            {
                ScatterWidth = 8,
                ScatterHeight = 8,
                ListenPropertyChange = false,
                ItemsSource = dchartone,
                XBindingPath = "x",
                YBindingPath = "y",
            };
            var chart3 = new SplineSeries()
            {
                ListenPropertyChange = false,
                Label = "From t90",
                ItemsSource = dchartone2,
                XBindingPath = "x",
                YBindingPath = "y",

            };
            var chart3p = new ScatterSeries()
            {
                ScatterWidth = 8,
                ScatterHeight = 8,
                ListenPropertyChange = false,
                ItemsSource = dchartone2,
                XBindingPath = "x",
                YBindingPath = "y",
            };
            var chart4 = new SplineSeries()
            {
                ListenPropertyChange = false,
                Label = "From t50",
                ItemsSource = dchartondcc,
                XBindingPath = "x",
                YBindingPath = "y",

            };
            var chart4p = new ScatterSeries()
            {
                ScatterWidth = 8,
                ScatterHeight = 8,
                ListenPropertyChange = false,
                ItemsSource = dchartondcc,
                XBindingPath = "x",
                YBindingPath = "y",
            };
            // Headers are set only after the data checks pass, so a stopped run leaves both
            // headers empty.
            this.cons3chart1.Header = sSample;
            this.cons4chart1.Header = sSample;

            cons4chart1.Series.Add(chart3);
            cons4chart1.Series.Add(chart3p);
            cons4chart1.Series.Add(chart4);
            cons4chart1.Series.Add(chart4p);

            cons3chart1.Series.Add(chart11s);
            cons3chart1.Series.Add(chart1p);
            cons3chart1.Series.Add(chart2);
            cons3chart1.Series.Add(chart2p);
            // The compression index is the drop in e per log10 cycle between the third-last and
            // second-last loading points sorted by pressure. For example, e 0.9 at 100 and 0.8 at
            // 200 give 0.1 / 0.301 ≈ 0.33. The value is cleared first, so fewer than three points
            // leave it empty.
            myData["siconscc"] = DBNull.Value;
            var xview2 = dchart1.DefaultView;
            xview2.Sort = "x ASC";
            var xtable2 = xview2.ToTable();
            if (xtable2.Rows.Count > 2 && xtable2.Rows[xtable2.Rows.Count - 2]["y"] != null && xtable2.Rows[xtable2.Rows.Count - 3]["y"] != null)
            {

                var y1 = (double)xtable2.Rows[xtable2.Rows.Count - 3]["y"];
                var y2 = (double)xtable2.Rows[xtable2.Rows.Count - 2]["y"];
                var x1 = (double)xtable2.Rows[xtable2.Rows.Count - 3]["x"];
                var x2 = (double)xtable2.Rows[xtable2.Rows.Count - 2]["x"];
                myData["siconscc"] = (y1 - y2) / Math.Log10(x2 / x1);

            }




            // The swelling index uses the last two points of dchartone sorted by pressure. That
            // table mixes the peak loading point with the unloading points. It is cleared first,
            // so fewer than two points leave it empty.
            myData["siconscs"] = DBNull.Value;
            var xview3 = dchartone.DefaultView;
            xview3.Sort = "x ASC";
            var xtable3 = xview3.ToTable();
            if (xtable3.Rows.Count > 1 && xtable3.Rows[xtable3.Rows.Count - 1]["y"] != null && xtable3.Rows[xtable3.Rows.Count - 2]["y"] != null)
            {
                var y1 = (double)xtable3.Rows[xtable3.Rows.Count - 2]["y"];
                var y2 = (double)xtable3.Rows[xtable3.Rows.Count - 1]["y"];
                var x1 = (double)xtable3.Rows[xtable3.Rows.Count - 2]["x"];
                var x2 = (double)xtable3.Rows[xtable3.Rows.Count - 1]["x"];
                myData["siconscs"] = (y1 - y2) / Math.Log10(x2 / x1);
            }

        }
    }
}
