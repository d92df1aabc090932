/*
 * Handles the consolidation tab and the borehole grain-size plot, and renders a chart to PNG
 * bytes. Slider and combo changes redraw the consolidation charts through consolidation1chart,
 * consolidation2chart and consolidation3chart, and some of them then call addimage. The grain-size
 * handler works through each sample of the chosen borehole. It reads that sample's sieve and
 * hydrometer rows from Dset and plots both curves. It then interpolates percent finer at fixed
 * sizes and writes the size fractions back into the sample's Samples row. bhaddimage moves a chart
 * into an off-screen white grid, renders it at 300 DPI, stores the PNG in the selected row and
 * returns the chart to its host.
 */
using Microsoft.Win32;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using UnitsNet;
using UnitsNet.Units;

namespace JalvaTra
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Redraws chart 3 before chart 1, then passes the redrawn cons1chart to addimage under the
        /// "const90" name.
        /// </summary>
        private void cons1slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            consolidation3chart();
            consolidation1chart();
            addimage(conscombo, "const90", const90grid, 500, 500, "cons1chartimage", cons1chart);
        }
        private void conscombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected row's sample, loading and p together pick out one loading step of the
            // consolidation data.
            DataRowView cmb = conscombo.SelectedItem as DataRowView;/////////////////////Cv 90/////////////////////
            if (cmb == null){return;}
            string sample = cmb["sample"].ToString();
            string loading = cmb["loading"].ToString();
            double P = Convert.ToDouble(cmb["p"].ToString());
            // The RowState test comes first in the same && so deleted rows are skipped before any
            // field is read, because reading a field of a deleted row throws. The p match compares
            // the ToString forms of the two doubles, so values count as equal only when they
            // format identically.
            var VerVSsqrtT = Dset.consolidation.AsEnumerable().Where(row => row.RowState != DataRowState.Deleted && row.Field<string>("sample") == sample).Where(row => row.Field<double>("p").ToString() == P.ToString()).Where(row => row.Field<string>("loading") == loading).Select(row => new { t = row.Field<double>("t"), verticaldialread = row.Field<double>("verticaldialread") });
            DataTable Newtable = new DataTable();
            Newtable.Columns.Add("t", typeof(double));
            Newtable.Columns.Add("verticaldialread", typeof(double));
            foreach (var z in VerVSsqrtT)
            {
                Newtable.Rows.Add(new object[] { z.t, z.verticaldialread });
            }
            // The number of readings in this loading step becomes the maximum of both sliders. The
            // secondary slider is moved to the end, so by default the whole range is selected. In
            // WPF, changing a slider's Value raises its ValueChanged, so this can already redraw
            // charts 2 and 3 before the calls below.
            int numberofrows = Newtable.Rows.Count;
            cons2sliderprimary.Maximum = numberofrows;
            cons2slidersecondary.Maximum = numberofrows;
            cons2slidersecondary.Value = numberofrows;
            consolidation1chart();
            consolidation2chart();
            consolidation3chart();
        }
        /// <summary>
        /// The primary and secondary handlers share one body: redraw chart 2, pass cons2chart to
        /// addimage under "const50", then redraw chart 3.
        /// </summary>
        private void cons2sliderprimary_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            consolidation2chart();
            addimage(conscombo, "const50", const50grid, 500, 500, "cons2chartimage", cons2chart);
            consolidation3chart();
        }
        private void cons2slidersecondary_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            consolidation2chart();
            addimage(conscombo, "const50", const50grid, 500, 500, "cons2chartimage", cons2chart);
            consolidation3chart();
        }
        private void cons3addimage_Click(object sender, RoutedEventArgs e)
        {
            addimage(conssamplecombo, "Consolidation e vs p", cons3charthostgrid, 500, 500, "cons3chartimage", cons3chart);
        }
        private void cons4addimage_Click(object sender, RoutedEventArgs e)
        {
            addimage(conssamplecombo, "Consolidation cv vs p", cons4charthostgrid, 500, 500, "cons4chartimage", cons4chart);
        }
        /// <summary>
        /// Only the add-image button for the chart on the visible tab is enabled, and the t90 tab
        /// disables both. A selection matching none of the three tabs leaves the buttons as they
        /// were.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (constab.SelectedItem == constabt90) { cons3addimage.IsEnabled = false; cons4addimage.IsEnabled = false; }
            if (constab.SelectedItem == constabe) { cons3addimage.IsEnabled = true; cons4addimage.IsEnabled = false; }
            if (constab.SelectedItem == constabcv) { cons3addimage.IsEnabled = false; cons4addimage.IsEnabled = true; }
        }
        private void classify1_Click(object sender, RoutedEventArgs e)
        {
            classify();
        }
        private void plDel_Click(object sender, RoutedEventArgs e)
        {
            // Deletes the row under the data grid's current cell. With no row there, nothing is
            // deleted, but AcceptChanges still runs and commits every pending change in PL, not
            // only this deletion.
            DataGridCellInfo cell = pllist.CurrentCell;
            DataRowView rv = cell.Item as DataRowView;
            if (rv != null)
            {
                rv.Row.Delete();
            }
            Dset.PL.AcceptChanges();
        }
        private void bhgrainsizeplotC_Click(object sender, RoutedEventArgs e)
        {

            DataRowView cmb = bhgrainplotbhcombo.SelectedItem as DataRowView;
            // Without a chosen borehole the handler stops here and the chart keeps its earlier
            // series.
            if (cmb == null) { MessageBox.Show("Please select a borehole"); return; }/////////////////////
            string bh = cmb["BH"].ToString();

            // Clearing the series makes each click replace the earlier plot instead of adding to
            // it.
            bhgrainplotchart.Series.Clear();
            // Every Samples row whose BH matches is processed, and each one adds a sieve series
            // and a hydrometer series to the chart.
            foreach (DataRow row in Dset.Samples.Rows)
            {
                if (row["BH"].ToString() == bh)
                {
                    string sample = row["sample"].ToString();

                    // Each P value is the percent finer at one size: P75 at 0.075, P425 at 0.425,
                    // P2mm at 2, P475 at 4.75, P19 at 19 and PSilt at 75. A value of 0 means the
                    // size was not bracketed by the data. PS75 is the percent finer at 0.075 that
                    // is later used to scale the hydrometer curve.
                    double PS75 = 0;
                    double P2mm = 0;
                    double P75 = 0;
                    double P425 = 0;
                    double P19 = 0;
                    double P475 = 0;
                    double PClay = 0;
                    double PSilt = 0;


                    DataTable sieve = new DataTable();
                    sieve.Columns.Add("opening", typeof(double));
                    sieve.Columns.Add("pfiner", typeof(double));

                    // Sieve rows are copied in their Sievetest order, and rows with a null pfiner
                    // are skipped. A reading taken exactly at 0.075 seeds PS75.
                    for (int j = 0; j < Dset.Sievetest.Rows.Count; j++)
                    {
                        if (Dset.Sievetest.Rows[j]["sample"].ToString() == sample & Dset.Sievetest.Rows[j]["pfiner"] != DBNull.Value)
                        {
                            double opening = (double)Dset.Sievetest.Rows[j]["opening"];
                            double pfiner = (double)Dset.Sievetest.Rows[j]["pfiner"];
                            sieve.Rows.Add(new object[] { opening, pfiner });
                            if(opening == 0.075) {PS75 = pfiner; }
                        }
                    }

                    LineSeries bhgrainplotsievelineseries = new LineSeries();
                    bhgrainplotsievelineseries.ListenPropertyChange = true;
                    bhgrainplotsievelineseries.StrokeThickness = 2;
                    bhgrainplotsievelineseries.Label = sample + ",Sieve";
                    bhgrainplotsievelineseries.ItemsSource = sieve;
                    bhgrainplotsievelineseries.XBindingPath = "opening";
                    bhgrainplotsievelineseries.YBindingPath = "pfiner";
                    bhgrainplotchart.Series.Add(bhgrainplotsievelineseries);


                    // The loop walks backward over adjacent pairs (s-1, s) and looks for row s at
                    // or below a target size and row s-1 at or above it, which assumes openings
                    // are listed in descending order. Percent finer is interpolated linearly
                    // against log10 of the opening. Example: a=0.15 at 40% and b=0.063 at 20% give
                    // (40-20)/log10(2.381)*log10(1.190)+20, which is about 24.0 at 0.075. With
                    // fewer than two rows nothing is interpolated and every value stays 0. If
                    // several pairs bracket a target, the pair with the smallest s, found last,
                    // wins.
                    for (int s = sieve.Rows.Count-1; s > 0; s--) 
                    {
                        if ((double)sieve.Rows[s]["opening"] <= 0.075 && (double)sieve.Rows[s - 1]["opening"] >= 0.075)
                        {
                            double b = (double)sieve.Rows[s]["opening"]; double a = (double)sieve.Rows[s - 1]["opening"]; double Pb = (double)sieve.Rows[s]["pfiner"];
                            P75 = ((double)sieve.Rows[s - 1]["pfiner"] - Pb) / Math.Log10(a / b) * Math.Log10(0.075 / b) + Pb;
                            // The interpolated 0.075 value replaces any exact reading taken in the
                            // copy loop.
                            PS75 = P75;
                        }
                        if ((double)sieve.Rows[s]["opening"] <= 0.425 && (double)sieve.Rows[s - 1]["opening"] >= 0.425)
                        {
                            double b = (double)sieve.Rows[s]["opening"]; double a = (double)sieve.Rows[s - 1]["opening"]; double Pb = (double)sieve.Rows[s]["pfiner"];
                            P425 = ((double)sieve.Rows[s - 1]["pfiner"] - Pb) / Math.Log10(a / b) * Math.Log10(0.425 / b) + Pb;
                        }
                        if ((double)sieve.Rows[s]["opening"] <= 2 && (double)sieve.Rows[s - 1]["opening"] >= 2)
                        {
                            double b = (double)sieve.Rows[s]["opening"]; double a = (double)sieve.Rows[s - 1]["opening"]; double Pb = (double)sieve.Rows[s]["pfiner"];
                            P2mm = ((double)sieve.Rows[s - 1]["pfiner"] - Pb) / Math.Log10(a / b) * Math.Log10(2 / b) + Pb;
                        }
                        if ((double)sieve.Rows[s]["opening"] <= 4.75 && (double)sieve.Rows[s - 1]["opening"] >= 4.75)
                        {
                            double b = (double)sieve.Rows[s]["opening"]; double a = (double)sieve.Rows[s - 1]["opening"]; double Pb = (double)sieve.Rows[s]["pfiner"];
                            P475 = ((double)sieve.Rows[s - 1]["pfiner"] - Pb) / Math.Log10(a / b) * Math.Log10(4.75 / b) + Pb;
                        }
                        if ((double)sieve.Rows[s]["opening"] <= 19 && (double)sieve.Rows[s - 1]["opening"] >= 19)
                        {
                            double b = (double)sieve.Rows[s]["opening"]; double a = (double)sieve.Rows[s - 1]["opening"]; double Pb = (double)sieve.Rows[s]["pfiner"];
                           P19 = ((double)sieve.Rows[s - 1]["pfiner"] - Pb) / Math.Log10(a / b) * Math.Log10(19 / b) + Pb;
                        }
                        if ((double)sieve.Rows[s]["opening"] <= 75 && (double)sieve.Rows[s - 1]["opening"] >= 75)
                        {
                            double b = (double)sieve.Rows[s]["opening"]; double a = (double)sieve.Rows[s - 1]["opening"]; double Pb = (double)sieve.Rows[s]["pfiner"];
                            PSilt = ((double)sieve.Rows[s - 1]["pfiner"] - Pb) / Math.Log10(a / b) * Math.Log10(75 / b) + Pb;
                        }
                    }
                    // Each fraction is the difference of two cumulative percents finer, for
                    // example fineS = P425 - P75, so 60 - 24 gives 36. A fraction is written as 0
                    // when either bound is 0 or below, meaning it was not found. siltcaly holds
                    // the whole percent finer than 0.075.
                    if (P75 > 0) { row["siltcaly"] = P75;} else { row["siltcaly"] = 0; }                    
                    if (P75 > 0 & P425 > 0) { row["fineS"] = P425 - P75; } else { row["fineS"] = 0; }
                    if (P425 > 0 & P2mm > 0) { row["mediumS"] = P2mm - P425; } else { row["mediumS"] = 0; }                    
                    if (P475 > 0 & P2mm > 0) { row["coarseS"] = P475 - P2mm; } else { row["coarseS"] = 0; }                   
                    if (P475 > 0 & P19 > 0) { row["fineG"] = P19 - P475; } else { row["fineG"] = 0; }                    
                    if (PSilt > 0 & P19 > 0) { row["coarseG"] = PSilt - P19; } else { row["coarseG"] = 0; }

                    // Hydrometer percents are scaled by PS75/100 to express them as a percent of
                    // the whole sample. For example, 80% with PS75 = 24 becomes 19.2. If PS75
                    // stayed 0, every hydrometer point becomes 0 and no clay value is found.
                    DataTable hydrometer = new DataTable();
                    hydrometer.Columns.Add("D", typeof(double));
                    hydrometer.Columns.Add("PFiner", typeof(double));
                    for (int k = 0; k < Dset.Hydro.Rows.Count; k++)
                    {
                        if (Dset.Hydro.Rows[k]["sample"].ToString() == sample & Dset.Hydro.Rows[k]["D"] != DBNull.Value)
                        {
                            double d = (double)Dset.Hydro.Rows[k]["D"];
                            double pfiner = (double)Dset.Hydro.Rows[k]["PFiner"];
                            hydrometer.Rows.Add(new object[] { d, pfiner * PS75 / 100 });
                        }
                    }

                    // This uses the same backward, log-linear bracketing as the sieve loop,
                    // applied to diameter D at 0.002, and assumes D is in descending order.
                    for (int o = hydrometer.Rows.Count - 1; o > 0; o--)
                    {
                        if ((double)hydrometer.Rows[o]["D"] <= 0.002 && (double)hydrometer.Rows[o-1]["D"] >= 0.002)
                        {
                            double d = (double)hydrometer.Rows[o]["D"]; double a = (double)hydrometer.Rows[o - 1]["D"]; double Pd = (double)hydrometer.Rows[o]["PFiner"];
                            PClay = ((double)hydrometer.Rows[o - 1]["PFiner"] - Pd) / Math.Log10(a / d) * Math.Log10(0.002 / d) + Pd;
                        }
                    }


                        // The hydrometer series takes the sieve series' Interior and a thinner
                        // stroke, so the two curves of one sample can be told apart by thickness.
                        LineSeries hydrometerlineseries = new LineSeries();
                    hydrometerlineseries.ListenPropertyChange = true;
                    hydrometerlineseries.Interior = bhgrainplotsievelineseries.Interior;
                    hydrometerlineseries.StrokeThickness = 1;
                    hydrometerlineseries.Label = sample + ",Hydrometer";
                    hydrometerlineseries.ItemsSource = hydrometer;
                    hydrometerlineseries.XBindingPath = "D";
                    hydrometerlineseries.YBindingPath = "PFiner";
                    bhgrainplotchart.Series.Add(hydrometerlineseries);
                    // Clay is written only after the hydrometer table exists, and it is 0 when
                    // 0.002 is not bracketed.
                    if (PClay > 0) { row["clay"] = PClay; } else { row["clay"] = 0; }
                }
            }
            bhgrainplotchart.Header = bh;

            // The band boundaries on the size axis match the interpolation targets used above, so
            // each labelled band spans one stored fraction.
            ChartMultiLevelLabel ClayLabel = new ChartMultiLevelLabel();
            ClayLabel.Text = "Clay";
            ClayLabel.Start = 0.0001;
            ClayLabel.End = 0.002;

            ChartMultiLevelLabel SiltLabel = new ChartMultiLevelLabel();
            SiltLabel.Text = "Silt";
            SiltLabel.Start = 0.002;
            SiltLabel.End = 0.075;

            ChartMultiLevelLabel fineSLabel = new ChartMultiLevelLabel();
            fineSLabel.Text = "Fine Sand";
            fineSLabel.Start = 0.075;
            fineSLabel.End = 0.425;

            ChartMultiLevelLabel mediumSLabel = new ChartMultiLevelLabel();
            mediumSLabel.Text = "Med. Sand";
            mediumSLabel.Start = 0.425;
            mediumSLabel.End = 2;

            ChartMultiLevelLabel coarseSLabel = new ChartMultiLevelLabel();
            coarseSLabel.Text = "Coarse Sand";
            coarseSLabel.Start = 2;
            coarseSLabel.End = 4.75;

            ChartMultiLevelLabel fineGLabel = new ChartMultiLevelLabel();
            fineGLabel.Text = "Fine Gravel";
            fineGLabel.Start = 4.75;
            fineGLabel.End = 19;

            ChartMultiLevelLabel coarseGLabel = new ChartMultiLevelLabel();
            coarseGLabel.Text = "Coarse Gravel";
            coarseGLabel.Start = 19;
            coarseGLabel.End = 75;

            // The band labels of an earlier plot are cleared before this set is added.
            bhgrainplotdaxis.MultiLevelLabels.Clear();
            bhgrainplotdaxis.MultiLevelLabels.Add(ClayLabel);
            bhgrainplotdaxis.MultiLevelLabels.Add(SiltLabel);
            bhgrainplotdaxis.MultiLevelLabels.Add(fineSLabel);
            bhgrainplotdaxis.MultiLevelLabels.Add(mediumSLabel);
            bhgrainplotdaxis.MultiLevelLabels.Add(coarseSLabel);
            bhgrainplotdaxis.MultiLevelLabels.Add(fineGLabel);
            bhgrainplotdaxis.MultiLevelLabels.Add(coarseGLabel);

        }
        /// <summary>
        /// Renders chart into the byte column bhchartcolumnname of the row selected in bhcombobox.
        /// Nothing happens when no row is selected.
        /// </summary>
        public void bhaddimage(ComboBoxAdv bhcombobox, Grid hostgrid, double width, double height, string bhchartcolumnname, SfChart chart)
        {
            DataRowView cmb = bhcombobox.SelectedItem as DataRowView;
            if (cmb == null) { return; }
            // At 300 DPI the scale is 300/96 = 3.125, so a 500 by 500 request becomes a 1562 by
            // 1562 pixel bitmap after truncation.
            int DPI = 300;
            double scale = DPI / 96.0;
            // A WPF element can have only one parent, so the chart is taken out of its host grid
            // before it is placed in the temporary container.
            hostgrid.Children.Remove(chart);
            var container = new Grid { Background = new SolidColorBrush(System.Windows.Media.Colors.White), Height = height, Width = width };
            container.Children.Add(chart);
            // The container is not part of any window, so Measure and Arrange are needed to give
            // it and the chart a layout. Without them the chart would render at zero size.
            container.Measure(new System.Windows.Size(container.Width, container.Height));
            container.Arrange(new Rect(0, 0, container.Width, container.Height));
            container.UpdateLayout();
            var bitmap = new RenderTargetBitmap((int)(width * scale), (int)(height * scale), DPI, DPI, PixelFormats.Pbgra32);
            bitmap.Render(container);
            using (var stream = new MemoryStream())
            {
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmap));
                encoder.Save(stream);
                byte[] bytes = stream.ToArray();
                stream.Dispose();
                // The PNG bytes are stored in the selected row's column through the DataRowView.
                cmb[bhchartcolumnname] = bytes;
            }
            // The chart is detached from the container and added back to its host grid, which
            // places it after any other children of that grid.
            container.Children.Remove(chart);
            hostgrid.Children.Add(chart);
        }
    }
}
