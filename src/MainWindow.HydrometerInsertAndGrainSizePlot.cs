/*
 * Plots a sample's grain-size curve and writes its size fractions and characteristic diameters
 * back into the sample row, and inserts blank hydrometer readings. The plot handler reads the
 * sample's sieve rows from Dset.Sievetest and its hydrometer rows from Dset.Hydro. It draws both
 * as scatter and line series on grainplotchart and interpolates percent finer at fixed sieve
 * boundaries to get the clay, silt-clay, sand and gravel fractions. It then merges sieve and
 * hydrometer points into one table to interpolate D10, D30, D50 and D60, and the Cu and Cc ratios
 * when auto-classify is on. The insert handler adds a new Hydro row with a fresh ID directly
 * before the selected grid row.
 */
using Syncfusion.Licensing;
using Syncfusion.UI.Xaml.Charts;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace JalvaTra
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region hydrometer
        /// <summary>
        /// Adds a blank hydrometer reading for the selected row's sample and borehole, with a new
        /// ID one above the largest existing ID, placed at the selected row's table position.
        /// </summary>
        private void Hydroinsert_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens unless a sample is chosen in hydrosamplecombo and Hydrogrid's
            // current cell sits on a data row.
            if (hydrosamplecombo.SelectedIndex == -1) { return; }
            DataRowView selectedrow = Hydrogrid.CurrentCell.Item as DataRowView;
            if (selectedrow == null) { return; }
            // The cast requires ID to hold a non-null int; the same holds for every row scanned
            // below.
            int id = (int)selectedrow["ID"];

            int currentmaxid = 0;
            int newid = 0;
            string sample = selectedrow["sample"].ToString();
            string bh = selectedrow["BH"].ToString();

            // Scans all Hydro rows for the largest ID so the new row cannot reuse one. For IDs 3,
            // 7 and 5, insertid becomes 8; for an empty table it would be 1.
            for (int i = 0; i < Dset.Hydro.Rows.Count; i++)
            {
                newid = (int)Dset.Hydro.Rows[i]["ID"];
                if (currentmaxid < newid)
                {
                    currentmaxid = newid;
                }
            }
            int insertid = currentmaxid + 1;
            // Finds the selected row by ID rather than by grid index, because the grid's view
            // order can differ from the table's row order.
            for (int i = 0; i < Dset.Hydro.Rows.Count; i++)
            {
                if ((int)Dset.Hydro.Rows[i]["ID"] == id)
                {
                    DataRow newrow = Dset.Hydro.NewRow();
                    newrow["sample"] = sample;
                    newrow["BH"] = bh;
                    // Defaults are time 0, T 20 and R 0. Every derived column starts as DBNull so
                    // the new reading stays out of the plot until D is filled in.
                    newrow["time"] = 0;
                    newrow["T"] = 20;
                    newrow["R"] = 0;
                    newrow["Rcp"] = DBNull.Value;
                    newrow["Pfiner"] = DBNull.Value;
                    newrow["Rcl"] = DBNull.Value;
                    newrow["L"] = DBNull.Value;
                    newrow["A"] = DBNull.Value;
                    newrow["D"] = DBNull.Value;
                    newrow["Ft"] = DBNull.Value;
                    newrow["ID"] = insertid;
                    newrow["Gs"] = DBNull.Value;

                    // InsertAt pushes the selected row down one slot, so the new reading sits just
                    // before it in the table. The return stops after the first match, so at most
                    // one row is added.
                    Dset.Hydro.Rows.InsertAt(newrow, i);
                    return;
                }
            }
        }

        #endregion hydrometer


        #region grain size plot

        /// <summary>
        /// Builds the grain-size chart for the sample chosen in grainplotsamplecombo and writes
        /// fractions, D-values and optionally Cu and Cc into that combo's selected DataRowView.
        /// </summary>
        private void grainsizeplotC_Click(object sender, RoutedEventArgs e)
        {
            // The selected combo item is also the row that receives every result column below, so
            // edits land in the bound data.
            DataRowView selectedrow = grainplotsamplecombo.SelectedItem as DataRowView;
            if (selectedrow == null) { MessageBox.Show("Please select a sample"); return; }
            string sample = selectedrow["sample"].ToString();

            // Each of these holds percent finer at one boundary size and stays 0 when no pair of
            // sieve rows spans that boundary.
            double siltcaly = 0.0;
            double coarseG = 0.0;
            double fineG = 0.0;
            double coarseS = 0.0;
            double mediumS = 0.0;
            double fineS = 0.0;
            // siltcaly075 scales the hydrometer percentages. It is taken from an exact 0.075 sieve
            // row here and overwritten by interpolation if a pair brackets 0.075.
            double siltcaly075 = 0;
            double clay = 0.0;

            // sievetable feeds the chart, while before collects sieve and hydrometer points
            // together for the D-value search.
            DataTable sievetable = new DataTable();
            sievetable.Columns.Add("opening", typeof(double));
            sievetable.Columns.Add("pfiner", typeof(double));

            int sievestatus = 0;
            int hydrostatus = 0;

            DataTable before = new DataTable();
            before.Columns.Add("opening", typeof(double));
            before.Columns.Add("pfiner", typeof(double));

            for (int i = 0; i < Dset.Sievetest.Rows.Count; i++)
            {
                // Only rows of this sample with a computed pfiner are used. Their table order is
                // kept, and the interpolation loops below treat it as decreasing opening size.
                if (Dset.Sievetest.Rows[i]["sample"].ToString() == sample & Dset.Sievetest.Rows[i]["pfiner"] != DBNull.Value)
                {
                    double opening = (double)Dset.Sievetest.Rows[i]["opening"];
                    double pfiner = (double)Dset.Sievetest.Rows[i]["pfiner"];
                    sievetable.Rows.Add(new object[] { opening, pfiner });
                    before.Rows.Add(new object[] { opening, pfiner });
                    sievestatus = sievestatus + 1;

                    if (opening == 0.075) { siltcaly075 = pfiner; }

                }
            }
            // Without at least one sieve row nothing is plotted and no result columns are touched.
            if (sievestatus == 0) { MessageBox.Show("There is no sieve analysis data for this sample"); return; }

            // Clearing first keeps repeated clicks from stacking old series on the chart.
            grainplotchart.Series.Clear();
            // The scatter and line series share sievetable, so points and connecting curve come
            // from the same data.
            ScatterSeries scatterseries = new ScatterSeries()
            {
                ListenPropertyChange = true,
                ScatterHeight = 10,
                ScatterWidth = 10,
                ItemsSource = sievetable,
                XBindingPath = "opening",
                YBindingPath = "pfiner"
            };
            grainplotchart.Series.Add(scatterseries);

            LineSeries lineseries = new LineSeries()
            {
                ListenPropertyChange = true,
                ItemsSource = sievetable,
                XBindingPath = "opening",
                YBindingPath = "pfiner"
            };
            grainplotchart.Series.Add(lineseries);


            grainplotchart.Header = sample;



            // Walks from the last row to the second, pairing each row with the one above it. A
            // boundary is bracketed when row i's opening is at most the boundary and row i-1's is
            // at least it. If several pairs bracket a boundary, the pair nearest the top of the
            // table is written last and wins.
            for (int i = sievetable.Rows.Count - 1; i > 0; i--)
            {//siltclay
                if ((double)sievetable.Rows[i]["opening"] <= 0.075 & (double)sievetable.Rows[i - 1]["opening"] >= 0.075)
                {
                    double x1a = (double)sievetable.Rows[i]["opening"];
                    double x2a = (double)sievetable.Rows[i - 1]["opening"];
                    double y1a = (double)sievetable.Rows[i]["pfiner"];
                    double y2a = (double)sievetable.Rows[i - 1]["pfiner"];
                    // Linear interpolation of percent finer against log10 of opening. For 0.05 mm
                    // at 20% and 0.15 mm at 40%: 20 / log10(3) times log10(1.5) gives 7.38, plus
                    // 20 is 27.38.
                    siltcaly = (y2a - y1a) / Math.Log10(x2a / x1a) * Math.Log10(0.075 / x1a) + y1a;
                    siltcaly075 = siltcaly;
                }

                // The same log interpolation repeats for 0.425, 2, 4.75, 19 and 75 mm, giving
                // percent finer at each boundary.
                if ((double)sievetable.Rows[i]["opening"] <= 0.425 & (double)sievetable.Rows[i - 1]["opening"] >= 0.425)
                {
                    double x1a = (double)sievetable.Rows[i]["opening"];
                    double x2a = (double)sievetable.Rows[i - 1]["opening"];
                    double y1a = (double)sievetable.Rows[i]["pfiner"];
                    double y2a = (double)sievetable.Rows[i - 1]["pfiner"];
                    fineS = (y2a - y1a) / Math.Log10(x2a / x1a) * Math.Log10(0.425 / x1a) + y1a;
                }

                if ((double)sievetable.Rows[i]["opening"] <= 2 & (double)sievetable.Rows[i - 1]["opening"] >= 2)
                {
                    double x1a = (double)sievetable.Rows[i]["opening"];
                    double x2a = (double)sievetable.Rows[i - 1]["opening"];
                    double y1a = (double)sievetable.Rows[i]["pfiner"];
                    double y2a = (double)sievetable.Rows[i - 1]["pfiner"];
                    mediumS = (y2a - y1a) / Math.Log10(x2a / x1a) * Math.Log10(2 / x1a) + y1a;
                }

                if ((double)sievetable.Rows[i]["opening"] <= 4.75 & (double)sievetable.Rows[i - 1]["opening"] >= 4.75)
                {
                    double x1a = (double)sievetable.Rows[i]["opening"];
                    double x2a = (double)sievetable.Rows[i - 1]["opening"];
                    double y1a = (double)sievetable.Rows[i]["pfiner"];
                    double y2a = (double)sievetable.Rows[i - 1]["pfiner"];
                    coarseS = (y2a - y1a) / Math.Log10(x2a / x1a) * Math.Log10(4.75 / x1a) + y1a;
                }

                if ((double)sievetable.Rows[i]["opening"] <= 19 & (double)sievetable.Rows[i - 1]["opening"] >= 19)
                {
                    double x1a = (double)sievetable.Rows[i]["opening"];
                    double x2a = (double)sievetable.Rows[i - 1]["opening"];
                    double y1a = (double)sievetable.Rows[i]["pfiner"];
                    double y2a = (double)sievetable.Rows[i - 1]["pfiner"];
                    fineG = (y2a - y1a) / Math.Log10(x2a / x1a) * Math.Log10(19 / x1a) + y1a;
                }

                if ((double)sievetable.Rows[i]["opening"] <= 75 & (double)sievetable.Rows[i - 1]["opening"] >= 75)
                {
                    double x1a = (double)sievetable.Rows[i]["opening"];
                    double x2a = (double)sievetable.Rows[i - 1]["opening"];
                    double y1a = (double)sievetable.Rows[i]["pfiner"];
                    double y2a = (double)sievetable.Rows[i - 1]["pfiner"];
                    coarseG = (y2a - y1a) / Math.Log10(x2a / x1a) * Math.Log10(75 / x1a) + y1a;
                }
            }

            // Each fraction is the difference of cumulative percent finer at its two bounding
            // sizes. With siltcaly 27.38 and fineS 45, fineS is stored as 17.62. A fraction is 0
            // when either boundary was not found.
            if (siltcaly > 0) { selectedrow["siltcaly"] = siltcaly; } else { selectedrow["siltcaly"] = 0; }
            if (siltcaly > 0 & fineS > 0) { selectedrow["fineS"] = fineS - siltcaly; } else { selectedrow["fineS"] = 0; }
            if (fineS > 0 & mediumS > 0) { selectedrow["mediumS"] = mediumS - fineS; } else { selectedrow["mediumS"] = 0; }
            if (coarseS > 0 & mediumS > 0) { selectedrow["coarseS"] = coarseS - mediumS; } else { selectedrow["coarseS"] = 0; }
            if (coarseS > 0 & fineG > 0) { selectedrow["fineG"] = fineG - coarseS; } else { selectedrow["fineG"] = 0; }
            if (coarseG > 0 & fineG > 0) { selectedrow["coarseG"] = coarseG - fineG; } else { selectedrow["coarseG"] = 0; }

            // hydrotable holds the hydrometer points for the chart, with percent finer rescaled
            // onto the whole-sample basis.
            DataTable hydrotable = new DataTable();
            hydrotable.Columns.Add("D", typeof(double));
            hydrotable.Columns.Add("PFiner", typeof(double));
            for (int i = 0; i < Dset.Hydro.Rows.Count; i++)
            {
                // Only readings of this sample with a computed D are taken, and PFiner is then
                // cast, so it must be non-null on those rows.
                if (Dset.Hydro.Rows[i]["sample"].ToString() == sample & Dset.Hydro.Rows[i]["D"] != DBNull.Value)
                {
                    double D = (double)Dset.Hydro.Rows[i]["D"];
                    double PFiner = (double)Dset.Hydro.Rows[i]["PFiner"];
                    // Hydrometer percent finer is relative to the fraction passing 0.075 mm. A
                    // reading of 80% with siltcaly075 at 40 becomes 32%.
                    hydrotable.Rows.Add(new object[] { D, PFiner * siltcaly075 / 100 });
                    before.Rows.Add(new object[] { D, PFiner * siltcaly075 / 100 });
                    hydrostatus = hydrostatus + 1;
                }
            }

            // Interpolates percent finer at 0.002 mm using the same backward pairing. Here the x
            // and y names are swapped: y1 and y2 hold diameters and x1 and x2 hold percent finer.
            for (int i = hydrotable.Rows.Count - 1; i > 0; i--)
            {//clay  
                if ((double)hydrotable.Rows[i]["D"] <= 0.002 & (double)hydrotable.Rows[i - 1]["D"] >= 0.002)
                {
                    double y1 = (double)hydrotable.Rows[i]["D"];
                    double y2 = (double)hydrotable.Rows[i - 1]["D"];
                    double x1 = (double)hydrotable.Rows[i]["PFiner"];
                    double x2 = (double)hydrotable.Rows[i - 1]["PFiner"];
                    clay = (x2 - x1) / Math.Log10(y2 / y1) * Math.Log10(0.002 / y1) + x1;
                }
            }

            // Hydrometer points are added as their own scatter and line pair, so the two tests
            // show as separate curves.
            ScatterSeries scatterseries1 = new ScatterSeries()
            {
                ListenPropertyChange = true,
                ScatterHeight = 10,
                ScatterWidth = 10,
                ItemsSource = hydrotable,
                XBindingPath = "D",
                YBindingPath = "PFiner"
            };
            grainplotchart.Series.Add(scatterseries1);


            LineSeries lineseries1 = new LineSeries()
            {
                ListenPropertyChange = true,
                ItemsSource = hydrotable,
                XBindingPath = "D",
                YBindingPath = "PFiner"
            };
            grainplotchart.Series.Add(lineseries1);
            // Each positive boundary value gets a three-point gray line. It runs from the small
            // left-edge size 0.0001 across at that percent to the boundary size, then down to
            // 0.0001, marking where the curve crosses the boundary.
            if (clay > 0)
            {
                DataTable filler0 = new DataTable();
                filler0.Columns.Add("opening", typeof(double));
                filler0.Columns.Add("PFiner", typeof(double));
                filler0.Rows.Add(new object[] { 0.0001, clay });
                filler0.Rows.Add(new object[] { 0.002, clay });
                filler0.Rows.Add(new object[] { 0.002, 0.0001 });

                LineSeries l0 = new LineSeries()
                {
                    Interior = new SolidColorBrush(Color.FromRgb(127, 127, 127)),
                    ListenPropertyChange = true,
                    ItemsSource = filler0,
                    XBindingPath = "opening",
                    YBindingPath = "PFiner"
                };

                grainplotchart.Series.Add(l0);
            }

            if (siltcaly > 0)
            {
                DataTable filler = new DataTable();
                filler.Columns.Add("opening", typeof(double));
                filler.Columns.Add("PFiner", typeof(double));
                filler.Rows.Add(new object[] { 0.0001, siltcaly });
                filler.Rows.Add(new object[] { 0.075, siltcaly });
                filler.Rows.Add(new object[] { 0.075, 0.0001 });

                LineSeries l1 = new LineSeries()
                {
                    Interior = new SolidColorBrush(Color.FromRgb(127, 127, 127)),
                    ListenPropertyChange = true,
                    ItemsSource = filler,
                    XBindingPath = "opening",
                    YBindingPath = "PFiner"
                };

                grainplotchart.Series.Add(l1);
            }

            if (fineS > 0)
            {
                DataTable filler1 = new DataTable();
                filler1.Columns.Add("opening", typeof(double));
                filler1.Columns.Add("PFiner", typeof(double));
                filler1.Rows.Add(new object[] { 0.0001, fineS });
                filler1.Rows.Add(new object[] { 0.425, fineS });
                filler1.Rows.Add(new object[] { 0.425, 0.0001 });

                LineSeries l2 = new LineSeries()
                {
                    Interior = new SolidColorBrush(Color.FromRgb(127, 127, 127)),
                    ListenPropertyChange = true,
                    ItemsSource = filler1,
                    XBindingPath = "opening",
                    YBindingPath = "PFiner"
                };

                grainplotchart.Series.Add(l2);

            }

            if (mediumS > 0)
            {
                DataTable filler2 = new DataTable();
                filler2.Columns.Add("opening", typeof(double));
                filler2.Columns.Add("PFiner", typeof(double));
                filler2.Rows.Add(new object[] { 0.0001, mediumS });
                filler2.Rows.Add(new object[] { 2, mediumS });
                filler2.Rows.Add(new object[] { 2, 0.0001 });

                LineSeries l3 = new LineSeries()
                {
                    Interior = new SolidColorBrush(Color.FromRgb(127, 127, 127)),
                    ListenPropertyChange = true,
                    ItemsSource = filler2,
                    XBindingPath = "opening",
                    YBindingPath = "PFiner"
                };

                grainplotchart.Series.Add(l3);

            }
            if (coarseS > 0)
            {
                DataTable filler3 = new DataTable();
                filler3.Columns.Add("opening", typeof(double));
                filler3.Columns.Add("PFiner", typeof(double));
                filler3.Rows.Add(new object[] { 0.0001, coarseS });
                filler3.Rows.Add(new object[] { 4.75, coarseS });
                filler3.Rows.Add(new object[] { 4.75, 0.0001 });

                LineSeries l4 = new LineSeries()
                {
                    Interior = new SolidColorBrush(Color.FromRgb(127, 127, 127)),
                    ListenPropertyChange = true,
                    ItemsSource = filler3,
                    XBindingPath = "opening",
                    YBindingPath = "PFiner"
                };

                grainplotchart.Series.Add(l4);

            }
            if (fineG > 0)
            {
                DataTable filler4 = new DataTable();
                filler4.Columns.Add("opening", typeof(double));
                filler4.Columns.Add("PFiner", typeof(double));
                filler4.Rows.Add(new object[] { 0.0001, fineG });
                filler4.Rows.Add(new object[] { 19, fineG });
                filler4.Rows.Add(new object[] { 19, 0.0001 });

                LineSeries l5 = new LineSeries()
                {
                    Interior = new SolidColorBrush(Color.FromRgb(127, 127, 127)),
                    ListenPropertyChange = true,
                    ItemsSource = filler4,
                    XBindingPath = "opening",
                    YBindingPath = "PFiner"
                };
                grainplotchart.Series.Add(l5);

            }
            if (coarseG > 0)
            {
                DataTable filler5 = new DataTable();
                filler5.Columns.Add("opening", typeof(double));
                filler5.Columns.Add("PFiner", typeof(double));
                filler5.Rows.Add(new object[] { 0.0001, coarseG });
                filler5.Rows.Add(new object[] { 75, coarseG });
                filler5.Rows.Add(new object[] { 75, 0.0001 });

                LineSeries l6 = new LineSeries()
                {
                    Interior = new SolidColorBrush(Color.FromRgb(127, 127, 127)),
                    ListenPropertyChange = true,
                    ItemsSource = filler5,
                    XBindingPath = "opening",
                    YBindingPath = "PFiner"
                };
                grainplotchart.Series.Add(l6);
            }


            // clay is written only after the plot, but like the other fractions it falls back to 0
            // when 0.002 mm was not bracketed.
            if (clay > 0) { selectedrow["clay"] = clay; } else { selectedrow["clay"] = 0; }

            // Runs after every series is on grainplotchart and receives the finished chart, its
            // host grid, a 1024 by 500 size and the selected combo.
            addimage(grainplotsamplecombo, "Grain Size", grainplotcharthostgrid, 1024d, 500, "grainsizeimage", grainplotchart);

            // These keep D10, D30 and D60 for the Cu and Cc ratios; 0 means the percentage was not
            // found.
            double d10cu = 0;
            double d30cc = 0;
            double d60cu = 0;


            if (before.Rows.Count == 0) { return; }


            if (d10cu == 0)
            {
                int d10s = 0;
                int d30s = 0;
                int d = 0;
                int d60s = 0;
                // Searches the merged sieve and hydrometer points for the pairs whose percent
                // finer brackets 10, 30, 50 and 60. The d10s, d30s and d60s flags keep the first
                // bracket met from the end of the table, which holds the finest sizes.
                for (int i = before.Rows.Count - 1; i > 0; i--)
                {
                    if ((double)before.Rows[i]["pfiner"] <= 10 & (double)before.Rows[i - 1]["pfiner"] >= 10 & d10s != 1)
                    {
                        double x1a = (double)before.Rows[i]["opening"];
                        double x2a = (double)before.Rows[i - 1]["opening"];
                        double y1a = (double)before.Rows[i]["pfiner"];
                        double y2a = (double)before.Rows[i - 1]["pfiner"];
                        // Log interpolation of size at a target percent. With 0.01 mm at 5% and
                        // 0.1 mm at 15%: 10 lies halfway, so D10 is 0.01 times 10 to the 0.5,
                        // about 0.0316 mm.
                        double d10 = Math.Exp((10 - y1a) / (y2a - y1a) * Math.Log(x2a / x1a) + Math.Log(x1a));
                        d10cu = d10;
                        selectedrow["d10"] = d10;
                        d10s = 1;
                    }
                    if ((double)before.Rows[i]["pfiner"] <= 30 & (double)before.Rows[i - 1]["pfiner"] >= 30 & d30s != 1)
                    {
                        double x1a = (double)before.Rows[i]["opening"];
                        double x2a = (double)before.Rows[i - 1]["opening"];
                        double y1a = (double)before.Rows[i]["pfiner"];
                        double y2a = (double)before.Rows[i - 1]["pfiner"];
                        double d30 = Math.Exp((30 - y1a) / (y2a - y1a) * Math.Log(x2a / x1a) + Math.Log(x1a));
                        d30cc = d30;
                        selectedrow["d30"] = d30;
                        d30s = 1;
                    }
                    if ((double)before.Rows[i]["pfiner"] <= 50 & (double)before.Rows[i - 1]["pfiner"] >= 50)
                    {
                        double x1a = (double)before.Rows[i]["opening"];
                        double x2a = (double)before.Rows[i - 1]["opening"];
                        double y1a = (double)before.Rows[i]["pfiner"];
                        double y2a = (double)before.Rows[i - 1]["pfiner"];
                        double d50 = Math.Exp((50 - y1a) / (y2a - y1a) * Math.Log(x2a / x1a) + Math.Log(x1a));
                        selectedrow["d50"] = d50;
                        d = 1;
                    }
                    if ((double)before.Rows[i]["pfiner"] <= 60 & (double)before.Rows[i - 1]["pfiner"] >= 60 & d60s != 1)
                    {
                        double x1a = (double)before.Rows[i]["opening"];
                        double x2a = (double)before.Rows[i - 1]["opening"];
                        double y1a = (double)before.Rows[i]["pfiner"];
                        double y2a = (double)before.Rows[i - 1]["pfiner"];
                        double d60 = Math.Exp((60 - y1a) / (y2a - y1a) * Math.Log(x2a / x1a) + Math.Log(x1a));
                        d60cu = d60;
                        selectedrow["d60"] = d60;
                        d60s = 1;
                    }
                }

                // A percentage that no pair brackets gets DBNull, so a stale value from an earlier
                // run is cleared rather than kept.
                if (d10s == 0)
                { selectedrow["d10"] = DBNull.Value; }
                if (d30s == 0)
                { selectedrow["d30"] = DBNull.Value; }
                if (d == 0)
                { selectedrow["d50"] = DBNull.Value; }
                if (d60s == 0)
                { selectedrow["d60"] = DBNull.Value; }
            }
            else
            {
                selectedrow["d10"] = DBNull.Value;
                selectedrow["d30"] = DBNull.Value;
                selectedrow["d50"] = DBNull.Value;
                selectedrow["d60"] = DBNull.Value;
            }
            // Cu is D60/D10 and Cc is D30 squared over D10 times D60. With D10 0.0316 and D60 0.5,
            // Cu is about 15.8. Both need the autoclassify setting and positive inputs; otherwise
            // the existing classcu and classcc are left as they were.
            if (JalvaTra.Properties.Settings.Default.autoclassify & d60cu > 0 & d10cu > 0) { selectedrow["classcu"] = d60cu / d10cu; }
            if (JalvaTra.Properties.Settings.Default.autoclassify & d60cu > 0 & d10cu > 0 & d30cc > 0) { selectedrow["classcc"] = (d30cc * d30cc) / (d10cu * d60cu); }
        }

        #endregion grain size plot
    }
}
