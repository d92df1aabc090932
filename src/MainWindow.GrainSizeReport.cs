/*
 * Builds a grain-size report for each row of Dset.Samples. For each sample it collects the sieve
 * and hydrometer results, plots both on grainplotchart as point-and-line series, and interpolates
 * the percent finer at fixed size boundaries. The differences between neighbouring boundary values
 * are written back into the sample row as band percentages, and each boundary value is also drawn
 * as a gray guide line. The chart is shared state: it is cleared and rebuilt for each sample,
 * refreshed, and handed with the row to reportaddimage before the next sample overwrites it. It is
 * left empty at the end.
 */
using System;
using System.CodeDom.Compiler;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Syncfusion.UI.Xaml.Charts;
using System.IO.Ports;
using System.Windows.Media.Effects;
using System.Media;

namespace JalvaTra
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Runs the whole report; width and height go unchanged to reportaddimage for every
        /// sample's image. Each row of Dset.Samples receives the computed columns siltcaly, fineS,
        /// mediumS, coarseS, fineG, coarseG and clay.
        /// </summary>
        public void grainsizereport(int width, int height)
        {
            // Looks up the chart's non-public instance method UpdateArea taking one bool, once per
            // call rather than once per sample. If the chart type has no such method, mi is null
            // and the later invoke is skipped.
            var mi = grainplotchart.GetType().GetMethod("UpdateArea", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new[] { typeof(bool) }, null);
            // Small positive value used instead of zero as the left end and the bottom end of
            // every guide line drawn below.
            double xo = 0.0001;

            // A sample row deleted in the grid is committed first: reading it throws, and
            // reportaddimage commits Samples inside the loop.
            Dset.Samples.AcceptChanges();
            foreach (DataRow dr in Dset.Samples.Rows)
            {
                string sample = dr["sample"].ToString();
                double sii = 0, coarsegravelp = 0, fineg = 0, coaseg = 0, coarses = 0, mediums = 0, siic = 0, clay = 0;

                // Per-sample sieve curve, in the row order of Dset.Sievetest. The interpolation
                // below only brackets a boundary when openings decrease down this table.
                DataTable dg = new DataTable();
                dg.Columns.Add("opening", typeof(double));
                dg.Columns.Add("pfiner", typeof(double));
                int counterg = 0;
                int counterh = 0;
                
                for (int i = 0; i < Dset.Sievetest.Rows.Count; i++)
                { 
                    // Rows with no percent finer are left out, so they neither plot nor take part
                    // in interpolation.
                    if(Dset.Sievetest.Rows[i]["sample"].ToString() == sample & (Dset.Sievetest.Rows[i]["pfiner"] != DBNull.Value) ){ 
                        
                        double opening = (double)Dset.Sievetest.Rows[i]["opening"];
                        double pfiner = (double)Dset.Sievetest.Rows[i]["pfiner"];
                        dg.Rows.Add(new object[] { opening, pfiner });
                        counterg = counterg + 1;
                        // Exact-match value for the 0.075 sieve. It scales the hydrometer data
                        // unless the interpolation below sets sii again.
                        if (opening == 0.075)
                        {
                            sii = pfiner;
                        }
                    }
                }

                // Removes the previous sample's series so each image shows only the current
                // sample.
                grainplotchart.Series.Clear();
                // Sieve data are drawn twice, as markers here and as a connecting line next, both
                // bound to the same dg table.
                ScatterSeries series1 = new ScatterSeries
                {
                    ListenPropertyChange = true,
                    ScatterHeight = 10, //ScatterHeight and ScatterWidth for the size of the invividual points
                    ScatterWidth = 10,
                    ItemsSource = dg,
                    XBindingPath = "opening",
                    YBindingPath = "pfiner",
                };
                grainplotchart.Series.Add(series1);

                LineSeries series2 = new LineSeries
                {
                    ListenPropertyChange = true,
                    ItemsSource = dg,
                    XBindingPath = "opening",
                    YBindingPath = "pfiner",
                };
                grainplotchart.Series.Add(series2);
                grainplotchart.Header = sample;
    
                // Walks each adjacent pair from the bottom of dg upward. A pair brackets a
                // boundary when the lower row's opening is at or below it and the upper row's
                // opening is at or above it. If more than one pair brackets the same boundary, the
                // pair nearer the top is checked last and its value stands. A boundary outside the
                // tested range leaves its variable at 0.
                for (int i = dg.Rows.Count-1; i > 0; i--)
                {
                    if ((double)dg.Rows[i]["opening"] <= 0.075 & (double)dg.Rows[i - 1]["opening"] >= 0.075)
                    {
                        double x1 = (double)dg.Rows[i]["opening"]; double x2 = (double)dg.Rows[i - 1]["opening"]; double y2 = (double)dg.Rows[i]["pfiner"];
                        // Interpolates percent finer linearly against log10 of the opening.
                        // Example: x1 = 0.05 at 20 percent and x2 = 0.1 at 40 percent give (20 /
                        // log10 2) × log10 1.5 + 20 ≈ 20 × 0.585 + 20 ≈ 31.7. When a row's opening
                        // equals the boundary exactly, the result is that row's own percent finer.
                        // Assigning sii makes the hydrometer scaling use this value.
                        siic = (((double)dg.Rows[i - 1]["pfiner"] - y2) / (Math.Log10(x2 / x1)) * Math.Log10(0.075 / x1)) + y2;
                        sii = siic;
                    }
                    // The remaining blocks repeat the same interpolation at 0.425, 2.0, 4.75, 19.0
                    // and 75.0, storing mediums, coarses, coaseg, fineg and coarsegravelp in that
                    // order.
                    if ((double)dg.Rows[i]["opening"] <= 0.425 & (double)dg.Rows[i - 1]["opening"] >= 0.425)
                    {
                        double x1 = (double)dg.Rows[i]["opening"]; double x2 = (double)dg.Rows[i - 1]["opening"]; double y2 = (double)dg.Rows[i]["pfiner"];
                        double xmediums = (((double)dg.Rows[i - 1]["pfiner"] - y2) / (Math.Log10(x2 / x1)) * Math.Log10(0.425 / x1)) + y2;
                        mediums = xmediums;
                    }
                    if ((double)dg.Rows[i]["opening"] <= 2.0 & (double)dg.Rows[i - 1]["opening"] >= 2)
                    {
                        double x1 = (double)dg.Rows[i]["opening"]; double x2 = (double)dg.Rows[i - 1]["opening"]; double y2 = (double)dg.Rows[i]["pfiner"];
                        double xcoarses = (((double)dg.Rows[i - 1]["pfiner"] - y2) / (Math.Log10(x2 / x1)) * Math.Log10(2.0 / x1)) + y2;
                        coarses = xcoarses;
                    }
                    if ((double)dg.Rows[i]["opening"] <= 4.75 & (double)dg.Rows[i - 1]["opening"] >= 4.75)
                    {
                        double x1 = (double)dg.Rows[i]["opening"]; double x2 = (double)dg.Rows[i - 1]["opening"]; double y2 = (double)dg.Rows[i]["pfiner"];
                        double extracoarses = (((double)dg.Rows[i - 1]["pfiner"] - y2) / (Math.Log10(x2 / x1)) * Math.Log10(4.75 / x1)) + y2;
                        coaseg = extracoarses;
                    }
                    if ((double)dg.Rows[i]["opening"] <= 19.0 & (double)dg.Rows[i - 1]["opening"] >= 19.0)
                    {
                        double x1 = (double)dg.Rows[i]["opening"]; double x2 = (double)dg.Rows[i - 1]["opening"]; double y2 = (double)dg.Rows[i]["pfiner"];
                        double extrafineg = (((double)dg.Rows[i - 1]["pfiner"] - y2) / (Math.Log10(x2 / x1)) * Math.Log10(19.0 / x1)) + y2;
                        fineg = extrafineg;
                    }
                    if ((double)dg.Rows[i]["opening"] <= 75.0 & (double)dg.Rows[i - 1]["opening"] >= 75.0)
                    {
                        double x1 = (double)dg.Rows[i]["opening"]; double x2 = (double)dg.Rows[i - 1]["opening"]; double y2 = (double)dg.Rows[i]["pfiner"];
                        double coarsegravel = (((double)dg.Rows[i - 1]["pfiner"] - y2) / (Math.Log10(x2 / x1)) * Math.Log10(75.0 / x1)) + y2;
                        coarsegravelp = coarsegravel;
                    }
                }
                
                // Each band below is the percent finer at its upper boundary minus that at its
                // lower boundary. It is written as 0 unless both boundary values are positive.
                // Example: 55 at 0.425 and 31.7 at 0.075 give fineS = 23.3.
                if (siic > 0){
                    dr["siltcaly"] = siic;
                }else{
                    dr["siltcaly"] = 0;
                }
                    
                if (siic > 0 & mediums > 0){
                    dr["fineS"] = mediums - siic;
                }
                else{
                    dr["fineS"] = 0;
                }
                    
                // mediumS spans 0.425 to 2.0 and coarseS spans 2.0 to 4.75.
                if (mediums > 0 & coarses > 0){
                    dr["mediumS"] = coarses - mediums;
                }
                else{
                    dr["mediumS"] = 0;
                }
                    
                if (coaseg > 0 & coarses > 0){
                    dr["coarseS"] = coaseg - coarses;
                }
                else{
                    dr["coarseS"] = 0;
                }

                // fineG spans 4.75 to 19.0 and coarseG spans 19.0 to 75.0. A sample whose largest
                // sieve is below 75 therefore gets coarseG = 0.
                if (coaseg > 0 & fineg > 0){
                    dr["fineG"] = fineg - coaseg;
                }
                else{
                    dr["fineG"] = 0;
                }
                    
                if (coarsegravelp > 0 & fineg > 0){
                    dr["coarseG"] = coarsegravelp - fineg;
                }
                else{
                    dr["coarseG"] = 0;
                }

                // Hydrometer curve for the sample, plotted on the same chart as the sieve curve.
                DataTable dt = new DataTable();
                dt.Columns.Add("D", typeof(double));
                dt.Columns.Add("PFiner", typeof(double));

                for (int i = 0; i < Dset.Hydro.Rows.Count; i++)
                {
                    // Rows without a diameter are skipped.
                    if (Dset.Hydro.Rows[i]["sample"].ToString() == sample & (Dset.Hydro.Rows[i]["D"] != DBNull.Value))
                    {
                        double d = (double)Dset.Hydro.Rows[i]["D"];
                        double pfiner = (double)Dset.Hydro.Rows[i]["PFiner"];
                            // Scales hydrometer percent finer by sii/100 to express it as a
                            // percent of the whole sample. For example, 80 with sii = 31.7 becomes
                            // 25.36. If sii is 0, every hydrometer point becomes 0.
                            dt.Rows.Add(new object[] { d, pfiner*sii/100 });
                        counterh = counterh + 1;
                    }
                }
                // Same log-linear bracketing as the sieve loop, at 0.002, applied to the already
                // scaled values. It also needs D to decrease down the table, and leaves clay at 0
                // when no pair brackets 0.002.
                for (int i = dt.Rows.Count - 1; i > 0; i--)
                {
                    if ((double)dt.Rows[i]["D"] <= 0.002 & (double)dt.Rows[i - 1]["D"] >= 0.002)
                    {
                        double x1 = (double)dt.Rows[i]["D"]; double x2 = (double)dt.Rows[i - 1]["D"]; double y2 = (double)dt.Rows[i]["PFiner"];
                        double clayc = (((double)dt.Rows[i - 1]["PFiner"] - y2) / (Math.Log10(x2 / x1)) * Math.Log10(0.002 / x1)) + y2;
                        clay = clayc;
                    }
                }
                // Hydrometer markers and connecting line, both bound to dt, are added after the
                // sieve series.
                ScatterSeries series3 = new ScatterSeries
                {
                    ListenPropertyChange = true,
                    ScatterHeight = 10, //ScatterHeight and ScatterWidth for the size of the invividual points
                    ScatterWidth = 10,
                    ItemsSource = dt,
                    XBindingPath = "D",
                    YBindingPath = "PFiner",
                };
                grainplotchart.Series.Add(series3);

                LineSeries series4 = new LineSeries
                {
                    ListenPropertyChange = true,
                    ItemsSource = dt,
                    XBindingPath = "D",
                    YBindingPath = "PFiner",
                };
                grainplotchart.Series.Add(series4);
               
                // Each boundary with a positive value gets a gray three-point line. The line runs
                // from (xo, value) across to (boundary, value) and then down to (boundary, xo),
                // marking where the curve crosses that size. A boundary left at 0 draws nothing.
                if (clay > 0)
                {
                    DataTable dt1 = new DataTable();
                    dt1.Columns.Add("opening", typeof(double));
                    dt1.Columns.Add("PFiner", typeof(double));
                    dt1.Rows.Add(new object[] { xo, clay });
                    dt1.Rows.Add(new object[] { 0.002, clay });
                    dt1.Rows.Add(new object[] { 0.002, xo });
                    LineSeries series14 = new LineSeries()
                    {
                        Interior = new SolidColorBrush(Color.FromRgb(127, 127, 127)),
                        ListenPropertyChange = true,
                        ItemsSource = dt1,
                        XBindingPath = "opening",
                        YBindingPath = "PFiner",
                    };
                    grainplotchart.Series.Add(series14);
                }

                // Guide line for the 0.075 boundary, using the interpolated siic rather than sii.
                if (siic > 0)
                {
                    DataTable dt2 = new DataTable();
                    dt2.Columns.Add("opening", typeof(double));
                    dt2.Columns.Add("PFiner", typeof(double));
                    dt2.Rows.Add(new object[] { xo, siic });
                    dt2.Rows.Add(new object[] { 0.075, siic });
                    dt2.Rows.Add(new object[] { 0.075, xo });
                    LineSeries series15 = new LineSeries()
                    {
                        Interior = new SolidColorBrush(Color.FromRgb(127, 127, 127)),
                        ListenPropertyChange = true,
                        ItemsSource = dt2,
                        XBindingPath = "opening",
                        YBindingPath = "PFiner",
                    };
                    grainplotchart.Series.Add(series15);
                }

                // The blocks from here to the end repeat the same guide line for 0.425, 2, 4.75,
                // 19 and 75 with the matching interpolated values.
                if (mediums > 0)
                {
                    DataTable dt3 = new DataTable();
                    dt3.Columns.Add("opening", typeof(double));
                    dt3.Columns.Add("PFiner", typeof(double));
                    dt3.Rows.Add(new object[] { xo, mediums });
                    dt3.Rows.Add(new object[] { 0.425, mediums });
                    dt3.Rows.Add(new object[] { 0.425, xo });
                    LineSeries series16 = new LineSeries()
                    {
                        Interior = new SolidColorBrush(Color.FromRgb(127, 127, 127)),
                        ListenPropertyChange = true,
                        ItemsSource = dt3,
                        XBindingPath = "opening",
                        YBindingPath = "PFiner",
                    };
                    grainplotchart.Series.Add(series16);
                }

                if (coarses > 0)
                {
                    DataTable dt4 = new DataTable();
                    dt4.Columns.Add("opening", typeof(double));
                    dt4.Columns.Add("PFiner", typeof(double));
                    dt4.Rows.Add(new object[] { xo, coarses });
                    dt4.Rows.Add(new object[] { 2, coarses });
                    dt4.Rows.Add(new object[] { 2, xo });
                    LineSeries series17 = new LineSeries()
                    {
                        Interior = new SolidColorBrush(Color.FromRgb(127, 127, 127)),
                        ListenPropertyChange = true,
                        ItemsSource = dt4,
                        XBindingPath = "opening",
                        YBindingPath = "PFiner",
                    };
                    grainplotchart.Series.Add(series17);
                }

                if (coaseg > 0)
                {
                    DataTable dt5 = new DataTable();
                    dt5.Columns.Add("opening", typeof(double));
                    dt5.Columns.Add("PFiner", typeof(double));
                    dt5.Rows.Add(new object[] { xo, coaseg });
                    dt5.Rows.Add(new object[] { 4.75, coaseg });
                    dt5.Rows.Add(new object[] { 4.75, xo });
                    LineSeries series18 = new LineSeries()
                    {
                        Interior = new SolidColorBrush(Color.FromRgb(127, 127, 127)),
                        ListenPropertyChange = true,
                        ItemsSource = dt5,
                        XBindingPath = "opening",
                        YBindingPath = "PFiner",
                    };
                    grainplotchart.Series.Add(series18);
                }

                if (fineg > 0)
                {
                    DataTable dt6 = new DataTable();
                    dt6.Columns.Add("opening", typeof(double));
                    dt6.Columns.Add("PFiner", typeof(double));
                    dt6.Rows.Add(new object[] { xo, fineg });
                    dt6.Rows.Add(new object[] { 19, fineg });
                    dt6.Rows.Add(new object[] { 19, xo });
                    LineSeries series19 = new LineSeries()
                    {
                        Interior = new SolidColorBrush(Color.FromRgb(127, 127, 127)),
                        ListenPropertyChange = true,
                        ItemsSource = dt6,
                        XBindingPath = "opening",
                        YBindingPath = "PFiner",
                    };
                    grainplotchart.Series.Add(series19);
                }

                if (coarsegravelp > 0)
                {
                    DataTable dt7 = new DataTable();
                    dt7.Columns.Add("opening", typeof(double));
                    dt7.Columns.Add("PFiner", typeof(double));
                    dt7.Rows.Add(new object[] { xo, coarsegravelp });
                    dt7.Rows.Add(new object[] { 75, coarsegravelp });
                    dt7.Rows.Add(new object[] { 75, xo });
                    LineSeries series20 = new LineSeries()
                    {
                        Interior = new SolidColorBrush(Color.FromRgb(127, 127, 127)),
                        ListenPropertyChange = true,
                        ItemsSource = dt7,
                        XBindingPath = "opening",
                        YBindingPath = "PFiner",
                    };
                    grainplotchart.Series.Add(series20);
                }
                // clay is written after the guide lines. It holds the scaled percent finer at
                // 0.002 itself rather than a difference between two boundaries.
                if (clay > 0){
                dr["clay"] = clay;
                }else{
                dr["clay"] = 0;
                }

                // Calls the chart's UpdateArea with true just before the image is taken, only if
                // the lookup above found it.
                mi?.Invoke(grainplotchart, new object[] { true });
                // Passes the sample row and the chart to reportaddimage under the name
                // grainsizeimage. The chart's contents belong to this sample only until the next
                // iteration clears them.
                reportaddimage(dr, "", grainplotcharthostgrid, width, height, "grainsizeimage", grainplotchart);
            }
            // Leaves the chart empty after the last sample. With no samples the loop never runs
            // and only this cleanup happens.
            grainplotchart.Annotations.Clear();
            grainplotchart.Series.Clear();
            grainplotchart.Header = "";
    
        }
}       
}
