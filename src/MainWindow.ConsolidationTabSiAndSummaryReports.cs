/*
 * Handles the consolidation tab. Choosing an entry in conscombo1 filters consolidation2 to that
 * sample, loading and pressure. The count of matching readings sets the two time sliders, and the
 * three consolidation charts are redrawn. Moving a slider redraws charts and stores a chart image
 * through addimage. Delete buttons remove a selected load or unload step together with its timing
 * rows, or a single dial reading, and then clear the sample's three derived siconsp/cc/cs values
 * so they are not kept alongside edited data. Other buttons open report templates, enable image
 * buttons by tab and start the updater.
 */
using IOPath = System.IO.Path;
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Xml.Schema;
using System.Xml.XPath;
using Stimulsoft.Base;
using Syncfusion.Windows.Tools.Controls;
using Stimulsoft.Report;
using Syncfusion.UI.Xaml.Charts;

namespace JalvaTra
{
    public partial class MainWindow : Window, IComponentConnector, IStyleConnector
    {
        private void conscombo1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataRowView currentRow = conscombo1.SelectedItem as DataRowView;
            if (currentRow != null)
            {
                var sample = currentRow["sample"].ToString();
                var loading = currentRow["loading"].ToString();
                double P = Convert.ToDouble(currentRow["p"].ToString());
                // Deleted rows are excluded first because Field on a deleted row throws. Pressure
                // is matched by comparing the formatted strings of both doubles, so a row matches
                // when both print identically under the current culture.
                var results = from s in Dset.consolidation2
                              where (s.RowState != DataRowState.Deleted) && (s.Field<string>("sample") == sample) && s.Field<double>("p").ToString() == P.ToString() && s.Field<string>("loading") == loading
                              select new
                              {
                                  t = s.Field<double>("t"),
                                  verticaldialread = s.Field<double>("verticaldialread")
                              };
                var dt = new DataTable();
                dt.Columns.Add("t", typeof(double));
                dt.Columns.Add("verticaldialread", typeof(double));
                foreach (var item in results)
                {
                    dt.Rows.Add(item.t, item.verticaldialread);
                }
                // The number of timed readings for this step. For example, 12 matching rows give
                // both sliders a Maximum of 12, and the secondary thumb is placed on the last
                // reading.
                int numberofrows = dt.Rows.Count;

                cons2sliderprimary1.Maximum = numberofrows;
                cons2slidersecondary1.Maximum = numberofrows;
                // If this changes the value, cons2slidersecondary1_ValueChanged runs at this point
                // and redraws chart 2 before the explicit redraws below.
                cons2slidersecondary1.Value = numberofrows;
                
                consolidation11chart();
                consolidation22chart();
                consolidation33chart();
            }
        }
        /// <summary>
        /// Chart 3 is redrawn before chart 1, then chart 1 is captured at 500 by 500 under the
        /// "const901" key into const90grid1.
        /// </summary>
        private void cons1slider1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            consolidation33chart();
            consolidation11chart();
            addimage(conscombo1, "const901", const90grid1, 500, 500, "cons1chartimage", cons1chart1);
        }
        /// <summary>
        /// Both thumbs of the chart 2 range are handled identically: redraw, store the image as
        /// "const501", then refresh chart 3.
        /// </summary>
        private void cons2sliderprimary1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            consolidation22chart();
            addimage(conscombo1, "const501", const50grid1, 500, 500, "cons2chartimage", cons2chart1);
            consolidation33chart();
        }
        private void cons2slidersecondary1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            consolidation22chart();
            addimage(conscombo1, "const501", const50grid1, 500, 500, "cons2chartimage", cons2chart1);
            consolidation33chart();
        }

        private void consreport1_Click(object sender, RoutedEventArgs e)
        {
            reportviewer("JalvaTra.Resources.consolidationsi.mrt", consreportviewer1);
        }

        private void cons3addimage1_Click(object sender, RoutedEventArgs e)
        {
            addimage(conssamplecombo1, "Consolidation e vs p", cons3charthostgrid1, 500, 500, "sicons3chartimage", cons3chart1);
        }

        private void cons4addimage1_Click(object sender, RoutedEventArgs e)
        {
            addimage(conssamplecombo1, "Consolidation cv vs p", cons4charthostgrid1, 500, 500, "sicons4chartimage", cons4chart1);
        }
        private void seriepdel_Click_1(object sender, RoutedEventArgs e)
        {

            // The grid's current cell decides which load step is removed. If no cell holds a row,
            // nothing is deleted but the derived values below are still cleared.
            DataRowView rowView = consseriepgrid1.CurrentCell.Item as DataRowView;
            if (rowView != null)
            {
                // Timing rows are reached through the relation to the load row and deleted before
                // their parent. DataRow.Delete removes newly added rows outright and marks the
                // others Deleted until changes are accepted.
                var childrows = rowView.Row.GetChildRows("consloadp1_constiming1");
                for (int index = childrows.Length - 1; index >= 0; index--)
                {
                    childrows[index].Delete();
                }
                rowView.Row.Delete();
            }
            // پاک کردن دیتاهای مشتق شده
            var currentRow = consmanagersamplecombo1.SelectedItem as DataRowView;
            // Clearing depends only on a sample being selected in consmanagersamplecombo1, not on
            // whether a row was actually deleted above.
            if (currentRow == null) return;
            currentRow["siconspc"] = DBNull.Value;
            currentRow["siconscc"] = DBNull.Value;
            currentRow["siconscs"] = DBNull.Value;
        }

        private void serietdialreaddel_Click_1(object sender, RoutedEventArgs e)
        {
            // A dial reading has no child rows here, so only the row itself is deleted.
            DataRowView rowView = consstdialgrid1.CurrentCell.Item as DataRowView;
            if (rowView != null)
            {
                rowView.Row.Delete();
            }
            // پاک کردن دیتاهای مشتق شده
            var currentRow = consmanagersamplecombo1.SelectedItem as DataRowView;
            if (currentRow == null) return;
            currentRow["siconspc"] = DBNull.Value;
            currentRow["siconscc"] = DBNull.Value;
            currentRow["siconscs"] = DBNull.Value;
        }
        private void unseriepdel_Click_1(object sender, RoutedEventArgs e)
        {

            // Unloading counterpart of seriepdel_Click_1, using the unload grid and the
            // consunload1_constimingunload1 relation.
            DataRowView rowView = consseriepgrid_Copy1.CurrentCell.Item as DataRowView;
            if (rowView != null)
            {
                var childrows = rowView.Row.GetChildRows("consunload1_constimingunload1");
                for (int index = childrows.Length - 1; index >= 0; index--)
                {
                    childrows[index].Delete();
                }
                rowView.Row.Delete();
            }
            // پاک کردن دیتاهای مشتق شده
            var currentRow = consmanagersamplecombo1.SelectedItem as DataRowView;
            if (currentRow == null) return;
            currentRow["siconspc"] = DBNull.Value;
            currentRow["siconscc"] = DBNull.Value;
            currentRow["siconscs"] = DBNull.Value;

        }

        private void unserietdialreaddel_Click_1(object sender, RoutedEventArgs e)
        {
            // Unloading counterpart of serietdialreaddel_Click_1.
            DataRowView rowView = consstdialgrid_Copy1.CurrentCell.Item as DataRowView;
            if (rowView != null)
            {
                rowView.Row.Delete();
            }
            // پاک کردن دیتاهای مشتق شده
            var currentRow = consmanagersamplecombo1.SelectedItem as DataRowView;
            if (currentRow == null) return;
            currentRow["siconspc"] = DBNull.Value;
            currentRow["siconscc"] = DBNull.Value;
            currentRow["siconscs"] = DBNull.Value;
        }

        private void constab1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The time tab disables both image buttons. The e and cv tabs redraw chart 3 and
            // enable only their own button. Any other tab leaves the buttons as they were.
            if (constab1.SelectedItem == constabt1)
            {
                cons3addimage1.IsEnabled = false;
                cons4addimage1.IsEnabled = false;
            }
            else if (constab1.SelectedItem == constabe1)
            {
                consolidation33chart();
                cons3addimage1.IsEnabled = true;
                cons4addimage1.IsEnabled = false;

            }
            else if (constab1.SelectedItem == constabcv1)
            {
                consolidation33chart();
                cons3addimage1.IsEnabled = false;
                cons4addimage1.IsEnabled = true;
            }
        }

        /// <summary>
        /// Loads the TestsSummary template into the summary viewer through reportviewer, the same
        /// way the consolidation and borehole buttons load theirs.
        /// </summary>
        private void summaryreport_Click(object sender, RoutedEventArgs e)
        {
            reportviewer("JalvaTra.Resources.TestsSummary.mrt", summaryreportviewer);
        }

        private void updates_Click(object sender, RoutedEventArgs e)
        {
            // The updater is expected beside the application's base directory. Process.Start
            // throws if the file cannot be started.
            string exePath = IOPath.Combine(AppDomain.CurrentDomain.BaseDirectory, "updater.exe");
            Process update = Process.Start(exePath, "/checknow");
            // Close releases this process handle without waiting for the updater, which keeps
            // running on its own.
            update.Close();
        }

        private void boreholereport_Click(object sender, RoutedEventArgs e)
        {
            reportviewer("JalvaTra.Resources.boreholes.mrt", boreholereportviewer);
        }
    }
}
