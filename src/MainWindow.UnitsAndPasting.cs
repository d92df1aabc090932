/*
 * Handles unit switching and spreadsheet pasting for the soil-test tables held in Dset. Each unit
 * handler reads the current unit from the first General row and returns if it already matches the
 * combo choice. Otherwise it converts the mass and volume cells of the LL, PL, or Samples and
 * Proctor tables in place with UnitsNet, records the new unit, relabels columns and axes, and
 * accepts the table changes. The paste handlers take BH and sample from a combo's selected row,
 * split clipboard text into lines and tab-separated cells, and add one new row per line to the
 * matching table, storing values as typed without conversion. The hydro handler also computes two
 * derived columns, and the delete handlers remove the current grid row and reset three result
 * fields on the consolidation sample.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.UI.Xaml.Charts;
using UnitsNet;
using UnitsNet.Units;
using Stimulsoft.Report;

namespace JalvaTra
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        // ReSharper disable once InconsistentNaming
        private void llunit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var index = llunit.SelectedIndex;
            string unit = ""; //[0 is gr] [1 is lb]
            // An index outside 0 and 1, such as -1 with no selection, leaves unit empty. Then
            // either the stored unit is empty too and the method returns, or no branch matches and
            // only AcceptChanges below runs.
            if (index == 0){
                unit = "gr";
            }
            else if (index == 1){
                unit = "lb";
            }

            // The first General row holds the current unit of each test table. Comparing against
            // it means reselecting the stored unit, or a SelectionChanged raised when the combo is
            // set to that value, converts nothing.
            var tablerow = Dset.General[0];
            string currentllunit = tablerow["llunit"].ToString();
            if (unit == currentllunit)
            {
                return;
            }
            else if(unit == "lb"){ //Converting table from gram to lb

                foreach (DataRow Row in Dset.LL.Rows)
                {
                    // Deleted rows and empty cells are left as they are. For example, 100 g
                    // becomes about 0.2205 lb.
                    if (Row.RowState == DataRowState.Deleted) continue;
                    // Only the mass columns Mc, Mcms and Mcds are converted, and each non-null
                    // cell is cast to double, so these columns must hold double values; other LL
                    // columns such as cranks keep their values.
                    foreach (string column in new[] { "Mc", "Mcms", "Mcds" })
                        if (Row[column] != DBNull.Value) Row[column] = new Mass((double)Row[column], MassUnit.Gram).Pounds;
                }

                // The stored unit is written after the rows are converted, and the five LL column
                // headers are relabelled to match it.
                tablerow["llunit"] = "lb";
                lltable1.Header = "mass of container and moist specimen,(lb)";
                lltable2.Header = "mass of container and oven dry specimen,(lb)";
                lltable3.Header = "mass of container,(lb)";
                lltable4.Header = "mass of water,(lb)";
                lltable5.Header = "mass of oven dry specimen,(lb)";
            }

            else if (unit == "gr")
            {
                // This is the reverse of the branch above: 0.5 lb becomes about 226.80 g, since
                // one pound is 453.59237 g. A round trip through both branches returns the value
                // only up to floating-point rounding.
                foreach (DataRow Row in Dset.LL.Rows)
                {
                    if (Row.RowState == DataRowState.Deleted) continue;
                    foreach (string column in new[] { "Mc", "Mcms", "Mcds" })
                        if (Row[column] != DBNull.Value) Row[column] = new Mass((double)Row[column], MassUnit.Pound).Grams;
                }

                tablerow["llunit"] = "gr";
                lltable1.Header = "mass of container and moist specimen,(gr)";
                lltable2.Header = "mass of container and oven dry specimen,(gr)";
                lltable3.Header = "mass of container,(gr)";
                lltable4.Header = "mass of water,(gr)";
                lltable5.Header = "mass of oven dry specimen,(gr)";
            }
            // AcceptChanges commits every pending change in LL, not only these conversions.
            // Modified rows become Unchanged, Added rows lose their Added state, and rows marked
            // Deleted are removed for good, so later change tracking no longer sees any of them.
            Dset.LL.AcceptChanges();
        }

        // ReSharper disable once InconsistentNaming
        private void plunit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Mirrors llunit_SelectionChanged for the PL table and the plunit field of General,
            // converting the same three mass columns and relabelling the pltable headers.
            var index = plunit.SelectedIndex;
            string unit = ""; //[0 is gr] [1 is lb]
            if (index == 0)
            {
                unit = "gr";
            }
            else if (index == 1)
            {
                unit = "lb";
            }

            var tablerow = Dset.General[0];
            string currentplunit = tablerow["plunit"].ToString();
            if (unit == currentplunit)
            {
                return;
            }
            else if (unit == "lb"){ //Converting table from gram to lb

                foreach (DataRow Row in Dset.PL.Rows)
                {
                    // As in LL, deleted rows are skipped because their current values cannot be
                    // read, and DBNull cells stay empty.
                    if (Row.RowState == DataRowState.Deleted) continue;
                    foreach (string column in new[] { "Mc", "Mcms", "Mcds" })
                        if (Row[column] != DBNull.Value) Row[column] = new Mass((double)Row[column], MassUnit.Gram).Pounds;
                }

                tablerow["plunit"] = "lb";
                pltable1.Header = "mass of container and moist specimen,(lb)";
                pltable2.Header = "mass of container and oven dry specimen,(lb)";
                pltable3.Header = "mass of container,(lb)";
                pltable4.Header = "mass of water,(lb)";
                pltable5.Header = "mass of oven dry specimen,(lb)";
            }

            else if (unit == "gr")
            {
                foreach (DataRow Row in Dset.PL.Rows)
                {
                    if (Row.RowState == DataRowState.Deleted) continue;
                    foreach (string column in new[] { "Mc", "Mcms", "Mcds" })
                        if (Row[column] != DBNull.Value) Row[column] = new Mass((double)Row[column], MassUnit.Pound).Grams;
                }
                tablerow["plunit"] = "gr";
                pltable1.Header = "mass of container and moist specimen,(gr)";
                pltable2.Header = "mass of container and oven dry specimen,(gr)";
                pltable3.Header = "mass of container,(gr)";
                pltable4.Header = "mass of water,(gr)";
                pltable5.Header = "mass of oven dry specimen,(gr)";
            }
            // As in the LL handler, this also commits any other pending PL edits, additions and
            // deletions.
            Dset.PL.AcceptChanges();
        }

        // ReSharper disable once InconsistentNaming
        private void proctorunit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var index = proctorunit.SelectedIndex;
            string unit = ""; //[0 is lb] [1 is gr]
            // An index outside 0 and 1 leaves unit empty, which still sets the gammaw default to
            // 62.4 below, because that assignment comes before the comparison.
            if (index == 0)
            {
                unit = "lb";
            }
            else if (index == 1)
            {
                unit = "gr";
            }

            var tablerow = Dset.General[0];
            string currentprounit = tablerow["proctorunit"].ToString();
            // New Proctor rows take the water unit weight of the chosen unit, as the rows
            // converted below do.
            Dset.Proctor.Columns["gammaw"].DefaultValue = unit == "gr" ? 998.0 : 62.4;
            // Because the default is set above this return, it is applied even when the stored
            // unit already matches the choice.
            if (unit == currentprounit)
            {
                return;
            }
            if (unit == "lb")
            { //Converting table from gram to lb
                // Metric mode keeps proctorvolume in cubic metres and proctorMmc in grams; for
                // example, 0.000944 m³ becomes about 0.0333 ft³, since 1 ft³ is about 0.0283168
                // m³. Every Samples row is read with a direct cast, so each must hold a double in
                // both columns.
                foreach (DataRow Row in Dset.Samples.Rows)
                {
                    var provolume = (double)Row["proctorvolume"];
                    var promc = (double)Row["proctorMmc"];
                    Volume lbvolume = new Volume(provolume, VolumeUnit.CubicMeter);
                    Mass lbmc = new Mass(promc, MassUnit.Gram);
                    Row["proctorvolume"] = lbvolume.CubicFeet;
                    Row["proctorMmc"] = lbmc.Pounds;
                }

                // Within a Proctor row the can masses start in grams but the mold masses start in
                // kilograms, so they are read in different units and all end in pounds. gammaw is
                // overwritten with 62.4 to match the lb/ft³ unit weights; canno is left unchanged.
                foreach (DataRow Row in Dset.Proctor.Rows)
                {
                    var candry = (double)Row["can"];
                    var canmsoil = (double)Row["canmsoil"];
                    var candsoil = (double)Row["candsoil"];
                    var candrylb = new Mass(candry, MassUnit.Gram);
                    var canmsoillb = new Mass(canmsoil, MassUnit.Gram);
                    var candsoillb = new Mass(candsoil, MassUnit.Gram);
                    Row["can"] = candrylb.Pounds;
                    Row["canmsoil"] = canmsoillb.Pounds;
                    Row["candsoil"] = candsoillb.Pounds;
                    Row["gammaw"] = 62.4;
                    var cyl = (double)Row["moldplate"];
                    var cylMsoil = (double)Row["moldplatemsoil"];
                    var cyllb = new Mass(cyl, MassUnit.Kilogram);
                    var cylMsoillb = new Mass(cylMsoil, MassUnit.Kilogram);
                    Row["moldplate"] = cyllb.Pounds;
                    Row["moldplatemsoil"] = cylMsoillb.Pounds;
                }
                tablerow["proctorunit"] = "lb";
                proctoroversizelabel.Content = "mass of moist material (oversize) (lb):";
                bhproctoryaxis1.Header = "Dry unit weight γd (lb/ft^3)";
                proctoryaxis.Header = "Dry unit weight γd (lb/ft^3)";
                proctormoldlabel.Content = "Volume of mold, (ft^3):";
                proctotable1.Header = "Mold + Base plate (lb)";
                proctotable2.Header = "Mold + Base plate + Moist soil (lb)";
                proctotable3.Header = "Moist Soil (lb)";
                proctotable4.Header = "Moist unit weight, γ(lb/ft^3)";
                proctotable5.Header = "Moisture can,(lb)";
                proctotable6.Header = "Can + Moist soil,(lb)";
                proctotable7.Header = "Can + Dry soil,(lb)";
                proctotable8.Header = "γd (lb/ft^3)";
            }

            else if (unit == "gr")
            {
                // This is the reverse of the lb branch: 0.0333 ft³ becomes about 0.000943 m³, and
                // 1 lb of proctorMmc becomes about 453.6 g.
                foreach (DataRow Row in Dset.Samples.Rows)
                {
                    var provolume = (double)Row["proctorvolume"];
                    var promc = (double)Row["proctorMmc"];
                    var grvolume = new Volume(provolume, VolumeUnit.CubicFoot);
                    var grmc = new Mass(promc, MassUnit.Pound);
                    Row["proctorvolume"] = grvolume.CubicMeters;
                    Row["proctorMmc"] = grmc.Grams;
                }

                // Can masses return to grams but mold masses return to kilograms, matching the kg
                // headers set below; for example, 10 lb of moldplate becomes about 4.536 kg.
                // gammaw is reset to 998 for kg/m³.
                foreach (DataRow Row in Dset.Proctor.Rows)
                {
                    var candry = (double)Row["can"];
                    var canmsoil = (double)Row["canmsoil"];
                    var candsoil = (double)Row["candsoil"];
                    var candrygr = new Mass(candry, MassUnit.Pound);
                    var canmsoilgr = new Mass(canmsoil, MassUnit.Pound);
                    var candsoilgr = new Mass(candsoil, MassUnit.Pound);
                    Row["can"] = candrygr.Grams;
                    Row["canmsoil"] = canmsoilgr.Grams;
                    Row["candsoil"] = candsoilgr.Grams;
                    Row["gammaw"] = 998;
                    var cyl = (double)Row["moldplate"];
                    var cylMsoil = (double)Row["moldplatemsoil"];
                    var cylgr = new Mass(cyl, MassUnit.Pound);
                    var cylMsoilgr = new Mass(cylMsoil, MassUnit.Pound);
                    Row["moldplate"] = cylgr.Kilograms;
                    Row["moldplatemsoil"] = cylMsoilgr.Kilograms;
                }
                tablerow["proctorunit"] = "gr";
                proctoroversizelabel.Content = "mass of moist material (oversize) (gr):";
                proctoryaxis.Header = "Dry unit weight γd (kg/m^3)";
                bhproctoryaxis1.Header = "Dry unit weight γd (kg/m^3)";
                proctormoldlabel.Content = "Volume of mold, (m^3):";
                proctotable1.Header = "Mold + Base plate (kg)";
                proctotable2.Header = "Mold + Base plate + Moist soil (kg)";
                proctotable3.Header = "Moist Soil (kg)";
                proctotable4.Header = "Moist unit weight, γ(kg/m^3)";
                proctotable5.Header = "Moisture can,(gr)";
                proctotable6.Header = "Can + Moist soil,(gr)";
                proctotable7.Header = "Can + Dry soil,(gr)";
                proctotable8.Header = "γd (kg/m^3)";
            }
            // Both tables touched by the conversion are committed. As with the other unit
            // handlers, this also finalises any other pending edits, additions and deletions in
            // Proctor and Samples.
            Dset.Proctor.AcceptChanges();
            Dset.Samples.AcceptChanges();
        }

        private void wpaste_Click(object sender, RoutedEventArgs e)
        {
            // The selected combo item supplies BH and sample, which tag every pasted row; without
            // a selection nothing is pasted.
            DataRowView sample = watersamplecombo.SelectedItem as DataRowView;
            if (sample == null)
            {
                MessageBox.Show("Please select a sample.");
                return;
            }
            var samplename = sample["sample"].ToString();
            var samplebh = sample["BH"].ToString();

            // Clipboard text is split into lines on CRLF and empty lines are dropped, so the empty
            // piece after a trailing line break adds no row. Each remaining line is split on tabs.
            var pasteData = Clipboard.GetText();
            if (string.IsNullOrEmpty(pasteData))
                return;
            foreach (var line in pasteData.Split(new[] { "\r\n" }, StringSplitOptions.None).Where(x => !string.IsNullOrEmpty(x)).ToList())
            {
                var v = line.Split('\t');
                // A line with fewer than three cells stops the whole paste with a warning, but
                // rows added for earlier lines stay in the table. Cells beyond the third are
                // ignored.
                if (v.Count() < 3)
                {
                    MessageBox.Show("Please select 3 columns in Excel.",
                        "Clipboard content incorrect", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                // TryParse sets its out value to 0 on failure, so a blank or non-numeric cell is
                // stored as 0. Numbers are read in the current culture's format.
                double mctempvalue = 0;
                double.TryParse(v[0], out mctempvalue);
                double pdryvalue = 0;
                double.TryParse(v[1], out pdryvalue);
                double mcvalue = 0;
                double.TryParse(v[2], out mcvalue);
                // The three cells fill Mcms, Mcds and Mc in that order.
                DataRow iRow = Dset.WaterContent.NewRow();//row to insert with 
                iRow["BH"] = samplebh;
                iRow["sample"] = samplename;
                iRow["Mcms"] = mctempvalue;
                iRow["Mcds"] = pdryvalue;
                iRow["Mc"] = mcvalue;
                Dset.WaterContent.Rows.Add(iRow);
            }
        }

        private void llpaste_Click(object sender, RoutedEventArgs e)
        {
            DataRowView sample = indexsamplecombo.SelectedItem as DataRowView;
            if (sample == null)
            {
                MessageBox.Show("Please select a sample.");
                return;
            }
            var samplename = sample["sample"].ToString();
            var samplebh = sample["BH"].ToString();

            var pasteData = Clipboard.GetText();
            if (string.IsNullOrEmpty(pasteData))
                return;
            foreach (var line in pasteData.Split(new[] { "\r\n" }, StringSplitOptions.None).Where(x => !string.IsNullOrEmpty(x)).ToList())
            {
                var x = line.Split('\t');
                // Four cells are needed per line. The fourth is parsed as an int, so a cell such
                // as 25.0 fails and is stored as 0 cranks.
                if (x.Count() < 4)
                {
                    MessageBox.Show("Please select 4 columns in Excel.",
                        "Clipboard content incorrect", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                double mctempvalue = 0;
                double.TryParse(x[0], out mctempvalue);
                double lbvaluemc = 0;
                double.TryParse(x[1], out lbvaluemc);
                double pdryvalue = 0;
                double.TryParse(x[2], out pdryvalue);
                int crankvalue = 0;
                int.TryParse(x[3], out crankvalue);
                // The cells go to Mcms, Mcds, Mc and cranks in that order. Pasted masses are
                // stored as given, not converted, so they must already be in the unit held in
                // llunit.
                DataRow iRow = Dset.LL.NewRow();//row to insert with 
                iRow["BH"] = samplebh;
                iRow["sample"] = samplename;
                iRow["Mcms"] = mctempvalue;
                iRow["Mcds"] = lbvaluemc;
                iRow["Mc"] = pdryvalue;
                iRow["cranks"] = crankvalue;
                Dset.LL.Rows.Add(iRow);
            }
        }

        /// <summary>
        /// Same parsing as wpaste_Click, but rows go to PL. As with LL, pasted masses are stored
        /// unconverted and must already be in the unit plunit names.
        /// </summary>
        private void plpaste_Click(object sender, RoutedEventArgs e)
        {
            DataRowView sample = plsamplecombo.SelectedItem as DataRowView;
            if (sample == null)
            {
                MessageBox.Show("Please select a sample.");
                return;
            }
            var samplename = sample["sample"].ToString();
            var samplebh = sample["BH"].ToString();

            var pasteData = Clipboard.GetText();
            if (string.IsNullOrEmpty(pasteData))
                return;
            foreach (var line in pasteData.Split(new[] { "\r\n" }, StringSplitOptions.None).Where(x => !string.IsNullOrEmpty(x)).ToList())
            {
                var v = line.Split('\t');
                if (v.Count() < 3)
                {
                    MessageBox.Show("Please select 3 columns in Excel.",
                        "Clipboard content incorrect", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                double mctempvalue = 0;
                double.TryParse(v[0], out mctempvalue);
                double pdryvalue = 0;
                double.TryParse(v[1], out pdryvalue);
                double mcvalue = 0;
                double.TryParse(v[2], out mcvalue);
                DataRow iRow = Dset.PL.NewRow();//row to insert with 
                iRow["BH"] = samplebh;
                iRow["sample"] = samplename;
                iRow["Mcms"] = mctempvalue;
                iRow["Mcds"] = pdryvalue;
                iRow["Mc"] = mcvalue;
                Dset.PL.Rows.Add(iRow);
            }
        }
        private void proctorpaste_Click(object sender, RoutedEventArgs e)
        {
            DataRowView sample = proctorsamplecombo.SelectedItem as DataRowView;
            if (sample == null)
            {
                MessageBox.Show("Please select a sample.");
                return;
            }
            var samplename = sample["sample"].ToString();
            var samplebh = sample["BH"].ToString();

            var pasteData = Clipboard.GetText();
            if (string.IsNullOrEmpty(pasteData))
                return;
            foreach (var line in pasteData.Split(new[] { "\r\n" }, StringSplitOptions.None).Where(x => !string.IsNullOrEmpty(x)).ToList())
            {
                var v = line.Split('\t');
                // Six cells per line fill moldplate, moldplatemsoil, canno, can, canmsoil and
                // candsoil in that order; canno is parsed as a double like the others.
                if (v.Count() < 6)
                {
                    MessageBox.Show("Please select 6 columns in Excel.",
                        "Clipboard content incorrect", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                double moldplatevalue = 0;
                double.TryParse(v[0], out moldplatevalue);
                double moldplatemsoilvalue = 0;
                double.TryParse(v[1], out moldplatemsoilvalue);
                double canvalue = 0;
                double.TryParse(v[2], out canvalue);
                double canvaluedry = 0;
                double.TryParse(v[3], out canvaluedry);
                double canvaluems = 0;
                double.TryParse(v[4], out canvaluems);
                double canvalueds = 0;
                double.TryParse(v[5], out canvalueds);
                // Mold volume and gs come from the proctory and proctory_Copy3 text boxes, not the
                // clipboard. Every row from one paste gets the same two values, or 0 if a box does
                // not parse.
                double moldvolumevalue = 0;
                double.TryParse(proctory.Text, out moldvolumevalue);
                double gsvalue = 0;
                double.TryParse(proctory_Copy3.Text, out gsvalue);
                // gammaw is not set here, so each new row takes the column's DefaultValue, which
                // proctorunit_SelectionChanged sets to 998.0 or 62.4.
                DataRow iRow = Dset.Proctor.NewRow();//row to insert with 
                iRow["BH"] = samplebh;
                iRow["sample"] = samplename;
                iRow["moldplate"] = moldplatevalue;
                iRow["moldplatemsoil"] = moldplatemsoilvalue;
                iRow["canno"] = canvalue;
                iRow["can"] = canvaluedry;
                iRow["canmsoil"] = canvaluems;
                iRow["candsoil"] = canvalueds;
                iRow["moldvolume"] = moldvolumevalue;
                iRow["gs"] = gsvalue;
                Dset.Proctor.Rows.Add(iRow);
            }
        }

        private void seriepdel_Click(object sender, RoutedEventArgs e)
        {
            // CurrentCell.Item is the row behind the grid's current cell. The as cast yields null
            // when there is none or it is not a DataRowView, and then only the sample results
            // below are cleared.
            DataRowView dataRowView = consseriepgrid.CurrentCell.Item as DataRowView;
            if (dataRowView != null)
            {
                // Timing rows linked through the consloadp_constiming relation are deleted before
                // the load row itself, walking the returned array from its end. Delete removes a
                // row added since the last AcceptChanges outright and marks any other row Deleted.
                var crows = dataRowView.Row.GetChildRows("consloadp_constiming");
                for (int i = crows.Length - 1; i >= 0; i--)
                {
                    crows[i].Delete();
                }
                dataRowView.Row.Delete();
            }

            // The results conspc, conscc and conscs of the sample chosen in consmanagersamplecombo
            // are reset to DBNull after a removal, so values based on the old data do not remain.
            // This runs even if the grid had no current row.
            DataRowView sample = consmanagersamplecombo.SelectedItem as DataRowView;
            if (sample == null)
            {
                return;
            }
            sample["conspc"] = DBNull.Value;
            sample["conscc"] = DBNull.Value;
            sample["conscs"] = DBNull.Value;
        }

        /// <summary>
        /// Removes a single dial-reading row from consstdialgrid without touching any related rows,
        /// then clears the same three sample results as seriepdel_Click.
        /// </summary>
        private void serietdialreaddel_Click(object sender, RoutedEventArgs e)
        {
            DataRowView dataRowView = consstdialgrid.CurrentCell.Item as DataRowView;
            if (dataRowView != null)
            {
                dataRowView.Row.Delete();
            }

            DataRowView sample = consmanagersamplecombo.SelectedItem as DataRowView;
            if (sample == null)
            {
                return;
            }
            sample["conspc"] = DBNull.Value;
            sample["conscc"] = DBNull.Value;
            sample["conscs"] = DBNull.Value;
        }


        /// <summary>
        /// Unloading counterpart of seriepdel_Click: the same steps on consseriepgrid_Copy, with
        /// child rows taken through consunload_constimingunload.
        /// </summary>
        private void unseriepdel_Click(object sender, RoutedEventArgs e)
        {

            DataRowView dataRowView = consseriepgrid_Copy.CurrentCell.Item as DataRowView;
            if (dataRowView != null)
            {
                var crows = dataRowView.Row.GetChildRows("consunload_constimingunload");
                for (int i = crows.Length - 1; i >= 0; i--)
                {
                    crows[i].Delete();
                }
                dataRowView.Row.Delete();
            }

            DataRowView sample = consmanagersamplecombo.SelectedItem as DataRowView;
            if (sample == null)
            {
                return;
            }
            sample["conspc"] = DBNull.Value;
            sample["conscc"] = DBNull.Value;
            sample["conscs"] = DBNull.Value;
        }


        /// <summary>
        /// Unloading counterpart of serietdialreaddel_Click, acting on consstdialgrid_Copy.
        /// </summary>
        private void unserietdialreaddel_Click(object sender, RoutedEventArgs e)
        {
            DataRowView dataRowView = consstdialgrid_Copy.CurrentCell.Item as DataRowView;
            if (dataRowView != null)
            {
                dataRowView.Row.Delete();
            }

            DataRowView sample = consmanagersamplecombo.SelectedItem as DataRowView;
            if (sample == null)
            {
                return;
            }
            sample["conspc"] = DBNull.Value;
            sample["conscc"] = DBNull.Value;
            sample["conscs"] = DBNull.Value;
        }

        private void consloadpaste_Click(object sender, RoutedEventArgs e)
        {
            DataRowView sample = selectploadcombo.SelectedItem as DataRowView;
            if (sample == null)
            {
                MessageBox.Show("Please select p.");
                return;
            }
            var samplename = sample["sample"].ToString();
            var samplebh = sample["BH"].ToString();
            // The selected row's p is cast directly to double, so a DBNull p throws here before
            // the clipboard is read.
            double p = (double)sample["p"];

            var pasteData = Clipboard.GetText();
            if (string.IsNullOrEmpty(pasteData))
                return;
            foreach (var line in pasteData.Split(new[] { "\r\n" }, StringSplitOptions.None).Where(x => !string.IsNullOrEmpty(x)).ToList())
            {
                var v = line.Split('\t');
                if (v.Length < 2)
                {
                    MessageBox.Show("Please select 2 columns in Excel.",
                        "Clipboard content incorrect", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                double tvalue = 0;
                double.TryParse(v[0], out tvalue);
                double readvalue = 0;
                double.TryParse(v[1], out readvalue);
                // Each line gives t and verticaldialread. Every new constiming row also carries
                // BH, sample and p from the selected row and is marked "loading".
                DataRow iRow = Dset.constiming.NewRow();//row to insert with 
                iRow["BH"] = samplebh;
                iRow["sample"] = samplename;
                iRow["p"] = p;
                iRow["t"] = tvalue;
                iRow["verticaldialread"] = readvalue;
                iRow["loadorunload"] = "loading";
                Dset.constiming.Rows.Add(iRow);
            }
        }

        /// <summary>
        /// Mirror of consloadpaste_Click for constimingunload, fed from selectunloadconscombo and
        /// marking rows "unloading".
        /// </summary>
        private void consunloadpaste_Click(object sender, RoutedEventArgs e)
        {
            DataRowView sample = selectunloadconscombo.SelectedItem as DataRowView;
            if (sample == null)
            {
                MessageBox.Show("Please select p.");
                return;
            }
            var samplename = sample["sample"].ToString();
            var samplebh = sample["BH"].ToString();
            double p = (double)sample["p"];

            var pasteData = Clipboard.GetText();
            if (string.IsNullOrEmpty(pasteData))
                return;
            foreach (var line in pasteData.Split(new[] { "\r\n" }, StringSplitOptions.None).Where(x => !string.IsNullOrEmpty(x)).ToList())
            {
                var v = line.Split('\t');
                if (v.Length < 2)
                {
                    MessageBox.Show("Please select 2 columns in Excel.",
                        "Clipboard content incorrect", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                double tvalue = 0;
                double.TryParse(v[0], out tvalue);
                double readvalue = 0;
                double.TryParse(v[1], out readvalue);
                DataRow iRow = Dset.constimingunload.NewRow();//row to insert with 
                iRow["BH"] = samplebh;
                iRow["sample"] = samplename;
                iRow["t"] = tvalue;
                iRow["p"] = p;
                iRow["verticaldialread"] = readvalue;
                iRow["loadorunload"] = "unloading";
                Dset.constimingunload.Rows.Add(iRow);
            }
        }

        private void densitypaste_Click(object sender, RoutedEventArgs e)
        {
            DataRowView sample = densitycombosample.SelectedItem as DataRowView;
            if (sample == null)
            {
                MessageBox.Show("Please select a sample.");
                return;
            }
            var samplename = sample["sample"].ToString();
            var samplebh = sample["BH"].ToString();

            var pasteData = Clipboard.GetText();
            if (string.IsNullOrEmpty(pasteData))
                return;
            foreach (var line in pasteData.Split(new[] { "\r\n" }, StringSplitOptions.None).Where(x => !string.IsNullOrEmpty(x)).ToList())
            {
                var v = line.Split('\t');
                // Eight cells per line map in order to Vp, Mpwt, Ms, Mpwst, T, A, C and R of a new
                // Density row; no values are derived here.
                if (v.Length < 8)
                {
                    MessageBox.Show("Please select 8 columns in Excel.",
                        "Clipboard content incorrect", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                double Vpvalue = 0;
                double.TryParse(v[0], out Vpvalue);
                double Mpwtvalue = 0;
                double.TryParse(v[1], out Mpwtvalue);
                double Msvalue = 0;
                double.TryParse(v[2], out Msvalue);
                double Mpwstvalue = 0;
                double.TryParse(v[3], out Mpwstvalue);
                double Tvalue = 0;
                double.TryParse(v[4], out Tvalue);
                double Avalue = 0;
                double.TryParse(v[5], out Avalue);
                double Cvalue = 0;
                double.TryParse(v[6], out Cvalue);
                double Rvalue = 0;
                double.TryParse(v[7], out Rvalue);
                DataRow iRow = Dset.Density.NewRow();//row to insert with 
                iRow["BH"] = samplebh;
                iRow["sample"] = samplename;
                iRow["Vp"] = Vpvalue;
                iRow["Mpwt"] = Mpwtvalue;
                iRow["Ms"] = Msvalue;
                iRow["Mpwst"] = Mpwstvalue;
                iRow["T"] = Tvalue;
                iRow["A"] = Avalue;
                iRow["C"] = Cvalue;
                iRow["R"] = Rvalue;
                Dset.Density.Rows.Add(iRow);
            }
        }

        private void hydropaste_Click(object sender, RoutedEventArgs e)
        {
            DataRowView sample = hydrosamplecombo.SelectedItem as DataRowView;
            if (sample == null)
            {
                MessageBox.Show("Please select p.");
                return;
            }
            var samplename = sample["sample"].ToString();
            var samplebh = sample["BH"].ToString();

            var pasteData = Clipboard.GetText();
            if (string.IsNullOrEmpty(pasteData))
                return;
            foreach (var line in pasteData.Split(new[] { "\r\n" }, StringSplitOptions.None).Where(x => !string.IsNullOrEmpty(x)).ToList())
            {
                var v = line.Split('\t');
                if (v.Length < 3)
                {
                    MessageBox.Show("Please select 3 columns in Excel.",
                        "Clipboard content incorrect", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                double timevalue = 0;
                double.TryParse(v[0], out timevalue);
                double Rvalue = 0;
                double.TryParse(v[1], out Rvalue);
                double Tvalue = 0;
                double.TryParse(v[2], out Tvalue);
                // Fm and Gs are read from text boxes on every line, and the non-short-circuit |
                // runs both parses. Because the boxes do not change during the loop, a failure
                // stops the paste on the first line, before any row is added.
                double Fm, Gs;
                if (!double.TryParse(hydrofm.Text, out Fm) | !double.TryParse(hydroGs.Text, out Gs))
                {
                    MessageBox.Show("Please enter Fm and Gs");
                    return;
                }
                // For example, R = 20 and Fm = 0 give H = 16.3 - 0.163 * 20 = 13.04.
                double Hvalue = (16.3 - 0.163 * (Rvalue + Fm));
                // Av is the square root of 0.0007242 / (100 * (Gs - 1)) times 10^(247.8 / (132.24
                // + T)). With Gs = 2.65 and T = 20: 247.8 / 152.24 ≈ 1.6277, 10^1.6277 ≈ 42.43,
                // 0.0007242 / 165 ≈ 4.389e-6, the product is ≈ 1.862e-4, so Av ≈ 0.01365.
                double Av = Math.Pow((0.0007242 / (100 * (Gs - 1))) * Math.Pow(10, 247.8 / (132.24 + Tvalue)), 0.5);
                // Vs = Av * sqrt(H / time). With the numbers above and time = 1, sqrt(13.04) ≈
                // 3.611, so Vs ≈ 0.0493.
                double Vsvalue = Av * Math.Pow(Hvalue / timevalue, 0.5);
                // With time = 0 and a positive H, H / time is +Infinity, so Vs is +Infinity and D
                // stays 0. A negative H / time makes the square root NaN, which is not +Infinity
                // and is stored as is.
                double DdistrValue = 0;
                if(Vsvalue != double.PositiveInfinity)
                {
                    DdistrValue = Vsvalue;
                }

                // The row keeps the raw time, R and T, plus Av in A and the filtered Vs in D; H
                // itself is not stored.
                DataRow iRow = Dset.Hydro.NewRow();//row to insert with 
                iRow["BH"] = samplebh;
                iRow["sample"] = samplename;
                iRow["time"] = timevalue;
                iRow["R"] = Rvalue;
                iRow["T"] = Tvalue;
                iRow["A"] = Av;
                iRow["D"] = DdistrValue;
                Dset.Hydro.Rows.Add(iRow);
            }
        }
    }
}
