/*
 * Event handlers for the permeability, unconfined compression and consolidation tabs of the main
 * window, all working against the shared typed data set Dset. The permeability apply handlers copy
 * text-box values into the selected sample's row of Dset.Samples. If head readings already exist
 * for that sample, they first ask before deleting those readings. The falling-head calculate
 * handler then fills k on each reading row of that sample. The consolidation apply handler gathers
 * the sample's load and timing rows, validates the specimen inputs, and derives the initial void
 * ratio. It then rebuilds the consolidation, consolidation1 and consolidationP rows for the sample
 * and redraws the chart. Delete handlers commit at once, so later loops that read rows without a
 * RowState check never meet a deleted row.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace JalvaTra
{
    public partial class MainWindow : Window
    {
        #region Input Permeability Components

        private void permDel_Click(object sender, RoutedEventArgs e)
        {
            // code to delete selected row in table
            var selectedRow = permeabilitylist.CurrentCell.Item as DataRowView;

            // CurrentCell.Item is cast with as, so an empty grid or the new-item placeholder row
            // gives null and the click only commits pending changes.
            if (selectedRow != null)
            {
                selectedRow.Row.Delete();

            }

            // Committing right away removes the row for good, so the apply loop never reads a
            // row marked deleted.
            Dset.permchead.AcceptChanges();
        }

        /// <summary>
        /// Stores the constant-head specimen inputs on the selected sample's row; readings already
        /// in permchead for that sample are cleared only after the user agrees.
        /// </summary>
        private void permapply_Click(object sender, RoutedEventArgs e)
        {
            string sample = string.Empty;

            // The sample is taken from permfcombo, the same combo the falling-head handlers read,
            // so both tests always act on one sample.
            var selectedRow = permfcombo.SelectedItem as DataRowView;

            if (selectedRow == null)
            {
                return;
            }
            sample = selectedRow["sample"].ToString();

            // The count is zero only when no live permchead row has this sample; in that case
            // nothing can be lost, so the values are written without a prompt.
            if (Dset.permchead.Where(row => row.RowState != DataRowState.Deleted && row.sample.ToString() == sample).Select(row => new { sample = row.sample.ToString() }).Count() == 0)
            {
                //code to add Constant heads for sample in case there are not any entered in database
                double l = Convert.ToDouble(permcl.Text.ToString());
                double d = Convert.ToDouble(permcd.Text.ToString());
                double m1 = Convert.ToDouble(permcm1.Text.ToString());
                double m2 = Convert.ToDouble(permcm2.Text.ToString());
                double gs = Convert.ToDouble(permcgs.Text.ToString());

                selectedRow["permm1"] = m1;
                selectedRow["permm2"] = m2;
                selectedRow["permgs"] = gs;
                selectedRow["permd"] = d;
                selectedRow["perml"] = l;
                // Committing makes the new values the row's original values, so a later
                // RejectChanges on Samples will not bring back the old inputs.
                Dset.Samples.AcceptChanges();
            }
            else
            {
                // Choosing No leaves both permchead and the sample row exactly as they were.
                MessageBoxResult result = MessageBox.Show("Changing input will erase entered data in the table. continue?", "Changing input", MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                {
                    // code to remove data from table
                    for (int candel = Dset.permchead.Rows.Count - 1; candel >= 0; candel--)
                    {
                        // The loop runs backwards because Delete on a row still in the Added state
                        // removes it from Rows at once and shifts the higher indices down.
                        // Skipping rows already marked deleted avoids reading their fields, which
                        // would throw.
                        if (Dset.permchead.Rows[candel].RowState != DataRowState.Deleted && Dset.permchead.Rows[candel]["sample"].ToString() == sample)
                        {
                            Dset.permchead.Rows[candel].Delete();
                         }
                    }

                    // Committing drops the rows marked deleted, so the count check on the next
                    // apply finds none for this sample.
                    Dset.permchead.AcceptChanges();

                    //code to add Constant heads for sample with new values
                    double l = Convert.ToDouble(permcl.Text.ToString());
                    double d = Convert.ToDouble(permcd.Text.ToString());
                    double m1 = Convert.ToDouble(permcm1.Text.ToString());
                    double m2 = Convert.ToDouble(permcm2.Text.ToString());
                    double gs = Convert.ToDouble(permcgs.Text.ToString());

                    selectedRow["permm1"] = m1;
                    selectedRow["permm2"] = m2;
                    selectedRow["permgs"] = gs;
                    selectedRow["permd"] = d;
                    selectedRow["perml"] = l;
                    Dset.Samples.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Falling-head counterpart of permapply_Click: same prompt-and-clear flow against
        /// permfhead, writing the pf columns plus the extra T value.
        /// </summary>
        private void permfapply_Click(object sender, RoutedEventArgs e)
        {
            string sample = string.Empty;

            var selectedRow = permfcombo.SelectedItem as DataRowView;

            if (selectedRow == null)
            {
                return;
            }

            sample = selectedRow["sample"].ToString();

            // Zero live permfhead rows for the sample means no readings can be erased, so the
            // values are stored directly.
            if (Dset.permfhead.Where(row => row.RowState != DataRowState.Deleted && row.sample.ToString() == sample).Select(row => new { sample = row.sample.ToString() }).Count() == 0)
            {
                //code to add falling heads for sample in case there are not any entered in database
                double l = Convert.ToDouble(permfl.Text.ToString());
                // As in the constant-head case, every field is parsed before any column is
                // assigned, so bad input stops the handler with the sample row untouched.
                double d = Convert.ToDouble(permfd.Text.ToString());
                double m1 = Convert.ToDouble(permfm1.Text.ToString());
                double m2 = Convert.ToDouble(permfm2.Text.ToString());
                double gs = Convert.ToDouble(permfgs.Text.ToString());
                double T = Convert.ToDouble(permfT.Text.ToString());

                selectedRow["pfm1"] = m1;
                selectedRow["pfm2"] = m2;
                selectedRow["pfgs"] = gs;
                selectedRow["pfd"] = d;
                selectedRow["pfl"] = l;
                selectedRow["pfT"] = T;
                Dset.Samples.AcceptChanges();
            }
            else
            {
                MessageBoxResult result = MessageBox.Show("Changing input will erase entered data in the table. continue?", "Changing input", MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                {
                    // code to remove data from table
                    for (int candel = Dset.permfhead.Rows.Count - 1; candel >= 0; candel--)
                    {
                        // Walked from the end for the same reason as the constant-head loop:
                        // deleting an Added row removes it and renumbers what follows.
                        if (Dset.permfhead.Rows[candel].RowState != DataRowState.Deleted && Dset.permfhead.Rows[candel]["sample"].ToString() == sample)
                        {
                            Dset.permfhead.Rows[candel].Delete();
                        }
                    }

                    Dset.permfhead.AcceptChanges();

                    //code to add falling heads for sample with new values
                    double l = Convert.ToDouble(permfl.Text.ToString());
                    double d = Convert.ToDouble(permfd.Text.ToString());
                    double m1 = Convert.ToDouble(permfm1.Text.ToString());
                    double m2 = Convert.ToDouble(permfm2.Text.ToString());
                    double gs = Convert.ToDouble(permfgs.Text.ToString());
                    double T = Convert.ToDouble(permfT.Text.ToString());
                    selectedRow["pfm1"] = m1;
                    selectedRow["pfm2"] = m2;
                    selectedRow["pfgs"] = gs;
                    selectedRow["pfd"] = d;
                    selectedRow["pfl"] = l;
                    selectedRow["pfT"] = T;
                    Dset.Samples.AcceptChanges();

                }
            }
        }

        /// <summary>
        /// Fills k on every permfhead row of the selected sample from that row's own readings; rows
        /// of other samples are left as they are.
        /// </summary>
        private void permfcalc_Click(object sender, RoutedEventArgs e)
        {
            string samplesel = string.Empty;

            var selectedRow = permfcombo.SelectedItem as DataRowView;

            if (selectedRow == null)
            {
                return;
            }

            samplesel = selectedRow["sample"].ToString();

            foreach (DataRow row in Dset.permfhead.Rows)
            {
                // Matching is on the text of the sample column, so the sample value must equal the
                // combo row's sample text exactly.
                if (row["sample"].ToString() == samplesel)
                {
                    double vw = Convert.ToDouble(row["Vw"].ToString());
                    double L = Convert.ToDouble(row["L"].ToString());
                    double h1 = Convert.ToDouble(row["h1"].ToString());
                    double h2 = Convert.ToDouble(row["h2"].ToString());
                    double t1 = Convert.ToDouble(row["t"].ToString());
                    double A = Convert.ToDouble(row["A"].ToString());
                    // Example: Vw 10, L 5, h1 100, h2 50, t 60, A 20 gives 2.303*10*5 / (50*60*20)
                    // = 0.0019192, times log10(2) = 0.30103, so k ≈ 0.000578. With h1 equal to h2
                    // the divisor is zero and log10(1) is zero, so the product is NaN.
                    row["k"] = 2.303 * vw * L / ((h1 - h2) * t1 * A) * Math.Log10(h1 / h2);
                }
            }
            // Commits the new k values so they count as unchanged data.
            Dset.permfhead.AcceptChanges();
        }

        private void permfDel_Click(object sender, RoutedEventArgs e)
        {
            // code to delete selected row in table
            var selectedRow = permeabilityflist.CurrentCell.Item as DataRowView;

            if (selectedRow != null)
            {
                selectedRow.Row.Delete();
               
            }

            // Committing at once matters here because permfcalc_Click walks permfhead.Rows with no
            // RowState check and would fail on reading a deleted row.
            Dset.permfhead.AcceptChanges();

        }


        #endregion

        #region unconfined compression Components

        private void unconfinedDel_Click(object sender, RoutedEventArgs e)
        {
            // code to delete selected row in table
            var selectedRow = unconfinedlist.CurrentCell.Item as DataRowView;

            if (selectedRow != null)
            {
                selectedRow.Row.Delete();

            }
            Dset.unconfined.AcceptChanges();
            // Dset.AcceptChanges commits pending changes in every table of the data set, not only
            // in unconfined.
            Dset.AcceptChanges();
        }

        /// <summary>
        /// Commits the sample inputs, redraws the unconfined compression chart, then passes that
        /// chart, its host grid and a 1024 by 450 size to addimage.
        /// </summary>
        private void uncapply_Click(object sender, RoutedEventArgs e)
        {
            Dset.Samples.AcceptChanges();
            unconfinedcompressionchart();
            addimage(unconfinedcombo, "Unconfined compression", unconfinedcharthostgrid, 1024, 450, "uncchartimage", unconfinedchart);
        }

        #endregion

        #region **Consolodation Components

        /// <summary>
        /// Each change of consolidation sample redraws the chart through consolidation3chart.
        /// </summary>
        private void conssamplecombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            consolidation3chart();
        }

        /// <summary>
        /// Rebuilds the consolidation rows for the selected sample from the load manager tables
        /// consloadp, consunload, constiming and constimingunload plus the specimen text boxes. On
        /// any validation failure it shows a message and returns before touching the consolidation
        /// tables.
        /// </summary>
        private void consapply_Click(object sender, RoutedEventArgs e)
        {
            // Committing first purges rows marked deleted, so the existence check and delete loops
            // below can read the sample column without a RowState filter.
            Dset.consolidation.AcceptChanges();
            Dset.consolidation1.AcceptChanges();
            Dset.consolidationP.AcceptChanges();

            var selectedRow = conssamplecombo.SelectedItem as DataRowView;

            if (selectedRow == null)
            {
                return;
            }

            string Sample = selectedRow["sample"].ToString();

            // Field<double> throws on a DBNull p, so every live load row of this sample must have
            // a pressure. The query is deferred and runs in the foreach that fills datap.
            var values2 = Dset.consloadp
                .Where(row => row.RowState != DataRowState.Deleted && row.Field<string>("sample") == Sample)
                .Select(row => new { p = row.Field<double>("p"), load = row.Field<string>("loadorunload") });
            // datap holds loading pressures and undatap unloading pressures, and dt and undt hold
            // the matching timing readings. The steps below read only these copies, apart from the
            // per-pressure dial lookup.
            var datap = new System.Data.DataTable();
            //Creating DataTable of load
            datap.Columns.Add("p", typeof(double));
            datap.Columns.Add("load", typeof(string));
            foreach (var item in values2)
                datap.Rows.Add(item.p, item.load);

            var values3 = Dset.consunload
                .Where(row => row.RowState != DataRowState.Deleted && row.Field<string>("sample") == Sample)
                .Select(row => new { p = row.Field<double>("p"), load = row.Field<string>("loadorunload") });
            System.Data.DataTable undatap = new System.Data.DataTable();
            //Creating DataTable of unload
            undatap.Columns.Add("p", typeof(double));
            undatap.Columns.Add("load", typeof(string));

            foreach (var item in values3)
                undatap.Rows.Add(item.p, item.load);

            var values = Dset.constiming
                .Where(row => row.RowState != DataRowState.Deleted && row.Field<string>("sample") == Sample)
                .Select(row => new { t = row.Field<double>("t"), p = row.Field<double>("p"), verticaldialread = row.Field<double>("verticaldialread"), load = row.Field<string>("loadorunload") });
            var dt = new System.Data.DataTable();
            //Creating DataTable of load
            dt.Columns.Add("t", typeof(double));
            dt.Columns.Add("p", typeof(double));
            dt.Columns.Add("verticaldialread", typeof(double));
            dt.Columns.Add("load", typeof(string));
            foreach (var item in values)
                dt.Rows.Add(item.t, item.p, item.verticaldialread, item.load);
            


            var values1 = Dset.constimingunload
                .Where(row => row.RowState != DataRowState.Deleted && row.Field<string>("sample") == Sample)
                .Select(row => new { t = row.Field<double>("t"), p = row.Field<double>("p"), verticaldialread = row.Field<double>("verticaldialread"), load = row.Field<string>("loadorunload") });
            System.Data.DataTable undt = new System.Data.DataTable();
            //Creating DataTable of unload
            undt.Columns.Add("t", typeof(double));
            undt.Columns.Add("p", typeof(double));
            undt.Columns.Add("verticaldialread", typeof(double));
            undt.Columns.Add("load", typeof(string));
            foreach (var item in values1)
                undt.Rows.Add(item.t, item.p, item.verticaldialread, item.load);

            // D, Ht(i), Ms and Gs must parse and be strictly positive; zero or negative text gets
            // the same message as empty text.
            if (!double.TryParse(consD.Text, out double Dvalue) || Dvalue <= 0)
            {
                MessageBox.Show("Please enter D");
                return;
            }
            if (!double.TryParse(consHti.Text, out double Htivalue) || Htivalue <= 0)
            {
                MessageBox.Show("Please enter Ht(i)");
                return;
            }
            if (!double.TryParse(consMs.Text, out double Msvalue) || Msvalue <= 0)
            {
                MessageBox.Show("Please enter Ms");
                return;
            }
            if (!double.TryParse(consGs.Text, out double Gsvalue) || Gsvalue <= 0)
            {
                MessageBox.Show("Please enter Gs");
                return;
            }


            // At least three loading pressures are required; unloading pressures have no minimum.
            if (datap.Rows.Count <= 2)
            {
                MessageBox.Show("Please enter at least 3 loading for " + Sample + " in Load manager.");
                return;
            }

            // Every loading pressure needs at least three timing readings. Pressures are matched
            // by comparing ToString forms of the doubles. For example, loads 0.5, 1 and 2 with 3,
            // 3 and 2 readings stop at pressure 2. Unloading readings are not counted.
            foreach (DataRow rw in datap.Rows)
            {
                int h = 0;
                var v = (double)rw["p"];
                foreach (var item in dt.Rows)
                {
                    if (((DataRow)item)["p"].ToString() == v.ToString())
                    {
                        h += 1;
                    }
                }
                if (h < 3)
                {
                    MessageBox.Show("Please enter at least 3 data for each load for " + Sample + " in Load manager.");
                    return;
                }
                h = 0;
            }



            // These parses cannot throw, because the same texts passed TryParse above.
            double d = Convert.ToDouble(consD.Text.ToString());
            double H = Convert.ToDouble(consHti.Text.ToString());
            double cms = Convert.ToDouble(consMs.Text.ToString());
            double cgs = Convert.ToDouble(consGs.Text.ToString());
            // The initial dial reading only has to be a number; zero or negative values are
            // accepted.
            if (!double.TryParse(consIdialread.Text, out double vi))
            {
                MessageBox.Show("Please enter Initial dial reading");
                return;
            }
            double Vv;
            double Hv;
            double e0;
            // 4*Ms / (3.1416*d*d*Gs*2.54^3) divides the mass by Gs, a circle area of diameter d
            // and the constant 2.54 cubed. Example: Ms 100, d 2.5, Gs 2.7 gives 400 / 868.75 ≈
            // 0.4604; with H 1, Hv ≈ 0.5396 and e0 ≈ 1.172.
            Vv = (4 * cms) / (3.1416 * d * d * cgs * (Math.Pow(2.54, 3)));
            Hv = H - Vv;
            if (Hv <= 0)
            {
                MessageBox.Show("Calculated height of voids (Hv) is less than 0!");
                return;
            }
            // e0 is the ratio of the void height to Vv, and the check above guarantees it is
            // positive.
            e0 = Hv / Vv;
            Dset.Samples.AcceptChanges();

            // BH is copied from the sample row onto every row added below.
            string BH = selectedRow["BH"].ToString();

            // No consolidationP row for this sample means a first apply, so rows are added without
            // asking.
            if (Dset.consolidationP.Where(row => row.sample.ToString() == Sample).Select(row => new { sample = row.sample.ToString() }).Count() == 0)
            {
                for (int i = 0; i < datap.Rows.Count; i++)
                {
                    // One consolidationP row per pressure, loading ones first and then unloading,
                    // each tagged with its phase.
                    Dset.consolidationP.Rows.Add(BH, Sample, datap.Rows[i]["p"], null, "loading", null, null, null);
                }

                for (int i = 0; i < undatap.Rows.Count; i++)
                {
                    Dset.consolidationP.Rows.Add(BH, Sample, undatap.Rows[i]["p"], null, "unloading", null, null, null);
                }

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each timing reading becomes a consolidation row that also stores the square
                    // root of t (t 16 gives 4); a negative t would store NaN.
                    Dset.consolidation.Rows.Add(Sample, dt.Rows[i]["p"], dt.Rows[i]["t"], Math.Sqrt((double)dt.Rows[i]["t"]), dt.Rows[i]["verticaldialread"], BH, "loading");
                }

                for (int i = 0; i < undt.Rows.Count; i++)
                {
                    Dset.consolidation.Rows.Add(Sample, undt.Rows[i]["p"], undt.Rows[i]["t"], Math.Sqrt((double)undt.Rows[i]["t"]), undt.Rows[i]["verticaldialread"], BH, "unloading");
                }

                // The first consolidation1 row is the zero-pressure start state carrying the
                // initial dial reading, H, Hv and e0.
                Dset.consolidation1.Rows.Add(BH, Sample, 0, vi, null, H, Hv, e0, null, null, null, null, null, null, "loading");

                for (int i = 0; i < datap.Rows.Count; i++)
                {
                    // Each pressure adds a blank row followed by a data row. For example, 3
                    // loading and 1 unloading pressures give 1 + 2*3 + 2*1 = 9 consolidation1
                    // rows.
                    Dset.consolidation1.Rows.Add(BH, Sample, null, null, null, null, null, null, null, null, null, null, null, null, "loading");
                    // Pressures are matched by exact double equality here, and only rows tagged
                    // loading are taken.
                    var values4 = (from row in Dset.constiming
                                   where row.RowState != DataRowState.Deleted &&
                                         row.Field<string>("sample") == Sample &&
                                         row.Field<double>("p") == (double)datap.Rows[i]["p"] &&
                                         row.Field<string>("loadorunload") == "loading"
                                   select new { verticaldialread = row.Field<double>("verticaldialread") });

                    var dt1 = new System.Data.DataTable();
                    //Creating DataTable of load
                    dt1.Columns.Add("verticaldialread", typeof(double));
                    foreach (var item in values4)
                        dt1.Rows.Add(item.verticaldialread);
                    // With no matching readings the pressure row gets a null dial value; otherwise
                    // it takes the last reading in table order, not the largest t.
                    if (dt1.Rows.Count == 0)
                    {
                        Dset.consolidation1.Rows.Add(BH, Sample, datap.Rows[i]["p"], null, null, null, null, null, null, null, null, null, null, null, "loading");
                    }
                    else
                    {
                        Dset.consolidation1.Rows.Add(BH, Sample, datap.Rows[i]["p"], dt1.Rows[dt1.Rows.Count - 1]["verticaldialread"], null, null, null, null, null, null, null, null, null, null, "loading");
                    }

                }
                // Same blank-plus-data pattern for unloading pressures, reading from
                // constimingunload rows tagged unloading.
                for (int i = 0; i < undatap.Rows.Count; i++)
                {
                    Dset.consolidation1.Rows.Add(BH, Sample, null, null, null, null, null, null, null, null, null, null, null, null, "unloading");
                    var values4 = (from row in Dset.constimingunload
                                   where row.RowState != DataRowState.Deleted &&
                                         row.Field<string>("sample") == Sample &&
                                         row.Field<double>("p") == (double)undatap.Rows[i]["p"] &&
                                         row.Field<string>("loadorunload") == "unloading"
                                   select new { verticaldialread = row.Field<double>("verticaldialread") });

                    var dt1 = new System.Data.DataTable();
                    //Creating DataTable of unload
                    dt1.Columns.Add("verticaldialread", typeof(double));
                    foreach (var item in values4)
                        dt1.Rows.Add(item.verticaldialread);
                    if (dt1.Rows.Count == 0)
                    {
                        Dset.consolidation1.Rows.Add(BH, Sample, undatap.Rows[i]["p"], null, null, null, null, null, null, null, null, null, null, null, "unloading");
                    }
                    else
                    {
                        Dset.consolidation1.Rows.Add(BH, Sample, undatap.Rows[i]["p"], dt1.Rows[dt1.Rows.Count - 1]["verticaldialread"], null, null, null, null, null, null, null, null, null, null, "unloading");
                    }
                }
                // Returning here avoids a second chart redraw at the end of the method.
                consolidation3chart();
                return;
            }
            else
            {
                // Choosing No changes no table, but the chart is still redrawn at the end.
                MessageBoxResult result = MessageBox.Show("Changing consolidation test input will remove previously entered data of that sample. Would you like to continue?", "Changing consolidation test input", MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                {
                    //remove data from table
                    for (int candel = Dset.consolidation.Rows.Count - 1; candel >= 0; candel--)
                    {
                        // Backward loops delete every row of this sample; after the commit at the
                        // top none is already marked deleted. Each table is committed right after
                        // its loop so the deleted rows disappear.
                        if (Dset.consolidation.Rows[candel]["sample"].ToString() == Sample)
                        {
                            Dset.consolidation.Rows[candel].Delete();
                        }
                    }
                    Dset.consolidation.AcceptChanges();
                    //remove data from table
                    for (int candel = Dset.consolidation1.Rows.Count - 1; candel >= 0; candel--)
                    {
                        if (Dset.consolidation1.Rows[candel]["sample"].ToString() == Sample)
                        {
                            Dset.consolidation1.Rows[candel].Delete();
                        }
                    }
                    Dset.consolidation1.AcceptChanges();
                    //remove data from table
                    for (int candel = Dset.consolidationP.Rows.Count - 1; candel >= 0; candel--)
                    {
                        if (Dset.consolidationP.Rows[candel]["sample"].ToString() == Sample)
                        {
                            Dset.consolidationP.Rows[candel].Delete();
                        }
                    }
                    Dset.consolidationP.AcceptChanges();
                    // Like unconfinedDel_Click, this commits pending changes in every table of
                    // Dset.
                    Dset.AcceptChanges();

                    // The rows are rebuilt exactly as in the first-apply branch, from the same
                    // local copies.
                    for (int i = 0; i < datap.Rows.Count; i++)
                    {
                        Dset.consolidationP.Rows.Add(BH, Sample, datap.Rows[i]["p"], null, "loading", null, null, null);
                    }

                    for (int i = 0; i < undatap.Rows.Count; i++)
                    {
                        Dset.consolidationP.Rows.Add(BH, Sample, undatap.Rows[i]["p"], null, "unloading", null, null, null);
                    }

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        Dset.consolidation.Rows.Add(Sample, dt.Rows[i]["p"], dt.Rows[i]["t"], Math.Sqrt((double)dt.Rows[i]["t"]), dt.Rows[i]["verticaldialread"], BH, "loading");
                    }

                    for (int i = 0; i < undt.Rows.Count; i++)
                    {
                        Dset.consolidation.Rows.Add(Sample, undt.Rows[i]["p"], undt.Rows[i]["t"], Math.Sqrt((double)undt.Rows[i]["t"]), undt.Rows[i]["verticaldialread"], BH, "unloading");
                    }

                    // Start-state row with the initial dial reading and the computed Hv and e0,
                    // ahead of the per-pressure rows.
                    Dset.consolidation1.Rows.Add(BH, Sample, 0, vi, null, H, Hv, e0, null, null, null, null, null, null, "loading");

                    for (int i = 0; i < datap.Rows.Count; i++)
                    {
                        Dset.consolidation1.Rows.Add(BH, Sample, null, null, null, null, null, null, null, null, null, null, null, null, "loading");
                        var values4 = (from row in Dset.constiming
                                       where row.RowState != DataRowState.Deleted &&
                                             row.Field<string>("sample") == Sample &&
                                             row.Field<double>("p") == (double)datap.Rows[i]["p"] &&
                                             row.Field<string>("loadorunload") == "loading"
                                       select new { verticaldialread = row.Field<double>("verticaldialread") });

                        var dt1 = new System.Data.DataTable();
                        //Creating DataTable of load
                        dt1.Columns.Add("verticaldialread", typeof(double));
                        foreach (var item in values4)
                            dt1.Rows.Add(item.verticaldialread);
                        if (dt1.Rows.Count == 0)
                        {
                            Dset.consolidation1.Rows.Add(BH, Sample, datap.Rows[i]["p"], null, null, null, null, null, null, null, null, null, null, null, "loading");
                        }
                        else
                        {
                            Dset.consolidation1.Rows.Add(BH, Sample, datap.Rows[i]["p"], dt1.Rows[dt1.Rows.Count - 1]["verticaldialread"], null, null, null, null, null, null, null, null, null, null, "loading");
                        }
                    }
                    for (int i = 0; i < undatap.Rows.Count; i++)
                    {
                        Dset.consolidation1.Rows.Add(BH, Sample, null, null, null, null, null, null, null, null, null, null, null, null, "unloading");
                        var values4 = (from row in Dset.constimingunload
                                       where row.RowState != DataRowState.Deleted &&
                                             row.Field<string>("sample") == Sample &&
                                             row.Field<double>("p") == (double)undatap.Rows[i]["p"] &&
                                             row.Field<string>("loadorunload") == "unloading"
                                       select new { verticaldialread = row.Field<double>("verticaldialread") });

                        var dt1 = new System.Data.DataTable();
                        //Creating DataTable of unload
                        dt1.Columns.Add("verticaldialread", typeof(double));
                        foreach (var item in values4)
                            dt1.Rows.Add(item.verticaldialread);
                        if (dt1.Rows.Count == 0)
                        {
                            Dset.consolidation1.Rows.Add(BH, Sample, undatap.Rows[i]["p"], null, null, null, null, null, null, null, null, null, null, null, "unloading");
                        }
                        else
                        {
                            Dset.consolidation1.Rows.Add(BH, Sample, undatap.Rows[i]["p"], dt1.Rows[dt1.Rows.Count - 1]["verticaldialread"], null, null, null, null, null, null, null, null, null, null, "unloading");
                        }
                    }
                }
            }
            // Reached only from the prompt branch, whichever answer was given.
            consolidation3chart();
        }


        #endregion
    }
}
