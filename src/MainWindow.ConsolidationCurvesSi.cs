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
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        public void consolidation33chart()
        {
 
            // Both charts are emptied before any check, so an early return below leaves them blank
            // with no header rather than still showing an earlier sample.
            cons3chart1.Series.Clear();
            this.cons3chart1.Header = "";
            cons4chart1.Series.Clear();
            this.cons4chart1.Header = "";


            // SelectedItem is null, or is not a DataRowView, when no sample row is chosen; the
            // method then stops with the charts already cleared and the dataset untouched.
            DataRowView sampleRow = consssamplecombo1.SelectedItem as DataRowView;
            if (sampleRow == null)
            {
                return;
            }
          
            // sSample is the key that every query and row match below compares against, always as
            // text.
            string sSample = sampleRow["sample"].ToString();

            bool found = false;
            var hs = 0d;

            // Loading pressures of the sample, skipping rows marked deleted. Field<double> throws
            // if a matching row has no p, so every such row needs a value.
            var q = this.Dset.consloadp1.AsEnumerable()
            .Where(row => row.RowState != DataRowState.Deleted && row.Field<string>("sample") == sSample)
            .Select(row => new
            {
                 p = row.Field<double>("p") ,
                 load = row.Field<string>("loadorunload")
            });
            // The query results are copied into a plain DataTable so the loops below can index
            // pressures by position and use their count; row order follows consloadp1.
            var loading = new DataTable();
            loading.Columns.Add("p", typeof(double));
            loading.Columns.Add("load", typeof(string));
            foreach (var pp in q)
            {
                  loading.Rows.Add(pp.p, pp.load);
            }

            // Same as above for the unloading pressures from consunload1, read into the same two
            // columns.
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


            // Per-sample timing rows (time, pressure, vertical dial reading, load label) are
            // copied into timing, and constimingunload1 is copied the same way into timingunload.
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

            // scatter collects loading points (p, e, sample) and feeds both the fitted curve and
            // siconscc; spline collects the peak loading point and the unloading points; scatter50
            // and scatter90 collect the values from t50 and t90 against p.
            var scatter = new DataTable();
            scatter.Columns.Add("x", typeof(double));
            scatter.Columns.Add("y", typeof(double));
            scatter.Columns.Add("sample", typeof(string));
            var spline = new DataTable();
            spline.Columns.Add("x", typeof(double));
            spline.Columns.Add("y", typeof(double));
            var scatter50 = new DataTable();
            scatter50.Columns.Add("x", typeof(double));
            scatter50.Columns.Add("y", typeof(double));
            var scatter90 = new DataTable();
            scatter90.Columns.Add("x", typeof(double));
            scatter90.Columns.Add("y", typeof(double));

            // rows counts the pressure steps. The code treats each step as two rows of
            // consolidation11, a reading row and the row before it that holds interval values,
            // hence the 2 * rows used below.
            var rows = loading.Rows.Count + unloading.Rows.Count;
            // Only the first non-deleted p = 0 row of the sample is used; the break below ends the
            // search once it has been handled.
            for (int i = 0; i < this.Dset.consolidation11.Rows.Count; i++)
            {
                if(this.Dset.consolidation11.Rows[i].RowState != DataRowState.Deleted)
                { 
                    // The p = 0 row of the sample anchors the calculation. It is matched by its
                    // text form "0", and hv must already be filled there or the method stops. Its
                    // htf minus hv is kept as hs and serves as the solids
                    // height in every void ratio below (e = hv / that height).
                    if (this.Dset.consolidation11.Rows[i]["sample"].ToString() == sSample && this.Dset.consolidation11.Rows[i]["p"].ToString() == "0")
                    {
                        if(this.Dset.consolidation11.Rows[i]["hv"] == DBNull.Value)
                        {
                            return;
                        }
                        hs = Convert.ToDouble(this.Dset.consolidation11.Rows[i]["htf"].ToString()) - Convert.ToDouble(this.Dset.consolidation11.Rows[i]["hv"].ToString());
                        // The derived columns are blanked on the 2 × (loading + unloading) rows
                        // that follow the p = 0 row, so stale values from an earlier pass do not
                        // survive. This happens only when that many rows exist. Otherwise found
                        // stays false and nothing is computed or drawn.
                        if (this.Dset.consolidation11.Rows.Count - 1 >= i + 2 * rows)
                        {
                            for (int j = 1; j <= 2 * rows; j++)
                            {
                                // Columns are addressed by position here, so these seven indexes
                                // follow consolidation11's column order; adding or moving a column
                                // changes what gets blanked.
                                this.Dset.consolidation11.Rows[i + j][4] = DBNull.Value;
                                this.Dset.consolidation11.Rows[i + j][5] = DBNull.Value;
                                this.Dset.consolidation11.Rows[i + j][6] = DBNull.Value;
                                this.Dset.consolidation11.Rows[i + j][7] = DBNull.Value;
                                this.Dset.consolidation11.Rows[i + j][8] = DBNull.Value;
                                this.Dset.consolidation11.Rows[i + j][11] = DBNull.Value;
                                this.Dset.consolidation11.Rows[i + j][12] = DBNull.Value;
                            }
                            // found is set only together with the blanking, so the computations
                            // below always start from cleared columns.
                            found = true;
                            break;
                        }
                    }
                }
            }
            // This return happens before siconspc, siconscc and siconscs are cleared, so values
            // from an earlier run stay on sampleRow.
            if (found == false)
            {
                return;
            }

            // Every row is compared against every loading and unloading pressure. A matching row i
            // takes its previous height from row i-2 and writes interval values to row i-1, so
            // step rows are expected to sit two apart from the p = 0 row onward. A pressure listed
            // twice within 0.01 in loading processes the same row twice and adds its point twice.
            for (int i = 0; i < this.Dset.consolidation11.Rows.Count; i++)
            {

                for (int j = 0; j < loading.Rows.Count; j++)
                {
                    if (this.Dset.consolidation11.Rows[i].RowState != DataRowState.Deleted)
                    {
                        // A row matches when its sample, its p (within 0.01 of the loading
                        // pressure) and its loading text all agree; p must be stored as a double
                        // for the cast to succeed.
                        if (this.Dset.consolidation11.Rows[i]["sample"].ToString() == sSample && this.Dset.consolidation11.Rows[i]["p"] != DBNull.Value && Math.Abs((double)this.Dset.consolidation11.Rows[i]["p"] - (double)loading.Rows[j]["p"]) < 0.01 && this.Dset.consolidation11.Rows[i]["loading"].ToString() == "loading")
                            if (this.Dset.consolidation11.Rows[i - 1].RowState != DataRowState.Deleted && this.Dset.consolidation11.Rows[i - 2].RowState != DataRowState.Deleted && this.Dset.consolidation11.Rows[i]["fdialread"] != DBNull.Value & this.Dset.consolidation11.Rows[i-2]["fdialread"] != DBNull.Value & this.Dset.consolidation11.Rows[i - 2]["htf"] != DBNull.Value && Convert.ToDouble(this.Dset.consolidation11.Rows[i]["fdialread"]) > Convert.ToDouble(this.Dset.consolidation11.Rows[i - 2]["fdialread"]))
                            {
                                this.Dset.consolidation11.Rows[i - 1]["deltah"] = Convert.ToDouble(this.Dset.consolidation11.Rows[i]["fdialread"]) - Convert.ToDouble(this.Dset.consolidation11.Rows[i - 2]["fdialread"]);
                                var deltah = Convert.ToDouble(this.Dset.consolidation11.Rows[i]["fdialread"]) - Convert.ToDouble(this.Dset.consolidation11.Rows[i - 2]["fdialread"]);
                                // htf chains from row i-2, so rows must be handled in order of
                                // increasing index, as the outer loop does. Example: htf 19.80 at
                                // i-2 and fdialread 0.30 then 0.55 give deltah 0.25 and htf 19.55;
                                // with hs 12.0, hv is 7.55 and e is 7.55 / 12.0 ≈ 0.629.
                                this.Dset.consolidation11.Rows[i]["htf"] = Convert.ToDouble(this.Dset.consolidation11.Rows[i - 2]["htf"]) - deltah;
                                double htf = Convert.ToDouble(this.Dset.consolidation11.Rows[i - 2]["htf"]) - deltah;
                                this.Dset.consolidation11.Rows[i]["hv"] = htf - hs;
                                this.Dset.consolidation11.Rows[i]["e"] = (htf - hs) / hs;
                                // htav is the mean of the heights before and after the step, for
                                // example (19.80 + 19.55) / 2 = 19.675, stored on the interval
                                // row.
                                this.Dset.consolidation11.Rows[i - 1]["htav"] = Convert.ToDouble(this.Dset.consolidation11.Rows[i - 2]["htf"]) / 2 + Convert.ToDouble(this.Dset.consolidation11.Rows[i]["htf"]) / 2;


                                // The x value comes from the loading table, not from row i, so it
                                // may differ from the row's own p by up to 0.01.
                                scatter.Rows.Add(loading.Rows[j]["p"], (htf - hs) / hs, sSample);
                                // The last loading point is also put into spline, so the
                                // unloading curve starts at the peak pressure.
                                if (j == loading.Rows.Count - 1)
                                {spline.Rows.Add(loading.Rows[j]["p"], (htf - hs) / hs); }

                                // Only a filled, nonzero t90 on the interval row gives a value,
                                // which keeps the division below away from zero; its text must
                                // read exactly "0" to count as zero.
                                if ((this.Dset.consolidation11.Rows[i - 1]["t90"] != DBNull.Value) & this.Dset.consolidation11.Rows[i - 1]["t90"].ToString() != "0")
                                {
                                    // t901 = htav² × 848 / (4 × t90). Example: htav 20 and t90 4
                                    // give 400 × 848 / 16 = 21200. The same value is recomputed
                                    // into cv90 for the chart.
                                    this.Dset.consolidation11.Rows[i - 1]["t901"] = Math.Pow(Convert.ToDouble(this.Dset.consolidation11.Rows[i - 1]["htav"].ToString()), 2) * 848 / (4 * Convert.ToDouble(this.Dset.consolidation11.Rows[i - 1]["t90"].ToString()));
                                    var cv90 = Math.Pow(Convert.ToDouble(this.Dset.consolidation11.Rows[i - 1]["htav"].ToString()), 2) * 848 / (4 * Convert.ToDouble(this.Dset.consolidation11.Rows[i - 1]["t90"].ToString()));
                                    scatter90.Rows.Add(loading.Rows[j]["p"], cv90);
                                }


                                // Same pattern with t50 and the factor 197: htav 20 and t50 1 give
                                // 400 × 197 / 4 = 19700, stored in t501 and plotted from
                                // scatter50.
                                if ((this.Dset.consolidation11.Rows[i - 1]["t50"] != DBNull.Value) & this.Dset.consolidation11.Rows[i - 1]["t50"].ToString() != "0")
                                {
                                    this.Dset.consolidation11.Rows[i - 1]["t501"] = Math.Pow(Convert.ToDouble(this.Dset.consolidation11.Rows[i - 1]["htav"].ToString()), 2) * 197 / (4 * Convert.ToDouble(this.Dset.consolidation11.Rows[i - 1]["t50"].ToString()));
                                    var cv50 = Math.Pow(Convert.ToDouble(this.Dset.consolidation11.Rows[i - 1]["htav"].ToString()), 2) * 197 / (4 * Convert.ToDouble(this.Dset.consolidation11.Rows[i - 1]["t50"].ToString()));

                                    scatter50.Rows.Add(loading.Rows[j]["p"], cv50);

                                }
                            }
                    }
                }
                // Unloading steps reuse the same row layout and height chain, continuing from the
                // heights that earlier rows already hold.
                for (int j = 0; j < unloading.Rows.Count; j++)
                {
                    if (this.Dset.consolidation11.Rows[i].RowState != DataRowState.Deleted)
                    {
                        // An unloading step is used only when fdialread has fallen since i-2. Its
                        // void ratios go to spline only, not to the loading curve.
                        if (this.Dset.consolidation11.Rows[i]["sample"].ToString() == sSample && this.Dset.consolidation11.Rows[i]["p"] != DBNull.Value && Math.Abs((double)this.Dset.consolidation11.Rows[i]["p"] - (double)unloading.Rows[j]["p"]) < 0.01 & this.Dset.consolidation11.Rows[i]["loading"].ToString() == "unloading")
                            if (this.Dset.consolidation11.Rows[i - 1].RowState != DataRowState.Deleted && this.Dset.consolidation11.Rows[i - 2].RowState != DataRowState.Deleted && this.Dset.consolidation11.Rows[i]["fdialread"] != DBNull.Value & this.Dset.consolidation11.Rows[i - 2]["fdialread"] != DBNull.Value & this.Dset.consolidation11.Rows[i - 2]["htf"] != DBNull.Value && Convert.ToDouble(this.Dset.consolidation11.Rows[i]["fdialread"]) < Convert.ToDouble(this.Dset.consolidation11.Rows[i - 2]["fdialread"]))
                            {

                                this.Dset.consolidation11.Rows[i - 1]["deltah"] = Convert.ToDouble(this.Dset.consolidation11.Rows[i]["fdialread"]) - Convert.ToDouble(this.Dset.consolidation11.Rows[i - 2]["fdialread"]);
                                // deltah is negative here, so htf grows: fdialread 2.10 at i-2 and
                                // 2.00 at i give deltah −0.10 and a height 0.10 larger than at
                                // i-2.
                                var deltah = Convert.ToDouble(this.Dset.consolidation11.Rows[i]["fdialread"]) - Convert.ToDouble(this.Dset.consolidation11.Rows[i - 2]["fdialread"]);
                                this.Dset.consolidation11.Rows[i]["htf"] = Convert.ToDouble(this.Dset.consolidation11.Rows[i - 2]["htf"]) - deltah;
                                double htf = Convert.ToDouble(this.Dset.consolidation11.Rows[i - 2]["htf"]) - deltah;
                                this.Dset.consolidation11.Rows[i]["hv"] = htf - hs;
                                this.Dset.consolidation11.Rows[i]["e"] = (htf - hs) / hs;
                                this.Dset.consolidation11.Rows[i - 1]["htav"] = Convert.ToDouble(this.Dset.consolidation11.Rows[i - 2]["htf"]) / 2 + Convert.ToDouble(this.Dset.consolidation11.Rows[i]["htf"]) / 2;

                                // No t90 or t50 values are taken for unloading steps, so scatter90
                                // and scatter50 hold loading steps only.
                                spline.Rows.Add(unloading.Rows[j]["p"], (htf - hs) / hs);
                            }
                    }
                }
            }

            // Zero is the start value for every tracked quantity, and the check before the
            // construction treats a zero left in any of them as no point found.
            double steepx = 0, maxslope = 0, curvslope = 0, steepy2 = 0, curvy = 0, curvy2 = 0, steepy = 0, steepx2 = 0, curvx = 0, curvx2 = 0, maxcurvature = 0;


            // The loop below reads each row of segments as one cubic piece, with coefficients a to
            // d over the interval x1 to x2, evaluated at the offset x − x1.
            var segments = NSpline.data(scatter, "x", "y", sSample);

            DataTable loadingcurve = new DataTable();
            loadingcurve.Columns.Add("x", typeof(double));
            loadingcurve.Columns.Add("y", typeof(double));


            // The old siconspc is cleared on every run, as siconscc and siconscs are below.
            sampleRow["siconspc"] = DBNull.Value;
            // Each piece adds drawing points and joins a single search over the whole curve, since
            // maxslope and maxcurvature are not reset between pieces.
            for (int j = 0; j < segments.Rows.Count; j++)
            {
                DataRow row = segments.Rows[j];
                double A = Convert.ToDouble(row["a"].ToString());
                double B = Convert.ToDouble(row["b"].ToString());
                double C = Convert.ToDouble(row["c"].ToString());
                double D = Convert.ToDouble(row["d"].ToString());

                double x1 = Convert.ToDouble(row["x1"].ToString());
                double x2 = Convert.ToDouble(row["x2"].ToString());

                // Drawing points are taken every 5 units of p: a piece from 50 to 100 gives 11
                // points; x2 itself is reached only when x2 − x1 is a multiple of 5.
                for (double x = x1; x <= x2; x += 5)
                {
                    loadingcurve.Rows.Add(x, (A * Math.Pow(x - x1, 3) + B * Math.Pow(x - x1, 2) + C * Math.Pow(x - x1, 1) + D));
                }

                // The search steps by 1 and skips points within 0.02 of x2, so the 0.01 look-ahead
                // stays inside the piece.
                for (double x = x1; x <= x2; x += 1)
                {
                    if (!(x >= x2 - 0.02))

                    {
                        // slope is the change of the cubic over a 0.01 step, divided by the change
                        // in the logarithm of the offset from x1 over that step, taken as an
                        // absolute value.
                        var slope = Math.Abs((A * Math.Pow(x + 0.01 - x1, 3) + B * Math.Pow(x + 0.01 - x1, 2) + C * Math.Pow(x + 0.01 - x1, 1) + D - (A * Math.Pow(x - x1, 3) + B * Math.Pow(x - x1, 2) + C * Math.Pow(x - x1, 1) + D)) / (Math.Log(x + 0.01 - x1) - Math.Log((x) - x1)));
                        // curvature is |y''| / (1 + y'²)^1.5. The point with the largest
                        // value over all pieces becomes curvx, with curvy as its height and a
                        // second point 0.01 to the right (curvx2, curvy2).
                        var curvature = Math.Abs((6 * A * Math.Pow(x - x1, 1) + 2 * B) / Math.Pow(1 + Math.Pow(3 * A * Math.Pow(x - x1, 2) + 2 * B * Math.Pow(x - x1, 1) + C, 2), 3d / 2d));
                        // The point with the largest slope over all pieces marks the steep part
                        // of the curve (steepx, steepy), and a second point 0.01 to the right
                        // (steepx2, steepy2) fixes its slope.
                        if (slope > maxslope)
                        {
                            maxslope = slope;
                            steepx = x;
                            steepy = (A * Math.Pow(x - x1, 3) + B * Math.Pow(x - x1, 2) + C * Math.Pow(x - x1, 1) + D);
                            steepx2 = x + 0.01;
                            steepy2 = A * Math.Pow((x + 0.01) - x1, 3) + B * Math.Pow((x + 0.01) - x1, 2) + C * Math.Pow((x + 0.01) - x1, 1) + D;
                        }
                        // curvslope keeps the slope at the most curved point; it is used only in
                        // the check before the construction.
                        if (curvature > maxcurvature)
                        {
                            maxcurvature = curvature;
                            curvslope = slope;
                            curvx = x;
                            curvy = A * Math.Pow(x - x1, 3) + B * Math.Pow(x - x1, 2) + C * Math.Pow(x - x1, 1) + D;
                            curvx2 = x + 0.01;
                            curvy2 = A * Math.Pow((x + 0.01) - x1, 3) + B * Math.Pow((x + 0.01) - x1, 2) + C * Math.Pow((x + 0.01) - x1, 1) + D;
                        }

                    }
                }


            }

            // If any of these is still zero, the construction is skipped and siconspc stays empty
            // as cleared above; the curve and point series are still drawn.
            if (steepx != 0 & steepy != 0 & curvslope != 0 & curvx != 0 & curvy != 0 & maxslope != 0)
            {

                DataTable horizontal = new DataTable();
                horizontal.Columns.Add("x", typeof(double));
                horizontal.Columns.Add("y", typeof(double));
                // horizontal runs from the most curved point 110 units of p to the right, at
                // constant height curvy.
                horizontal.Rows.Add(curvx, curvy);
                horizontal.Rows.Add(curvx + 110, curvy);


                // Slope of the curve at curvx per unit of ln p, taken over the 0.01 step. tangent
                // draws that line out to curvx + 110.
                var tangentslope = (curvy2 - curvy) / Math.Log(curvx2 / curvx);
                DataTable tangent = new DataTable();
                tangent.Columns.Add("x", typeof(double));
                tangent.Columns.Add("y", typeof(double));
                tangent.Rows.Add(curvx, curvy);
                // The tangent is y = tangentslope · ln p + curvy − tangentslope · ln curvx, which
                // passes through (curvx, curvy).
                tangent.Rows.Add(curvx + 110, tangentslope * Math.Log(curvx + 110) + curvy - tangentslope * Math.Log(curvx));
                // bisectorx is the same right end, curvx + 110, that the horizontal and tangent
                // lines use.
                var bisectorx = curvx + 110;
                // bisectory averages the heights of the tangent and the horizontal line at
                // curvx + 110. The line through curvx and that midpoint is the bisector.
                var bisectory = (tangentslope * Math.Log(curvx + 110) + curvy - tangentslope * Math.Log(curvx) + curvy) / 2;
                // Dividing by ln(bisectorx / curvx) gives the bisector's slope per unit of ln p.
                // Its second point below works out to (bisectorx, bisectory), because the log
                // terms cancel.
                var bisectorslope = (bisectory - curvy) / Math.Log(bisectorx / curvx);
                DataTable bisector = new DataTable();
                bisector.Columns.Add("x", typeof(double));
                bisector.Columns.Add("y", typeof(double));
                bisector.Rows.Add(curvx, curvy);
                bisector.Rows.Add(curvx + 110, bisectorslope * Math.Log(curvx + 110) + bisectory - bisectorslope * Math.Log(bisectorx));

                // Slope of the steep part per unit of ln p. steepline extends that line back from
                // steepx to curvx.
                var steepslope = (steepy2 - steepy) / Math.Log(steepx2 / steepx);
                DataTable steepline = new DataTable();
                steepline.Columns.Add("x", typeof(double));
                steepline.Columns.Add("y", typeof(double));
                steepline.Rows.Add(steepx, steepy);
                steepline.Rows.Add(curvx, steepslope * Math.Log(curvx) + steepy - steepslope * Math.Log(steepx));


                // Both lines have the form y = slope · ln p + intercept. Setting them equal gives
                // ln p = (bisector intercept − steep-line intercept) / (steepslope −
                // bisectorslope), and its exponential is stored as the preconsolidation pressure.
                var intersectionx = Math.Exp((bisectory - bisectorslope * Math.Log(bisectorx) - (steepy - steepslope * Math.Log(steepx))) / (steepslope - bisectorslope)); //x

                // Example: a bisector with slope −0.02 and intercept 0.80, and a steep line with
                // slope −0.20 and intercept 1.70, give ln p = (0.80 − 1.70) / (−0.20 + 0.02) = 5,
                // so p ≈ 148.4.
                sampleRow["siconspc"] = intersectionx;


                // The four construction lines are drawn in black on cons3chart1 and are added
                // ahead of the curve and point series further down.
                var horizontalseries = new LineSeries()
                {
                    Interior = System.Windows.Media.Brushes.Black,
                    ItemsSource = horizontal,
                    XBindingPath = "x",
                    YBindingPath = "y"
                };
                var tangentseries = new LineSeries()
                {
                    Interior = System.Windows.Media.Brushes.Black,
                    ItemsSource = tangent,
                    XBindingPath = "x",
                    YBindingPath = "y"
                };
                var bisectorseries = new LineSeries()
                {
                    Interior = System.Windows.Media.Brushes.Black,
                    ItemsSource = bisector,
                    XBindingPath = "x",
                    YBindingPath = "y"
                };
                var steeplineseries = new LineSeries()
                {
                    Interior = System.Windows.Media.Brushes.Black,
                    ItemsSource = steepline,
                    XBindingPath = "x",
                    YBindingPath = "y"
                };
                cons3chart1.Series.Add(horizontalseries);
                cons3chart1.Series.Add(tangentseries);
                cons3chart1.Series.Add(bisectorseries);
                cons3chart1.Series.Add(steeplineseries);
            }

            // The fitted loading curve is drawn as straight segments between the 5-unit samples,
            // while the unloading points are joined by the chart's own spline.
            var loadingcurveseries = new LineSeries()
            {
                ListenPropertyChange = false,
                ItemsSource = loadingcurve,
                XBindingPath = "x",
                YBindingPath = "y",
            };

            var loadingpointseries = new ScatterSeries()
            {
                ScatterWidth = 8,
                ScatterHeight = 8,
                ListenPropertyChange = false,
                ItemsSource = scatter,
                XBindingPath = "x",
                YBindingPath = "y",
            };

            var unloadingcurveseries = new SplineSeries()
            {
                ListenPropertyChange = false,
                ItemsSource = spline,
                XBindingPath = "x",
                YBindingPath = "y",
            };
            // The unloading points and their curve share the spline table, so the peak loading
            // point appears in both the loading and the unloading plot.
            var unloadingpointseries = new ScatterSeries()
            {
                ScatterWidth = 8,
                ScatterHeight = 8,
                ListenPropertyChange = false,
                ItemsSource = spline,
                XBindingPath = "x",
                YBindingPath = "y",
            };
            // cons4chart1 shows the t90 and t50 values against pressure, each as a labelled spline
            // through its points.
            var cv90curveseries = new SplineSeries()
            {
                ListenPropertyChange = false,
                Label = "From t90",
                ItemsSource = scatter90,
                XBindingPath = "x",
                YBindingPath = "y",

            };
            var cv90pointseries = new ScatterSeries()
            {
                ScatterWidth = 8,
                ScatterHeight = 8,
                ListenPropertyChange = false,
                ItemsSource = scatter90,
                XBindingPath = "x",
                YBindingPath = "y",
            };
            var cv50curveseries = new SplineSeries()
            {
                ListenPropertyChange = false,
                Label = "From t50",
                ItemsSource = scatter50,
                XBindingPath = "x",
                YBindingPath = "y",

            };
            var cv50pointseries = new ScatterSeries()
            {
                ScatterWidth = 8,
                ScatterHeight = 8,
                ListenPropertyChange = false,
                ItemsSource = scatter50,
                XBindingPath = "x",
                YBindingPath = "y",
            };
            // Headers are set only after all early returns have been passed, so an empty header
            // means the method stopped early.
            this.cons3chart1.Header = sSample;
            this.cons4chart1.Header = sSample;

            cons4chart1.Series.Add(cv90curveseries);
            cons4chart1.Series.Add(cv90pointseries);
            cons4chart1.Series.Add(cv50curveseries);
            cons4chart1.Series.Add(cv50pointseries);

            cons3chart1.Series.Add(loadingcurveseries);
            cons3chart1.Series.Add(loadingpointseries);
            cons3chart1.Series.Add(unloadingcurveseries);
            cons3chart1.Series.Add(unloadingpointseries);
            // siconscc is cleared on every run that gets this far and is refilled only when
            // scatter has at least three points.
            sampleRow["siconscc"] = DBNull.Value;
            var scatterview = scatter.DefaultView;
            scatterview.Sort = "x ASC";
            // ToTable copies the sorted view, so scattersorted is in ascending p while scatter
            // keeps its insertion order.
            var scattersorted = scatterview.ToTable();
            // The slope uses the second- and third-highest pressures, not the highest one.
            if (scattersorted.Rows.Count > 2 && scattersorted.Rows[scattersorted.Rows.Count - 2]["y"] != null && scattersorted.Rows[scattersorted.Rows.Count - 3]["y"] != null)
            {

                var y1 = (double)scattersorted.Rows[scattersorted.Rows.Count - 3]["y"];
                var y2 = (double)scattersorted.Rows[scattersorted.Rows.Count - 2]["y"];
                var x1 = (double)scattersorted.Rows[scattersorted.Rows.Count - 3]["x"];
                var x2 = (double)scattersorted.Rows[scattersorted.Rows.Count - 2]["x"];
                // The slope is (y1 − y2) / log10(x2 / x1): points (400, 0.70) and (800, 0.61) give
                // 0.09 / 0.301 ≈ 0.299.
                sampleRow["siconscc"] = (y1 - y2) / Math.Log10(x2 / x1);

            }




            // The swelling index uses the last two points of spline sorted by pressure. That
            // table mixes the peak loading point with the unloading points. It is cleared first,
            // so fewer than two points leave it empty.
            sampleRow["siconscs"] = DBNull.Value;
            var splineview = spline.DefaultView;
            splineview.Sort = "x ASC";
            // The table is sorted ascending by p, so the two rows used are the two highest
            // pressures in spline.
            var splinesorted = splineview.ToTable();
            if (splinesorted.Rows.Count > 1 && splinesorted.Rows[splinesorted.Rows.Count - 1]["y"] != null && splinesorted.Rows[splinesorted.Rows.Count - 2]["y"] != null)
            {
                var y1 = (double)splinesorted.Rows[splinesorted.Rows.Count - 2]["y"];
                var y2 = (double)splinesorted.Rows[splinesorted.Rows.Count - 1]["y"];
                var x1 = (double)splinesorted.Rows[splinesorted.Rows.Count - 2]["x"];
                var x2 = (double)splinesorted.Rows[splinesorted.Rows.Count - 1]["x"];
                // Example: points (800, 0.62) and (1600, 0.61) give 0.01 / 0.301 ≈ 0.033.
                sampleRow["siconscs"] = (y1 - y2) / Math.Log10(x2 / x1);
            }

        }
    }
}
