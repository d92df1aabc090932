/*
 * Builds grain-size distribution charts from the dataset's sieve and hydrometer tables, writes
 * derived values back into the sample and hydrometer rows, and passes each finished chart to
 * reportaddimage. grainsizehydroreport computes each hydrometer reading's A and D from the L, T,
 * Gs and time columns and plots one chart per sample. grainsizebhreport plots one chart per
 * borehole with every sample's sieve curve and a hydrometer curve scaled to the sieve result, and
 * stores sand, gravel, silt/clay and clay fractions on each sample. grainsizebhreport reads the
 * hydrometer D column and skips rows where it is still empty, so D must already be filled, as
 * grainsizehydroreport does. Both methods reuse one chart control each, clearing it per chart and
 * again at the end.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using Stimulsoft.Report;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using Syncfusion.UI.Xaml.Charts;
using System.Reflection;

namespace JalvaTra
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// For each borehole, draws all of that borehole's samples on bhgrainplotchart and hands
        /// the chart to reportaddimage, writing the fraction columns of each sample row along the
        /// way.
        /// </summary>
        public void grainsizebhreport()
        {
            // Looks up the chart's non-public UpdateArea(bool) by reflection. If it is not found,
            // updateArea is null and the later null-conditional call is skipped.
            MethodInfo updateArea = bhgrainplotchart.GetType().GetMethod("UpdateArea", BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(bool) }, null);

            foreach (DataRow bh_item in Dset.Boreholes.Rows)
            {
                // The chart is shared by every borehole, so series, labels and header from the
                // previous borehole are removed before drawing the next one.
                bhgrainplotchart.Annotations.Clear();
                bhgrainplotchart.Series.Clear();
                bhgrainplotchart.Header = "";
                bhgrainplotdaxis.MultiLevelLabels.Clear();

                string boreholecurr = bh_item["BH"].ToString();

                // Every sample row is scanned for every borehole, and only rows whose BH text
                // equals this borehole's are processed. A sample naming no listed borehole is
                // never charted and its fraction columns are not written.
                foreach (DataRow sample_item in Dset.Samples.Rows)
                {
                    if (sample_item["BH"].ToString() == boreholecurr)
                    {
                        string samplecurr = sample_item["sample"].ToString();

                        // Zero means not found: each value stays 0 unless the sieve or hydrometer
                        // data covers its boundary, and the checks below treat 0 as missing.
                        double sievesilt = 0;
                        double siftgrs = 0;
                        double siftgrc = 0;
                        double siftsf = 0;
                        double siftsm = 0;
                        double siftsc = 0;
                        double silt = 0;
                        double fineg = 0;

                        DataTable dt = new DataTable();
                        dt.Columns.Add("opening", typeof(double));
                        dt.Columns.Add("pfiner", typeof(double));

                        // Collects this sample's sieve rows in their table order, leaving out rows
                        // with an empty pfiner. Those rows also serve as the chart's data and the
                        // input for interpolation.
                        for (int j = 0; j < Dset.Sievetest.Rows.Count; j++)
                        {
                            if (Dset.Sievetest.Rows[j]["sample"].ToString() == samplecurr && Dset.Sievetest.Rows[j]["pfiner"] != DBNull.Value)
                            {
                                double opening = (double)Dset.Sievetest.Rows[j]["opening"];
                                double pfiner = (double)Dset.Sievetest.Rows[j]["pfiner"];

                                dt.Rows.Add(opening, pfiner);

                                // An exact 0.075 opening gives the percent finer used to scale the
                                // hydrometer curve. It can be overwritten below by interpolation.
                                if (opening == 0.075)
                                {
                                    sievesilt = pfiner;
                                }
                            }

                        }

                        LineSeries sievecurveSeries = new LineSeries();
                        sievecurveSeries.ListenPropertyChange = true;
                        sievecurveSeries.StrokeThickness = 2;
                        sievecurveSeries.Label = samplecurr + ",Sieve";

                        sievecurveSeries.ItemsSource = dt;

                        sievecurveSeries.XBindingPath = "opening";
                        sievecurveSeries.YBindingPath = "pfiner";

                        bhgrainplotchart.Series.Add(sievecurveSeries);

                        // Walks adjacent row pairs from last to first. A boundary is found only
                        // where the earlier row has the larger opening and the later row the
                        // smaller one, so sieve rows must be in descending opening order. If a
                        // boundary equals an opening, two pairs match and both give that row's
                        // pfiner.
                        for (int i = dt.Rows.Count - 1; i > 0; i--)
                        {

                            if (((double)dt.Rows[i]["opening"] <= 0.075) & ((double)dt.Rows[i - 1]["opening"] >= 0.075))
                            {
                                double Op0 = (double)dt.Rows[i]["opening"];
                                double Op1 = (double)dt.Rows[i - 1]["opening"];
                                double Fn0 = (double)dt.Rows[i]["pfiner"];

                                // Interpolates percent finer linearly against log10 of the
                                // opening. Example: Op0 = 0.063 with 20% finer and Op1 = 0.15 with
                                // 40% gives 20 + 20 × log10(0.075/0.063) / log10(0.15/0.063) = 20
                                // + 20 × 0.0757 / 0.3768 ≈ 24.0.
                                siftsf = ((((double)dt.Rows[i - 1]["pfiner"] - Fn0) / Math.Log10(Op1 / Op0) * Math.Log10(0.075 / Op0)) + Fn0);
                                // The interpolated value replaces any exact 0.075 reading, so the
                                // hydrometer scaling and siltcaly use the same number.
                                sievesilt = siftsf;
                            }
                            // The remaining blocks repeat the same log interpolation at 0.425, 2,
                            // 4.75, 19 and 75, each into its own variable.
                            if (((double)dt.Rows[i]["opening"] <= 0.425) & ((double)dt.Rows[i - 1]["opening"] >= 0.425))
                            {
                                double Op0 = (double)dt.Rows[i]["opening"];
                                double Op1 = (double)dt.Rows[i - 1]["opening"];
                                double Fn0 = (double)dt.Rows[i]["pfiner"];

                                siftsm = ((((double)dt.Rows[i - 1]["pfiner"] - Fn0) / Math.Log10(Op1 / Op0) * Math.Log10(0.425 / Op0)) + Fn0);
                            }
                            if (((double)dt.Rows[i]["opening"] <= 2) & ((double)dt.Rows[i - 1]["opening"] >= 2))
                            {
                                double Op0 = (double)dt.Rows[i]["opening"];
                                double Op1 = (double)dt.Rows[i - 1]["opening"];
                                double Fn0 = (double)dt.Rows[i]["pfiner"];

                                siftsc = ((((double)dt.Rows[i - 1]["pfiner"] - Fn0) / Math.Log10(Op1 / Op0) * Math.Log10(2 / Op0)) + Fn0);
                            }
                            if (((double)dt.Rows[i]["opening"] <= 4.75) & ((double)dt.Rows[i - 1]["opening"] >= 4.75))
                            {
                                double Op0 = (double)dt.Rows[i]["opening"];
                                double Op1 = (double)dt.Rows[i - 1]["opening"];
                                double Fn0 = (double)dt.Rows[i]["pfiner"];

                                siftgrs = ((((double)dt.Rows[i - 1]["pfiner"] - Fn0) / Math.Log10(Op1 / Op0) * Math.Log10(4.75 / Op0)) + Fn0);
                            }
                            if (((double)dt.Rows[i]["opening"] <= 19) & ((double)dt.Rows[i - 1]["opening"] >= 19))
                            {
                                double Op0 = (double)dt.Rows[i]["opening"];
                                double Op1 = (double)dt.Rows[i - 1]["opening"];
                                double Fn0 = (double)dt.Rows[i]["pfiner"];

                                fineg = ((((double)dt.Rows[i - 1]["pfiner"] - Fn0) / Math.Log10(Op1 / Op0) * Math.Log10(19 / Op0)) + Fn0);
                            }
                            if (((double)dt.Rows[i]["opening"] <= 75.0) & ((double)dt.Rows[i - 1]["opening"] >= 75.0))
                            {
                                double Op0 = (double)dt.Rows[i]["opening"];
                                double Op1 = (double)dt.Rows[i - 1]["opening"];
                                double Fn0 = (double)dt.Rows[i]["pfiner"];

                                siftgrc = ((((double)dt.Rows[i - 1]["pfiner"] - Fn0) / Math.Log10(Op1 / Op0) * Math.Log10(75 / Op0)) + Fn0);

                            }
                        }

                        // Each fraction is the difference in percent finer between its upper and
                        // lower boundary. It is written as 0 when either boundary was not found,
                        // so a sample whose sieves stop short of a boundary gets 0 for every
                        // fraction touching it.
                        if (siftsf > 0)
                        {
                            sample_item["siltcaly"] = siftsf;
                        }
                        else
                        {
                            sample_item["siltcaly"] = 0;
                        }

                        // Example: 24% finer at 0.075 and 55% at 0.425 give fineS = 55 − 24 = 31.
                        if (siftsf > 0 && siftsm > 0)
                        {
                            sample_item["fineS"] = siftsm - siftsf;
                        }
                        else
                        {
                            sample_item["fineS"] = 0;
                        }

                        if ((siftsm > 0) && (siftsc > 0))
                        {
                            sample_item["mediumS"] = siftsc - siftsm;
                        }
                        else
                        {
                            sample_item["mediumS"] = 0;
                        }

                        if ((siftgrs > 0) && (siftsc > 0))
                        {
                            sample_item["coarseS"] = siftgrs - siftsc;
                        }
                        else
                        {
                            sample_item["coarseS"] = 0;
                        }

                        if ((siftgrs > 0) && (fineg > 0))
                        {
                            sample_item["fineG"] = fineg - siftgrs;
                        }
                        else
                        {
                            sample_item["fineG"] = 0;
                        }

                        if ((siftgrc > 0) && (fineg > 0))
                        {
                            sample_item["coarseG"] = siftgrc - fineg;
                        }
                        else
                        {
                            sample_item["coarseG"] = 0;
                        }

                        // Hydrometer points for this sample, kept only where D is filled, with the
                        // column names the second series binds to.
                        DataTable dh = new DataTable();
                        dh.Columns.Add("D", typeof(double));
                        dh.Columns.Add("PFiner", typeof(double)); 

                        for (int j = 0; j < Dset.Hydro.Rows.Count; j++)
                        {
                            if (Dset.Hydro.Rows[j]["sample"].ToString() == samplecurr && Dset.Hydro.Rows[j]["D"] != DBNull.Value)
                            {
                                double D = (double)Dset.Hydro.Rows[j]["D"];
                                double PFiner = (double)Dset.Hydro.Rows[j]["PFiner"];

                                // Hydrometer percentages apply to the fine part only, so they are
                                // scaled by the percent passing 0.075. Example: 60% with sievesilt
                                // 24 plots as 60 × 24 / 100 = 14.4. If no 0.075 value was found,
                                // sievesilt is 0 and the whole curve plots at 0.
                                dh.Rows.Add(D, (PFiner * sievesilt) / 100);
                            }

                        }

                        // Same backward pair search and log interpolation as for the sieve data,
                        // at D = 0.002, using the already scaled values. The result goes into the
                        // clay column, or 0 if no pair brackets 0.002.
                        for (int i = dh.Rows.Count - 1; i > 0; i--)
                        {
                            if (((double)dh.Rows[i]["D"] <= 0.002) & ((double)dh.Rows[i - 1]["D"] >= 0.002))
                            {
                                double Op0 = (double)dh.Rows[i]["D"];
                                double Op1 = (double)dh.Rows[i - 1]["D"];
                                double Fn0 = (double)dh.Rows[i]["PFiner"];

                                silt = ((((double)dh.Rows[i - 1]["PFiner"] - Fn0) / Math.Log10(Op1 / Op0) * Math.Log10(0.002 / Op0)) + Fn0);
                            }
                        }

                        LineSeries hydrocurveSeries = new LineSeries();
                        hydrocurveSeries.ListenPropertyChange = true;
                        // Copies whatever Interior the sieve series holds at this point onto the
                        // hydrometer series, with a thinner stroke.
                        hydrocurveSeries.Interior = sievecurveSeries.Interior;
                        hydrocurveSeries.StrokeThickness = 1;
                        hydrocurveSeries.Label = samplecurr + ",Hydrometer";

                        hydrocurveSeries.ItemsSource = dh;

                        hydrocurveSeries.XBindingPath = "D";
                        hydrocurveSeries.YBindingPath = "PFiner";

                        bhgrainplotchart.Series.Add(hydrocurveSeries);

                        if (silt > 0)
                        {
                            sample_item["clay"] = silt;
                        }
                        else
                        {
                            sample_item["clay"] = 0;

                        }

                    }
                }

                // The header is set only after all samples are added and is cleared again at the
                // start of the next borehole.
                bhgrainplotchart.Header = boreholecurr;

                // Multi-level labels
                var clay = new ChartMultiLevelLabel();
                // The axis bands use the same boundaries as the interpolation above, so each
                // labelled range matches one fraction column written to the samples.
                clay.Text = "Clay";
                clay.Start = 0.0001;
                clay.End = 0.002;

                var siltLabel = new ChartMultiLevelLabel();
                siltLabel.Text = "Silt";
                siltLabel.Start = 0.002;
                siltLabel.End = 0.075;

                var fineS = new ChartMultiLevelLabel();
                fineS.Text = "Fine Sand";
                fineS.Start = 0.075;
                fineS.End = 0.425;

                var mediumS = new ChartMultiLevelLabel();
                mediumS.Text = "Med. Sand";
                mediumS.Start = 0.425;
                mediumS.End = 2;

                var coarseS = new ChartMultiLevelLabel();
                coarseS.Text = "Coarse Sand";
                coarseS.Start = 2;
                coarseS.End = 4.75;

                var fineG = new ChartMultiLevelLabel();
                fineG.Text = "Fine Gravel";
                fineG.Start = 4.75;
                fineG.End = 19;

                var coarseG = new ChartMultiLevelLabel();
                coarseG.Text = "Coarse Gravel";
                coarseG.Start = 19;
                coarseG.End = 75;

                bhgrainplotdaxis.MultiLevelLabels.Add(clay);
                bhgrainplotdaxis.MultiLevelLabels.Add(siltLabel);
                bhgrainplotdaxis.MultiLevelLabels.Add(fineS);
                bhgrainplotdaxis.MultiLevelLabels.Add(mediumS);
                bhgrainplotdaxis.MultiLevelLabels.Add(coarseS);
                bhgrainplotdaxis.MultiLevelLabels.Add(fineG);
                bhgrainplotdaxis.MultiLevelLabels.Add(coarseG);

                // Invoked with true after series and labels are in place and right before
                // reportaddimage receives the chart.
                updateArea?.Invoke(bhgrainplotchart, new object[] { true });


                // Passes the borehole row, the host grid and a 1500 by 500 size along with the
                // chart.
                reportaddimage(bh_item, "", bhgrainplotcharthostgrid, 1500, 500, "bhgrainsizechart", bhgrainplotchart);
            }

            // Clears the chart after the last borehole so it does not keep showing that borehole's
            // data.
            bhgrainplotdaxis.MultiLevelLabels.Clear();
            bhgrainplotchart.Annotations.Clear();
            bhgrainplotchart.Series.Clear();
            bhgrainplotchart.Header = "";
        }

        /// <summary>
        /// Computes A and D for every hydrometer row of each sample, plots the sample's readings on
        /// hydrochart, and passes the chart to reportaddimage.
        /// </summary>
        public void grainsizehydroreport()
        {
            MethodInfo updateArea = hydrochart.GetType().GetMethod("UpdateArea", BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(bool) }, null);

            // A sample row deleted in the grid is committed first: reading it throws, and
            // reportaddimage commits Samples inside the loop.
            Dset.Samples.AcceptChanges();
            foreach (DataRow sample_item in Dset.Samples.Rows)
            {
                hydrochart.Series.Clear();
                hydrochart.Header = "";

                string samplecurr = sample_item["sample"].ToString();

                sample_item["HydroMs"] = Convert.ToDouble(HydroMs.Text.ToString());
                sample_item["HydroFm"] = Convert.ToDouble(hydrofm.Text.ToString());
                sample_item["HydroFz"] = Convert.ToDouble(hydrofz.Text.ToString());
                sample_item["HydroGs"] = Convert.ToDouble(hydroGs.Text.ToString());

                for (int i = 0; i < Dset.Hydro.Rows.Count; i++)
                {
                    if (Dset.Hydro.Rows[i]["sample"].ToString() == samplecurr)
                    {
                        // L, T, Gs and time are read by text conversion, so an empty or
                        // non-numeric cell throws here.
                        double lroot = Convert.ToDouble(Dset.Hydro.Rows[i]["L"].ToString());
                        double Troot = Convert.ToDouble(Dset.Hydro.Rows[i]["T"].ToString());
                        double Groot = Convert.ToDouble(Dset.Hydro.Rows[i]["Gs"].ToString());
                        double timeroot = Convert.ToDouble(Dset.Hydro.Rows[i]["time"].ToString());

                        // Example with Gs = 2.65 and T = 20: 247.8 / 152.24 ≈ 1.628, 10^1.628 ≈
                        // 42.43, 0.0007242 / 165 ≈ 4.389e-6, and sqrt(4.389e-6 × 42.43) ≈ 0.01365.
                        // A is stored even when D is not.
                        double Aroot = Math.Pow(0.0007242 / (100 * (Groot - 1)) * Math.Pow(10, 247.8 / (132.24 + Troot)), 0.5);

                        Dset.Hydro.Rows[i]["A"] = Aroot;

                        // D = A × sqrt(L / time). Example: A = 0.01365, L = 10, time = 60 gives
                        // 0.01365 × 0.408 ≈ 0.00557.
                        double root = Aroot * Math.Pow(lroot / timeroot, 0.5);

                        // A zero time with positive L makes the root infinite. In that case D is
                        // not written and keeps its earlier value, which may be empty so the row
                        // drops out of the plots.
                        if (root != double.PositiveInfinity && root != double.NegativeInfinity)
                        {
                            Dset.Hydro.Rows[i]["D"] = Aroot * Math.Pow(lroot / timeroot, 0.5);
                        }
                    }
                }

                DataTable dh = new DataTable();
                dh.Columns.Add("D", typeof(double));
                dh.Columns.Add("PFiner", typeof(double)); 

                // Unlike the borehole report, PFiner is plotted as stored, without scaling by the
                // sieve result.
                for (int j = 0; j < Dset.Hydro.Rows.Count; j++)
                {
                    if (Dset.Hydro.Rows[j]["sample"].ToString() == samplecurr && Dset.Hydro.Rows[j]["D"] != DBNull.Value)
                    {
                        double D = (double)Dset.Hydro.Rows[j]["D"];
                        double PFiner = (double)Dset.Hydro.Rows[j]["PFiner"];

                        dh.Rows.Add(D, PFiner);
                    }

                }

                // A scatter series and a line series bound to the same table show the readings as
                // points joined by a line.
                ScatterSeries hscatterSeries = new ScatterSeries();
                hscatterSeries.ListenPropertyChange = true;
                hscatterSeries.ScatterHeight = 10;
                hscatterSeries.ScatterWidth = 10;

                hscatterSeries.ItemsSource = dh;

                hscatterSeries.XBindingPath = "D";
                hscatterSeries.YBindingPath = "PFiner";

                hydrochart.Series.Add(hscatterSeries);

                LineSeries hcurveSeries = new LineSeries();
                hcurveSeries.ListenPropertyChange = true;

                hcurveSeries.ItemsSource = dh;

                hcurveSeries.XBindingPath = "D";
                hcurveSeries.YBindingPath = "PFiner";

                hydrochart.Series.Add(hcurveSeries);

                hydrochart.Header = samplecurr;

                // Invoked after the series and header are set and before the chart goes to
                // reportaddimage at 1024 by 500.
                updateArea?.Invoke(hydrochart, new object[] { true });


                reportaddimage(sample_item, "", hydrocharthostgrid, 1024, 500, "hydrochartimage", hydrochart);
            }
            // Clears the chart after the last sample so the on-screen chart does not keep that
            // sample's data.
            hydrochart.Series.Clear();
            hydrochart.Header = "";
        }
    }
}
