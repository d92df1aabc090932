/*
 * Draws a grain-size chart for the sample picked in the combo, and handles the toolbar layout, row
 * deletes in the two shear grids and the two selection combos. grainsizechart copies the sample's
 * sieve rows from Dset into a local table and plots them. It then interpolates percent finer at
 * fixed openings on a log scale, and at 0.002 in the hydrometer rows, which it first scales by the
 * sieve value at 0.075. Each positive result gets a grey L-shaped guide line. The sample combo
 * redraws this chart, and the shear combo redraws its own chart and sets the DirectShear column
 * defaults from the selected row.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Data;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using Syncfusion.UI.Xaml.Charts;


namespace JalvaTra
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        //Grain size function..............
        public void grainsizechart()
        {
            // Every call rebuilds the chart from nothing. Because of this, the early returns below
            // leave it with no series and a blank header.
            this.grainplotchart.Series.Clear();
            this.grainplotchart.Header = "";

            // Each value stays 0 unless a bracketing pair of rows is found, and the guide-line
            // blocks at the end test for > 0. So 0 means no line. zet holds only the interpolated
            // 0.075 value, while D75 can also come from an exact sieve match.
            double D75, D425, D19, D475, Dgrav, D02, D002, zet;
            D75 = D425 = D19 = D475 = Dgrav = D02 = D002 = zet = 0;

            string speciman;
            DataRowView selectedBH = this.grainplotsamplecombo.SelectedItem as DataRowView;
            // With no selection the method stops, and the chart stays cleared.
            if (selectedBH == null)
            {
                return;
            }
            else
            {
                // This sample name filters both the Sievetest rows and the Hydro rows.
                speciman = selectedBH["sample"].ToString();

                DataTable sieved = new DataTable();
                sieved.Columns.Add("opening", typeof(Double));
                sieved.Columns.Add("pfiner", typeof(Double));
                // Rows are kept in table order. The search loop below only finds a bracket where
                // the earlier row has the larger opening, so the order of Sievetest matters.
                for (int he = 0; he < Dset.Sievetest.Rows.Count; he++)
                {
                    if ((Dset.Sievetest.Rows[he]["sample"].ToString() == speciman) & (Dset.Sievetest.Rows[he]["pfiner"] != System.DBNull.Value))
                    {
                        Double oprn, per;
                        oprn = Convert.ToDouble(Dset.Sievetest.Rows[he]["opening"]);
                        per = Convert.ToDouble(Dset.Sievetest.Rows[he]["pfiner"]);
                        sieved.Rows.Add(Convert.ToDouble(oprn), Convert.ToDouble(per));
                        // This sets D75 from an exact 0.075 row. An interpolated bracket below
                        // overwrites it, and the hydrometer scaling uses whichever value ends up
                        // in D75.
                        if (oprn == 0.075)
                        {
                            D75 = per;
                        }
                    }
                }
                // With no usable sieve rows the hydrometer part is skipped as well, and the chart
                // stays empty.
                if (sieved.Rows.Count == 0)
                {
                    return;
                }

                // The scatter and the line bind the same table, so the markers sit on the
                // connecting curve.
                ScatterSeries scatter = new ScatterSeries();
                scatter.ListenPropertyChange = true;
                scatter.ScatterHeight = 10;
                scatter.ScatterWidth = 10;
                scatter.ItemsSource = sieved;
                scatter.XBindingPath = "opening";
                scatter.YBindingPath = "pfiner";
                this.grainplotchart.Series.Add(scatter);

                LineSeries line = new LineSeries();
                line.ListenPropertyChange = true;
                line.ItemsSource = sieved;
                line.XBindingPath = "opening";
                line.YBindingPath = "pfiner";
                this.grainplotchart.Series.Add(line);
                this.grainplotchart.Header = speciman;

                // This walks from the last row back to index 1 and compares each row with the one
                // before it. When several pairs bracket the same opening, the pair with the
                // smallest index is found last and wins. Worked case for 0.075: p1 = 0.15 at 40%
                // and p2 = 0.06 at 20%. log10(0.075/0.06) / log10(0.15/0.06) = 0.0969 / 0.3979 =
                // 0.2435, so the result is 20 + 20 × 0.2435 ≈ 24.87.
                for (int n = sieved.Rows.Count - 1; n > 0; n--)
                {
                    if (Convert.ToDouble(sieved.Rows[n]["opening"]) <= 0.075 & Convert.ToDouble(sieved.Rows[n - 1]["opening"]) >= 0.075)
                    {
                        Double p2, p1, P2;
                        p2 = Convert.ToDouble(sieved.Rows[n]["opening"]);
                        p1 = Convert.ToDouble(sieved.Rows[n - 1]["opening"]);
                        P2 = Convert.ToDouble(sieved.Rows[n]["pfiner"]);
                        zet=((Convert.ToDouble(sieved.Rows[n - 1]["pfiner"]) - P2) / Math.Log10(p1 / p2) * Math.Log10(0.075 / p2) + P2);
                        // The interpolated value replaces any exact-match D75, and zet keeps a
                        // copy for the 0.075 guide line.
                        D75 = zet;
                    }
                    // The same log interpolation is repeated at 0.425, 2, 4.75, 19 and 75. Each
                    // block writes only its own variable, and a bracket that matches none of them
                    // changes nothing.
                    if (Convert.ToDouble(sieved.Rows[n]["opening"]) <= 0.425 & Convert.ToDouble(sieved.Rows[n - 1]["opening"]) >= 0.425)
                    {
                        Double p2, p1, P2;
                        p2 = Convert.ToDouble(sieved.Rows[n]["opening"]);
                        p1 = Convert.ToDouble(sieved.Rows[n - 1]["opening"]);
                        P2 = Convert.ToDouble(sieved.Rows[n]["pfiner"]);
                        D425=((Convert.ToDouble(sieved.Rows[n - 1]["pfiner"]) - P2) / Math.Log10(p1 / p2) * Math.Log10(0.425 / p2) + P2);
                    }
                    if (Convert.ToDouble(sieved.Rows[n]["opening"]) <= 2 & Convert.ToDouble(sieved.Rows[n - 1]["opening"]) >= 2)
                    {
                        Double p2, p1, P2;
                        p2 = Convert.ToDouble(sieved.Rows[n]["opening"]);
                        p1 = Convert.ToDouble(sieved.Rows[n - 1]["opening"]);
                        P2 = Convert.ToDouble(sieved.Rows[n]["pfiner"]);
                        D02=((Convert.ToDouble(sieved.Rows[n - 1]["pfiner"]) - P2) / Math.Log10(p1 / p2) * Math.Log10(2 / p2) + P2);
                    }
                    if (Convert.ToDouble(sieved.Rows[n]["opening"]) <= 4.75 & Convert.ToDouble(sieved.Rows[n - 1]["opening"]) >= 4.75)
                    {
                        Double p2, p1, P2;
                        p2 = Convert.ToDouble(sieved.Rows[n]["opening"]);
                        p1 = Convert.ToDouble(sieved.Rows[n - 1]["opening"]);
                        P2 = Convert.ToDouble(sieved.Rows[n]["pfiner"]);
                        D475=((Convert.ToDouble(sieved.Rows[n - 1]["pfiner"]) - P2) / Math.Log10(p1 / p2) * Math.Log10(4.75 / p2) + P2);
                    }
                    if (Convert.ToDouble(sieved.Rows[n]["opening"]) <= 19.0 & Convert.ToDouble(sieved.Rows[n - 1]["opening"]) >= 19.0)
                    {
                        Double p2, p1, P2;
                        p2 = Convert.ToDouble(sieved.Rows[n]["opening"]);
                        p1 = Convert.ToDouble(sieved.Rows[n - 1]["opening"]);
                        P2 = Convert.ToDouble(sieved.Rows[n]["pfiner"]);
                        D19=((Convert.ToDouble(sieved.Rows[n - 1]["pfiner"]) - P2) / Math.Log10(p1 / p2) * Math.Log10(19 / p2) + P2);
                    }
                    if (Convert.ToDouble(sieved.Rows[n]["opening"]) <= 75 & Convert.ToDouble(sieved.Rows[n - 1]["opening"]) >= 75)
                    {
                        Double p2, p1, P2;
                        p2 = Convert.ToDouble(sieved.Rows[n]["opening"]);
                        p1 = Convert.ToDouble(sieved.Rows[n - 1]["opening"]);
                        P2 = Convert.ToDouble(sieved.Rows[n]["pfiner"]);
                        Dgrav=((Convert.ToDouble(sieved.Rows[n - 1]["pfiner"]) - P2) / Math.Log10(p1 / p2) * Math.Log10(75 / p2) + P2);
                    }
                }
            }

            // The hydrometer table uses the column names D and PFiner. These differ from the sieve
            // table's names, and the bindings below match them.
            DataTable pipette = new DataTable();
            pipette.Columns.Add("D", typeof(Double));
            pipette.Columns.Add("PFiner", typeof(Double));
            for (int he = 0; he < Dset.Hydro.Rows.Count; he++)
            {
                if ((Dset.Hydro.Rows[he]["sample"].ToString() == speciman) & (Dset.Hydro.Rows[he]["D"] != System.DBNull.Value) & (Dset.Hydro.Rows[he]["PFiner"] != System.DBNull.Value))
                {
                    Double oprn, per;
                    oprn = Convert.ToDouble(Dset.Hydro.Rows[he]["D"]);
                    per = Convert.ToDouble(Dset.Hydro.Rows[he]["PFiner"]);
                    // Hydrometer percent finer is rescaled by the sieve percent finer at 0.075.
                    // For example, 80% with D75 = 40 plots at 32. If D75 stayed 0, every
                    // hydrometer point plots at 0 and D002 cannot come out positive.
                    pipette.Rows.Add(Convert.ToDouble(oprn), Convert.ToDouble(per * D75 / 100));
                }
            }
            // A sample with no hydrometer rows gets empty hydrometer series and still gets the
            // sieve reference lines.
            for (int n = pipette.Rows.Count - 1; n > 0; n--)
            {
                // This is the same backward bracket search, run on the D column at 0.002. It needs
                // at least two hydrometer rows.
                if (Convert.ToDouble(pipette.Rows[n]["D"]) <= 0.002 & Convert.ToDouble(pipette.Rows[n - 1]["D"]) >= 0.002)
                {
                    Double p2, p1, P2;
                    p2 = Convert.ToDouble(pipette.Rows[n]["D"]);
                    p1 = Convert.ToDouble(pipette.Rows[n - 1]["D"]);
                    P2 = Convert.ToDouble(pipette.Rows[n]["PFiner"]);
                    D002=((Convert.ToDouble(pipette.Rows[n - 1]["PFiner"]) - P2) / Math.Log10(p1 / p2) * Math.Log10(0.002 / p2) + P2);
                }
            }

            // The hydrometer scatter and line are added even when the table is empty.
            ScatterSeries scatter1 = new ScatterSeries();
            scatter1.ListenPropertyChange = true;
            scatter1.ScatterHeight = 10;
            scatter1.ScatterWidth = 10;
            scatter1.ItemsSource = pipette;
            scatter1.XBindingPath = "D";
            scatter1.YBindingPath = "PFiner";
            this.grainplotchart.Series.Add(scatter1);

            LineSeries line1 = new LineSeries();
            line1.ListenPropertyChange = true;
            line1.ItemsSource = pipette;
            line1.XBindingPath = "D";
            line1.YBindingPath = "PFiner";
            this.grainplotchart.Series.Add(line1);

            // Each guide table is three points forming an L shape. It runs across from x = 0.0001
            // at the interpolated percent to the opening, then down to y = 0.0001. For example,
            // D002 = 12 draws (0.0001, 12), (0.002, 12), (0.002, 0.0001).
            if (D002 > 0)
            {
                DataTable fines = new DataTable();
                fines.Columns.Add("opening", typeof(Double));
                fines.Columns.Add("PFiner", typeof(Double));
                fines.Rows.Add(0.0001, D002);
                fines.Rows.Add(0.002, D002);
                fines.Rows.Add(0.002, 0.0001);
                LineSeries line2 = new LineSeries();
                line2.Interior = new SolidColorBrush(Color.FromRgb(127, 127, 127));
                line2.ListenPropertyChange = true;
                line2.ItemsSource = fines;
                line2.XBindingPath = "opening";
                line2.YBindingPath = "PFiner";
                this.grainplotchart.Series.Add(line2);
            }
            // This tests zet rather than D75. So a D75 that came only from an exact 0.075 row,
            // with no bracket, gets no guide line.
            if (zet > 0)
            {
                DataTable fines = new DataTable();
                fines.Columns.Add("opening", typeof(Double));
                fines.Columns.Add("PFiner", typeof(Double));
                fines.Rows.Add(0.0001, zet);
                fines.Rows.Add(0.075, zet);
                fines.Rows.Add(0.075, 0.0001);
                LineSeries line2 = new LineSeries();
                line2.Interior = new SolidColorBrush(Color.FromRgb(127, 127, 127));
                line2.ListenPropertyChange = true;
                line2.ItemsSource = fines;
                line2.XBindingPath = "opening";
                line2.YBindingPath = "PFiner";
                this.grainplotchart.Series.Add(line2);
            }
            // The blocks from here to the end repeat the same L-shaped guide for 0.425, 2, 4.75,
            // 19 and 75. Each one uses its own variable and is skipped when that value is 0 or
            // negative.
            if (D425 > 0)
            {
                DataTable fines = new DataTable();
                fines.Columns.Add("opening", typeof(Double));
                fines.Columns.Add("PFiner", typeof(Double));
                fines.Rows.Add(0.0001, D425);
                fines.Rows.Add(0.425, D425);
                fines.Rows.Add(0.425, 0.0001);
                LineSeries line2 = new LineSeries();
                line2.Interior = new SolidColorBrush(Color.FromRgb(127, 127, 127));
                line2.ListenPropertyChange = true;
                line2.ItemsSource = fines;
                line2.XBindingPath = "opening";
                line2.YBindingPath = "PFiner";
                this.grainplotchart.Series.Add(line2);
            }
            if (D02 > 0)
            {
                DataTable fines = new DataTable();
                fines.Columns.Add("opening", typeof(Double));
                fines.Columns.Add("PFiner", typeof(Double));
                fines.Rows.Add(0.0001, D02);
                fines.Rows.Add(2, D02);
                fines.Rows.Add(2, 0.0001);
                LineSeries line2 = new LineSeries();
                line2.Interior = new SolidColorBrush(Color.FromRgb(127, 127, 127));
                line2.ListenPropertyChange = true;
                line2.ItemsSource = fines;
                line2.XBindingPath = "opening";
                line2.YBindingPath = "PFiner";
                this.grainplotchart.Series.Add(line2);
            }
            if (D475 > 0)
            {
                DataTable fines = new DataTable();
                fines.Columns.Add("opening", typeof(Double));
                fines.Columns.Add("PFiner", typeof(Double));
                fines.Rows.Add(0.0001, D475);
                fines.Rows.Add(4.75, D475);
                fines.Rows.Add(4.75, 0.0001);
                LineSeries line2 = new LineSeries();
                line2.Interior = new SolidColorBrush(Color.FromRgb(127, 127, 127));
                line2.ListenPropertyChange = true;
                line2.ItemsSource = fines;
                line2.XBindingPath = "opening";
                line2.YBindingPath = "PFiner";
                this.grainplotchart.Series.Add(line2);
            }
            if (D19 > 0)
            {
                DataTable fines = new DataTable();
                fines.Columns.Add("opening", typeof(Double));
                fines.Columns.Add("PFiner", typeof(Double));
                fines.Rows.Add(0.0001, D19);
                fines.Rows.Add(19, D19);
                fines.Rows.Add(19, 0.0001);
                LineSeries line2 = new LineSeries();
                line2.Interior = new SolidColorBrush(Color.FromRgb(127, 127, 127));
                line2.ListenPropertyChange = true;
                line2.ItemsSource = fines;
                line2.XBindingPath = "opening";
                line2.YBindingPath = "PFiner";
                this.grainplotchart.Series.Add(line2);
            }
            // This is the last guide, at opening 75. Series are added in this fixed order after
            // the data series.
            if (Dgrav > 0)
            {
                DataTable fines = new DataTable();
                fines.Columns.Add("opening", typeof(Double));
                fines.Columns.Add("PFiner", typeof(Double));
                fines.Rows.Add(0.0001, Dgrav);
                fines.Rows.Add(75, Dgrav);
                fines.Rows.Add(75, 0.0001);
                LineSeries line2 = new LineSeries();
                line2.Interior = new SolidColorBrush(Color.FromRgb(127, 127, 127));
                line2.ListenPropertyChange = true;
                line2.ItemsSource = fines;
                line2.XBindingPath = "opening";
                line2.YBindingPath = "PFiner";
                this.grainplotchart.Series.Add(line2);
            }
        }

        /// <summary>
        /// This hides the template part named OverflowGrid and zeroes the margin of
        /// MainPanelBorder. The null checks let a template without those named parts pass
        /// unchanged.
        /// </summary>
        private void ToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            ToolBar toolBar = sender as ToolBar;
            var overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
            if (overflowGrid != null)
            {
                overflowGrid.Visibility = Visibility.Collapsed;
            }
            var mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar) as FrameworkElement;
            if (mainPanelBorder != null)
            {
                mainPanelBorder.Margin = new Thickness();
            }
        }

        private void DshearDel_Click(object sender, RoutedEventArgs e)
        {
            // This picks the row under the grid's current cell. A current cell that isn't on a
            // DataRowView, such as the new-item row, gives null and nothing is deleted.
            DataRowView currentRow = this.directgrid.CurrentCell.Item as DataRowView;
            if (currentRow != null)
            {
                currentRow.Row.Delete();
            }
            // AcceptChanges turns the Deleted row into a removal from the table. It also commits
            // every other pending edit in Dset, and it runs even when nothing was deleted.
            Dset.Dshear.AcceptChanges();
            Dset.AcceptChanges();
        }

        private void DirectshearDel_Click(object sender, RoutedEventArgs e)
        {
            // This works the same way as the Dshear delete, but on directsheargrid and the
            // DirectShear table.
            DataRowView currentRow = this.directsheargrid.CurrentCell.Item as DataRowView;
            if (currentRow != null)
            {
                currentRow.Row.Delete();
            }
            Dset.DirectShear.AcceptChanges();
            Dset.AcceptChanges();
        }
        private void grainplotsamplecombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The chart is rebuilt on every selection change, including a change to no selection,
            // which leaves it cleared.
            grainsizechart();
        }

        private void dshearcombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The chart is redrawn before the null check, so it also refreshes when the selection
            // is cleared.
            directshearchart();

            string speciman = string.Empty;
            string BH = string.Empty;
            int tstnmbr;
            DataRowView row = this.dshearcombo.SelectedItem as DataRowView;
            if (row == null)
            {
                return;
            }
            // A TestNo that is not an integer string throws FormatException here, before any
            // default is changed.
            tstnmbr = Convert.ToInt32(row["TestNo"].ToString());
            BH = row["BH"].ToString();
            speciman = row["sample"].ToString();

            // With these defaults, rows added to DirectShear afterwards take the TestNo, BH and
            // sample of the selected combo item. Existing rows keep their values.
            Dset.DirectShear.Columns["TestNo"].DefaultValue = tstnmbr;
            Dset.DirectShear.Columns["BH"].DefaultValue = BH;
            Dset.DirectShear.Columns["sample"].DefaultValue = speciman;
        }
    }
}
