/*
 * Handlers and chart builders for the soil test screens of the main window, all working on tables
 * of the shared Dset dataset: the liquid limit manual fit, project details and logo, sieve lists
 * and sieve sets, sieve analysis percentages and hydrometer diameters. A sieve analysis runs in a
 * fixed order: assignsieve_Click builds one Sievetest row per sieve of the chosen set plus a Pan
 * row, the user enters masses, and Mapply_Click turns them into percentages. Mapply_Click and
 * hydroinputapply_Click then redraw their chart and call addimage. addimage briefly moves the
 * chart out of its host grid, renders it to a PNG and stores the bytes on the selected sample row.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Tools.Controls;

namespace JalvaTra
{
    public partial class MainWindow : Window
    {



        /// <summary>
        /// Redraws indexchart for the sample chosen in indexsamplecombo: Dset.LL points first, then
        /// the manual fitting line, the N=25 guide and the manual point when the sample row holds a
        /// slope and a point. Works in natural-log space, w = llslope·ln(N) + intercept, and writes
        /// the value at N=25 back into the sample row.
        /// </summary>
        public void llmanualchart()
        {
            // Clearing first means that with no sample selected the chart is left empty rather
            // than showing the previous sample.
            indexchart.Series.Clear();
            indexchart.Header = "";
            if (((DataRowView)indexsamplecombo.SelectedItem) == null) return;
            string Sample = ((DataRowView)indexsamplecombo.SelectedItem)["sample"].ToString();
            // Rows marked Deleted are filtered out because reading their fields would throw; the
            // query is deferred, so the chart enumerates it when it binds.
            var llpoints = Dset.LL
                .AsEnumerable()
                .Where(row => row.RowState != DataRowState.Deleted && row.Field<string>("sample") == Sample)
                .Select(row => new
                {
                    cranks = row.Field<int>("cranks"),
                    w = row.Field<double>("w")
                });

            var lllineseries = new ScatterSeries()
            {
                ListenPropertyChange = true,
                Label = "Liquid Limit Test Points",
                ScatterHeight = 10,
                ScatterWidth = 10,
                ItemsSource = llpoints,
                XBindingPath = "cranks",
                YBindingPath = "w"
            };
            indexchart.Series.Add(lllineseries);

            // The single & evaluates every operand, so the fitline.semilog call runs even when a
            // column is DBNull; the fit is drawn only if all three values are present and that
            // call yields at least one item.
            if (
               ((DataRowView)indexsamplecombo.SelectedItem)["llx"] != DBNull.Value &
               ((DataRowView)indexsamplecombo.SelectedItem)["lly"] != DBNull.Value &
               ((DataRowView)indexsamplecombo.SelectedItem)["llslope"] != DBNull.Value &
               fitline.semilog(Dset.LL, 10, 5, Sample).Count() > 0
               )
            {
                double llslope = Convert.ToDouble(((DataRowView)indexsamplecombo.SelectedItem)["llslope"].ToString());
                double llx = Convert.ToDouble(((DataRowView)indexsamplecombo.SelectedItem)["llx"].ToString());
                double lly = Convert.ToDouble(((DataRowView)indexsamplecombo.SelectedItem)["lly"].ToString());
                // The line passes through (llx, lly), so intercept = lly − slope·ln(llx). Example:
                // slope −10, llx 20, lly 50 gives intercept = 50 + 10·2.9957 ≈ 79.96.
                double intercept = lly - llslope * Math.Log(llx);
                // Continuing the example: −10·ln 25 + 79.96 ≈ −32.19 + 79.96 ≈ 47.77, which
                // becomes ll.
                double llmanual = llslope * Math.Log(25) + intercept;
                ((DataRowView)indexsamplecombo.SelectedItem).Row["ll"] = llmanual;
                // With autoclassify on, the same value is also copied into classll; otherwise
                // classll keeps what it had.
                if (JalvaTra.Properties.Settings.Default.autoclassify )
                {
                    ((DataRowView)indexsamplecombo.SelectedItem)["classll"] = llmanual;
                }



                // Three points are enough for the line series; since ln 1 = 0, the point at N=1 is
                // simply the intercept.
                var llfittingpoints = new System.Data.DataTable();
                llfittingpoints.Columns.Add("cranks", typeof(int));
                llfittingpoints.Columns.Add("w", typeof(double));
                llfittingpoints.Rows.Add(1, llslope * Math.Log(1) + intercept);
                llfittingpoints.Rows.Add(25, llslope * Math.Log(25) + intercept);
                llfittingpoints.Rows.Add(99, llslope * Math.Log(99) + intercept);

                var lllmanualfittingseries = new LineSeries()
                {
                    ListenPropertyChange = true,
                    Label = "Manual Fitting Line",
                    ItemsSource = llfittingpoints,
                    XBindingPath = "cranks",
                    YBindingPath = "w"

                };
                indexchart.Series.Add(lllmanualfittingseries);

                // Three points drawing a corner from the y axis across to N=25 and down to w=0,
                // marking where the line reaches N=25.
                var suggllpoints = new System.Data.DataTable();
                suggllpoints.Columns.Add("cranks", typeof(int));
                suggllpoints.Columns.Add("w", typeof(double));
                suggllpoints.Rows.Add(0, llmanual);
                suggllpoints.Rows.Add(25, llmanual);
                suggllpoints.Rows.Add(25, 0.0);
                var suggllseries = new LineSeries()
                {
                    ListenPropertyChange = true,
                    Label = "N=25, LL Value",

                    ItemsSource = suggllpoints,
                    XBindingPath = "cranks",
                    YBindingPath = "w"

                };
                indexchart.Series.Add(suggllseries);

                var manualpoint = new ScatterSeries()
                {
                    ListenPropertyChange = true,
                    Label = "Manual Point",

                    ScatterHeight = 10,
                    ScatterWidth = 10
                };

                // The manual point uses the same cranks/w columns as the other series. The
                // int-typed cranks column converts llx when the row is added, so llx must be
                // convertible to an integer.
                var manualpointitemssource = new System.Data.DataTable();
                manualpointitemssource.Columns.Add("cranks", typeof(int));
                manualpointitemssource.Columns.Add("w", typeof(double));
                manualpointitemssource.Rows.Add(llx, lly);
                manualpoint.ItemsSource = manualpointitemssource;
                manualpoint.XBindingPath = "cranks";
                manualpoint.YBindingPath = "w";
                indexchart.Series.Add(manualpoint);


            }
            // The header is set even when no fit was drawn, so the sample name shows with only the
            // test points.
            indexchart.Header = Sample;
        }


        /// <summary>
        /// Recomputes the manual fit, so any change to llslope, llx or lly reaches ll and the chart
        /// only through this button.
        /// </summary>
        private void llmanual_Click(object sender, RoutedEventArgs e)
        {
            llmanualchart();
        }

        /// <summary>
        /// Redraws through llchart, then stores a 1024×500 render in the selected sample's
        /// llchartimage column.
        /// </summary>
        private void lladdimage_Click(object sender, RoutedEventArgs e)
        {
            llchart();
            addimage(indexsamplecombo, "Liquid Limit", indexcharthostgrid, 1024.0, 500.0, "llchartimage", indexchart);
        }


        /// <summary>
        /// Deletes the row under gravitygrid's current cell; with no current row, only the
        /// AcceptChanges calls run.
        /// </summary>
        private void DensityDel_Click(object sender, RoutedEventArgs e)
        {
            DataRowView rowView = gravitygrid.CurrentCell.Item as DataRowView;
            if (rowView != null)
            {
                rowView.Row.Delete();
            }

            // AcceptChanges right after Delete removes the row from the table at once, so no
            // Deleted-state row stays behind and RejectChanges cannot bring it back.
            Dset.Density.AcceptChanges();
            Dset.AcceptChanges();
        }

        /// <summary>
        /// Copies the project text boxes into the first General row and shows the project name on
        /// the projectfile label. Assumes that row exists.
        /// </summary>
        private void generalapply_Click(object sender, RoutedEventArgs e)
        {
            Dset.General.Rows[0]["labpartnersorganizations"] = org.Text.ToString();
            Dset.General.Rows[0]["client"] = client.Text.ToString();
            Dset.General.Rows[0]["project"] = project.Text.ToString();
            Dset.General.Rows[0]["projectno"] = projectno.Text.ToString();
            Dset.General.Rows[0]["location"] = location.Text.ToString();
            projectfile.Content = project.Text.ToString();
        }

        /// <summary>
        /// Lets the user choose a JPEG or PNG logo, shows it and stores its bytes in the General
        /// row.
        /// </summary>
        private void browslogo_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Title = "Select a picture";
            dlg.Filter = "All supported graphics|*.jpg;*.jpeg;*.png|" +
             "JPEG (*.jpg;*.jpeg)|*.jpg;*.jpeg|Portable Network Graphic (*.png)|*.png";
            if (dlg.ShowDialog() == true)
            {
                // The displayed image is loaded from the file URI; the stored bytes are read
                // separately through System.Drawing below.
                BitmapImage bitmapimage = new BitmapImage(new Uri(dlg.FileName));
                logoimage.Source = bitmapimage;
                // The using block disposes the GDI+ image after its bytes are copied, releasing
                // its hold on the file.
                using (System.Drawing.Image img = System.Drawing.Image.FromFile(dlg.FileName))
                {
                    byte[] imagebyte = imgToByteArray(img);
                    Dset.General.Rows[0]["logo"] = imagebyte;
                }



            }
        }

        /// <summary>
        /// Encodes in the image's own RawFormat, so a JPEG stays JPEG and a PNG stays PNG.
        /// </summary>
        public byte[] imgToByteArray(System.Drawing.Image img)
        {
            using (var mStream = new System.IO.MemoryStream())
            {
                img.Save(mStream, img.RawFormat);
                return mStream.ToArray();
            }
        }
        /// <summary>
        /// The stream stays open, since a GDI+ image made with FromStream needs it for later use.
        /// </summary>
        public System.Drawing.Image byteArrayToImage(byte[] byteArrayIn)
        {
            var mStream = new System.IO.MemoryStream(byteArrayIn);
            return System.Drawing.Image.FromStream(mStream);
        }

        /// <summary>
        /// Creates a sieve set under a unique, non-empty name and fills it with a copy of every
        /// Sieves row whose default flag is true.
        /// </summary>
        private void addsieveset_Click(object sender, RoutedEventArgs e)
        {
            string sievesetName = sievesetname.Text.ToString();
            if (sievesetName == "")
            {
                MessageBox.Show("Please enter sieve set name");

            }
            else if (Dset.Setnames.AsEnumerable().Where(row => row.setname.ToString() == sievesetName).Select(row => new { setname = row.setname.ToString() }).Count() > 0)
            {
                MessageBox.Show("This Sieve Set Name is already used. Please enter a unique name.");

            }
            else
            {
                Dset.Setnames.Rows.Add(sievesetName);
                // Copies number and opening instead of linking rows, so later edits to Sieves
                // leave existing sets unchanged.
                for (int i = 0; i < Dset.Sieves.Rows.Count; i++)
                {
                    if ((bool)Dset.Sieves.Rows[i]["default"] == true)
                    {
                        string sievenumber = (string)Dset.Sieves.Rows[i]["No"];
                        double sieveopening = (double)Dset.Sieves.Rows[i]["opening"];
                        Dset.Sieveset.Rows.Add(sievenumber, sieveopening, sievesetName);
                    }
                }
            }
        }

        /// <summary>
        /// Assigns the chosen sieve set to the sample in sieveassigngrid's current row and rebuilds
        /// that sample's Sievetest rows from the set, discarding earlier masses and results.
        /// </summary>
        private void assignsieve_Click(object sender, RoutedEventArgs e)
        {
            if (sievesetlist.SelectedIndex == -1)
            {
                MessageBox.Show("Please select a sieve set");
                return;
            }
            string selectedsieveset = (string)((DataRowView)(sievesetlist.SelectedItem))["setname"];
            string sampleBH = string.Empty;
            string sample = string.Empty;
            DataRowView rowView = sieveassigngrid.CurrentCell.Item as DataRowView;
            if (rowView != null)
            {
                rowView["setname"] = selectedsieveset;
                sampleBH = (string)rowView["BH"];
                sample = (string)rowView["sample"];
            }
            else
            {
                MessageBox.Show("Please select a sample");
                return;
            }
            // Runs backwards so that deleting rows does not shift the indexes still to be visited.
            for (int i = Dset.Sievetest.Rows.Count - 1; i >= 0; i--)
            {
                if (Dset.Sievetest.Rows[i]["sample"].ToString() == sample)
                {
                    Dset.Sievetest.Rows[i].Delete();
                }
            }
            // Committing here removes the deleted rows from Rows before new ones are added.
            Dset.Sievetest.AcceptChanges();
            // Clears the grain-size results and stored chart of the sample, since they came from
            // the old rows; only the first row with that sample name is changed.
            for (int i = 0; i < Dset.Samples.Rows.Count; i++)
            {
                if (Dset.Samples.Rows[i]["sample"].ToString() == sample)
                {
                    Dset.Samples.Rows[i]["d10"] = DBNull.Value;
                    Dset.Samples.Rows[i]["d30"] = DBNull.Value;
                    Dset.Samples.Rows[i]["d50"] = DBNull.Value;
                    Dset.Samples.Rows[i]["d60"] = DBNull.Value;
                    Dset.Samples.Rows[i]["M"] = DBNull.Value;
                    Dset.Samples.Rows[i]["sievechartimage"] = DBNull.Value;
                    break;
                }
            }
            Dset.Samples.AcceptChanges();

            for (int i = 0; i < Dset.Sieveset.Rows.Count; i++)
            {
                if (Dset.Sieveset.Rows[i]["setname"].ToString() == selectedsieveset)
                {
                    string sievenum = Dset.Sieveset.Rows[i]["No"].ToString();
                    double sieveopening = (double)Dset.Sieveset.Rows[i]["opening"];
                    // Column order is sample, BH, sieve No., opening, then five empty result
                    // columns that Mapply_Click and the user fill later.
                    Dset.Sievetest.Rows.Add(sample, sampleBH, sievenum, sieveopening, null, null, null, null, null);
                }
            }
            // The Pan row comes last and has no opening. Mapply_Click still counts its mass in the
            // total, but never gives it a cumulative percentage.
            Dset.Sievetest.Rows.Add(sample, sampleBH, "Pan", null, null, null, null, null, null);
            Dset.Sievetest.AcceptChanges();
            sievechart.Series.Clear();
        }

        /// <summary>
        /// Turns the entered masses of the selected sample into percent retained and cumulative
        /// percent retained, sets the percent passing at four fixed openings, then redraws and
        /// stores the sieve chart.
        /// </summary>
        private void Mapply_Click(object sender, RoutedEventArgs e)
        {
            if (sievesamplecombo.SelectedIndex == -1)
            {
                MessageBox.Show("Please select a sample");
                return;
            }
            if (Mvalue.Text == null)
            {
                return;
            }
            DataRowView rowView = sievesamplecombo.SelectedItem as DataRowView;
            string sample = string.Empty;
            if (rowView == null)
            {
                MessageBox.Show("Please select a sample");
                return;
            }
            sample = (string)rowView["sample"];
            // Every row of the sample, Pan included, needs a mass; one empty row stops the whole
            // calculation before anything is changed.
            for (int i = 0; i < Dset.Sievetest.Rows.Count; i++)
            {

                if (Dset.Sievetest.Rows[i]["sample"].ToString() == sample && Dset.Sievetest.Rows[i]["massretained"] == DBNull.Value)
                {

                    MessageBox.Show("Please enter Mass retained on each sieve");

                    return;
                }


            }
            Dset.Sievetest.AcceptChanges();
            double sum = 0;
            for (int i = 0; i < Dset.Sievetest.Rows.Count; i++)
            {
                if (Dset.Sievetest.Rows[i]["sample"].ToString() == sample)
                {
                    sum = sum + (double)Dset.Sievetest.Rows[i]["massretained"];
                }
            }

            // A zero total would divide by zero below, so nothing is computed.
            if (sum == 0)
            {
                return;
            }
            // Percent retained is mass / total · 100. Example: masses 10, 30 and 60 give a total
            // of 100 and percentages of 10, 30 and 60.
            for (int i = 0; i < Dset.Sievetest.Rows.Count; i++)
            {
                if (Dset.Sievetest.Rows[i]["sample"].ToString() == sample)
                {
                    double ii = (double)Dset.Sievetest.Rows[i]["massretained"];
                    Dset.Sievetest.Rows[i]["pmassretained"] = ii / sum * 100;
                }
            }
            // Cumulative retained for a sieve is the sum of percent retained over this sample's
            // sieves whose opening is at least as large. With openings 4.75 (10 %) and 2.0 (30 %)
            // plus a Pan (60 %), this gives 10 and 40. The Pan row is skipped because it has no
            // opening.
            for (int i = 0; i < Dset.Sievetest.Rows.Count; i++)
            {
                if (Dset.Sievetest.Rows[i]["sample"].ToString() == sample && Dset.Sievetest.Rows[i]["pmassretained"] != DBNull.Value)
                {
                    double cumsum = 0;
                    if (Dset.Sievetest.Rows[i]["opening"] != DBNull.Value)
                    {
                        double openingnow = (double)Dset.Sievetest.Rows[i]["opening"];
                        foreach (DataRow row in Dset.Sievetest.Rows)
                        {
                            if (row["opening"] != DBNull.Value && row["sample"].ToString() == sample && Convert.ToDouble(row["opening"].ToString()) >= openingnow)
                            {
                                cumsum = cumsum + (double)row["pmassretained"];
                            }
                        }
                        Dset.Sievetest.Rows[i]["cumulativepretained"] = cumsum;
                    }
                }
            }
            // Each of these four scans compares openings with an exact equality, so a match needs
            // the stored value to equal 0.075, 0.425, 2.0 or 4.75 exactly. Percent passing is 100
            // − cumulative; in the example above, 2.0 gives ppass10 = 60.
            foreach (DataRow row in Dset.Sievetest.Rows)
            {
                if (row["opening"] != DBNull.Value && row["sample"].ToString() == sample && Convert.ToDouble(row["opening"].ToString()) == 0.075)
                {
                    rowView["ppass200"] = 100 - Convert.ToDouble(row["cumulativepretained"].ToString());
                    // The loop stops early only with autoclassify on; otherwise it keeps scanning,
                    // and a later matching row would overwrite the value.
                    if (JalvaTra.Properties.Settings.Default.autoclassify)
                    {
                        rowView["classppass200"] = 100 - Convert.ToDouble(row["cumulativepretained"].ToString());
                        break;
                    }
                }
            }
            foreach (DataRow row in Dset.Sievetest.Rows)
            {
                if (row["opening"] != DBNull.Value && row["sample"].ToString() == sample && Convert.ToDouble(row["opening"].ToString()) == 0.425)
                {
                    rowView["ppass40"] = 100 - Convert.ToDouble(row["cumulativepretained"].ToString());
                    if (JalvaTra.Properties.Settings.Default.autoclassify)
                    {
                        rowView["classppass40"] = 100 - Convert.ToDouble(row["cumulativepretained"].ToString());
                        break;
                    }
                }
            }
            foreach (DataRow row in Dset.Sievetest.Rows)
            {
                if (row["opening"] != DBNull.Value && row["sample"].ToString() == sample && Convert.ToDouble(row["opening"].ToString()) == 2.0)
                {
                    rowView["ppass10"] = 100 - Convert.ToDouble(row["cumulativepretained"].ToString());
                    if (JalvaTra.Properties.Settings.Default.autoclassify)
                    {
                        rowView["classppass10"] = 100 - Convert.ToDouble(row["cumulativepretained"].ToString());
                        break;
                    }
                }
            }
            foreach (DataRow row in Dset.Sievetest.Rows)
            {
                if (row["opening"] != DBNull.Value && row["sample"].ToString() == sample && Convert.ToDouble(row["opening"].ToString()) == 4.75)
                {
                    rowView["ppass4"] = 100 - Convert.ToDouble(row["cumulativepretained"].ToString());
                    if (JalvaTra.Properties.Settings.Default.autoclassify)
                    {
                        rowView["classppass4"] = 100 - Convert.ToDouble(row["cumulativepretained"].ToString());
                        break;
                    }
                }
            }
            // Commits before drawing, then renders and stores the 1024×768 chart image for the
            // sample.
            Dset.Sievetest.AcceptChanges();
            Sievechart();
            addimage(sievesamplecombo, "Sieve", sievecharthostgrid, 1024.0, 768.0, "sievechartimage", sievechart);
        }

        /// <summary>
        /// Adds a sieve to the Sieves list, keeping the list in descending order of opening and
        /// rejecting an opening that is already listed.
        /// </summary>
        private void addsieve_Click(object sender, RoutedEventArgs e)
        {
            if (sieveno.Text.ToString() == "")
            {

                MessageBox.Show("Please enter Sieve No.");
                return;
            }
            string sievenum = sieveno.Text.ToString();
            double newopening;
            if (!double.TryParse(sieveopening.Text, out newopening))
            {
                MessageBox.Show("Please enter Sieve opening");
                return;
            }
            for (int i = 0; i < Dset.Sieves.Rows.Count; i++)
            {
                if (newopening == (double)Dset.Sieves.Rows[i]["opening"])
                {
                    MessageBox.Show("Sieve with " + newopening.ToString() + ",(mm) opening already exists");
                    return;
                }
            }
            // An opening smaller than the last and smallest one is simply appended.
            double lastsieveopening = (double)Dset.Sieves.Rows[Dset.Sieves.Rows.Count - 1]["opening"];
            if (newopening < lastsieveopening)
            {
                Dset.Sieves.Rows.Add(sievenum, newopening, "False");
                return;
            }
            // Otherwise the new row goes before the first sieve with a smaller opening. Example:
            // openings 4.75, 2.0, 0.425 with a new 1.0 skip 4.75 and 2.0, so it is inserted at
            // index 2.
            for (int i = 0; i < Dset.Sieves.Rows.Count; i++)
            {
                if (newopening > (double)Dset.Sieves.Rows[i]["opening"])
                {
                    DataRow newrow = Dset.Sieves.NewRow();
                    newrow["No"] = sievenum;
                    newrow["opening"] = newopening;
                    newrow["default"] = "False";
                    Dset.Sieves.Rows.InsertAt(newrow, i);
                    return;
                }
            }
        }
        /// <summary>
        /// Plots opening against pfiner for the selected sample as points and as a connecting line.
        /// Rows without pfiner are left out, and the chart is left empty when no row qualifies.
        /// </summary>
        public void Sievechart()
        {
            sievechart.Series.Clear();
            sievechart.Header = "";
            if (((DataRowView)sievesamplecombo.SelectedItem) == null) return;
            string sample = ((DataRowView)sievesamplecombo.SelectedItem)["sample"].ToString();
            System.Data.DataTable pfinerforchart = new System.Data.DataTable();
            pfinerforchart.Columns.Add("opening", typeof(double));
            pfinerforchart.Columns.Add("pfiner", typeof(double));
            for (int i = 0; i < Dset.Sievetest.Rows.Count; i++)
            {
                if (Dset.Sievetest.Rows[i]["sample"].ToString() == sample && Dset.Sievetest.Rows[i]["pfiner"] != DBNull.Value)
                {
                    // The opening cast assumes every row that has pfiner also has a numeric
                    // opening.
                    double diameters = (double)Dset.Sievetest.Rows[i]["opening"];
                    double percentfiner = (double)Dset.Sievetest.Rows[i]["pfiner"];
                    pfinerforchart.Rows.Add(diameters, percentfiner);
                }
            }

            if (pfinerforchart.Rows.Count == 0)
            {
                return;
            }
            var cellsizepoints = new ScatterSeries()
            {
                ListenPropertyChange = true,
                ScatterHeight = 10,
                ScatterWidth = 10,
                ItemsSource = pfinerforchart,
                XBindingPath = "opening",
                YBindingPath = "pfiner"

            };
            sievechart.Series.Add(cellsizepoints);

            var cellsizelogline = new LineSeries()
            {
                ListenPropertyChange = true,
                SortDirection = Direction.Ascending,
                ItemsSource = pfinerforchart,
                XBindingPath = "opening",
                YBindingPath = "pfiner"
            };
            sievechart.Series.Add(cellsizelogline);
            sievechart.Header = sample;


        }

        /// <summary>
        /// Re-renders and stores the sieve chart as it stands, with no recalculation.
        /// </summary>
        private void sieveaddimage_Click(object sender, RoutedEventArgs e)
        {
            addimage(sievesamplecombo, "Sieve", sievecharthostgrid, 1024.0, 768.0, "sievechartimage", sievechart);
        }
        private static void HydroTableRowChanged(object sender, System.Data.DataRowChangeEventArgs e)
        {
        }

        /// <summary>
        /// Plots the hydrometer D against PFiner of the selected sample. The line follows Hydro row
        /// order, and rows without D are skipped.
        /// </summary>
        public void Hydrochart()
        {
            hydrochart.Series.Clear();
            hydrochart.Header = "";
            if (((DataRowView)hydrosamplecombo.SelectedItem) == null) return;
            string sample = ((DataRowView)hydrosamplecombo.SelectedItem)["sample"].ToString();
            System.Data.DataTable pfinerforchart = new System.Data.DataTable();
            pfinerforchart.Columns.Add("D", typeof(double));
            pfinerforchart.Columns.Add("PFiner", typeof(double));
            for (int i = 0; i < Dset.Hydro.Rows.Count; i++)
            {
                if (Dset.Hydro.Rows[i]["sample"].ToString() == sample && Dset.Hydro.Rows[i]["D"] != DBNull.Value)
                {
                    double diameters = (double)Dset.Hydro.Rows[i]["D"];
                    double percentfiner = (double)Dset.Hydro.Rows[i]["PFiner"];
                    pfinerforchart.Rows.Add(diameters, percentfiner);
                }
            }
            if (pfinerforchart.Rows.Count == 0)
            {
                return;
            }
            var cellsizepoints = new ScatterSeries()
            {
                ListenPropertyChange = true,
                ScatterHeight = 10,
                ScatterWidth = 10,
                ItemsSource = pfinerforchart,
                XBindingPath = "D",
                YBindingPath = "PFiner"
            };
            hydrochart.Series.Add(cellsizepoints);

            var cellsizelogline = new LineSeries()
            {
                ListenPropertyChange = true,
                ItemsSource = pfinerforchart,
                XBindingPath = "D",
                YBindingPath = "PFiner"
            };
            hydrochart.Series.Add(cellsizelogline);

            hydrochart.Header = sample;
        }


        /// <summary>
        /// Saves the four sample inputs from the text boxes, then computes A and D for every Hydro
        /// row of the selected sample and redraws and stores the hydrometer chart.
        /// </summary>
        private void hydroinputapply_Click(object sender, RoutedEventArgs e)
        {
            string hydrosample = string.Empty;
            // Commits pending edits first so that grid values typed before the click are part of
            // the rows read below.
            Dset.Samples.AcceptChanges();
            Dset.Hydro.AcceptChanges();
            DataRowView rowView = hydrosamplecombo.SelectedItem as DataRowView;
            if (rowView == null)
            {
                return;
            }
            hydrosample = rowView["sample"].ToString();
            double Ms, Fm, Fz, Gs;
            // The non-short-circuit | makes each TryParse run, so all four variables are
            // definitely assigned even when an earlier one fails.
            if (!double.TryParse(HydroMs.Text, out Ms) | !double.TryParse(hydrofm.Text, out Fm) | !double.TryParse(hydrofz.Text, out Fz) | !double.TryParse(hydroGs.Text, out Gs))
            {
                MessageBox.Show("Please enter Fm, Gs, Fz and Ms");
                return;
            }
            rowView["HydroMs"] = Ms;
            rowView["HydroFm"] = Fm;
            rowView["HydroFz"] = Fz;
            rowView["HydroGs"] = Gs;

            for (int i = 0; i < Dset.Hydro.Rows.Count; i++)
            {
                if (Dset.Hydro.Rows[i]["sample"].ToString() == hydrosample)
                {
                    double effectivedepth = Convert.ToDouble(Dset.Hydro.Rows[i]["L"].ToString());
                    double temperature = Convert.ToDouble(Dset.Hydro.Rows[i]["T"].ToString());
                    // Each row's own Gs column is used here; the HydroGs value just saved on the
                    // sample row does not enter the calculation.
                    double specificgravity = Convert.ToDouble(Dset.Hydro.Rows[i]["Gs"].ToString());
                    double settingtime = Convert.ToDouble(Dset.Hydro.Rows[i]["time"].ToString());
                    // A = sqrt(0.0007242 / (100·(Gs − 1)) · 10^(247.8 / (132.24 + T))). Example:
                    // Gs 2.65 and T 20 give 4.389e-6 · 42.44 ≈ 1.863e-4, so A ≈ 0.01365.
                    double val = Math.Pow(0.0007242 / ((100 * (specificgravity - 1))) * Math.Pow(10, (247.8 / (132.24 + temperature))), 0.5);
                    Dset.Hydro.Rows[i]["A"] = val;
                    // D = A·sqrt(L / time); with L 10 and time 1 this is 0.01365 · 3.162 ≈ 0.0432.
                    // A zero time with positive L makes the result infinite, and D is then left
                    // unchanged.
                    if (val * Math.Pow(effectivedepth / settingtime, 0.5) != Double.PositiveInfinity)
                    {
                        Dset.Hydro.Rows[i]["D"] = val * Math.Pow(effectivedepth / settingtime, 0.5);
                    }
                }
            }
            Dset.Hydro.AcceptChanges();
            Hydrochart();
            addimage(hydrosamplecombo, "Hydrometer", hydrocharthostgrid, 1024.0, 500.0, "hydrochartimage", hydrochart);
        }



        /// <summary>
        /// Renders a chart at a fixed size to a 300 dpi PNG and stores the bytes in the named
        /// column of the combo box's selected row.
        /// </summary>
        public void addimage(ComboBoxAdv combobox, string testname, Grid hostgrid, double width, double height, string samplechartcolumnname, SfChart chart)
        {
            DataRowView rowView = combobox.SelectedItem as DataRowView;
            if (rowView == null) return;
            double dpi = 300.0;
            // Scale is 300 / 96 = 3.125, so a 1024×768 area becomes a 3200×2400 pixel bitmap.
            double scale = dpi / 96;
            // A WPF element can have only one parent, so the chart is taken out of its host grid
            // before it is put in the off-screen grid.
            hostgrid.Children.Remove(chart);
            // The white background is part of the rendered area, so the PNG is not transparent.
            var background = new SolidColorBrush(Colors.White);
            var saveareagrid = new Grid()
            {
                Background = background,
                Height = height,
                Width = width

            };
            saveareagrid.Children.Add(chart);
            // Measure, Arrange and UpdateLayout give the detached grid a real layout at the
            // requested size; without them it would render empty or at the wrong size.
            saveareagrid.Measure(new System.Windows.Size(saveareagrid.Width, saveareagrid.Height));
            saveareagrid.Arrange(new System.Windows.Rect(0, 0, saveareagrid.Width, saveareagrid.Height));
            saveareagrid.UpdateLayout();
            var renderTarget = new RenderTargetBitmap(
          (int)(width * scale), (int)(height * scale), // resize it to this proportions
            dpi, dpi, PixelFormats.Pbgra32);
            renderTarget.Render(saveareagrid);
            var stream = new System.IO.MemoryStream();
            using (stream)
            {
                var bytencdr = new PngBitmapEncoder();
                bytencdr.Frames.Add(BitmapFrame.Create(renderTarget));

                // The bytes written to the stream are the 300 dpi render that this PNG encoder
                // holds.
                bytencdr.Save(stream);
            }
            // MemoryStream.ToArray still returns the written bytes after the stream is disposed.
            var imagebyte = stream.ToArray();
            stream.Dispose();
            rowView[samplechartcolumnname] = imagebyte;
            saveareagrid.Children.Remove(chart);
            // The chart goes back at the end of the host grid's Children; its attached grid row
            // and column settings stay with it.
            hostgrid.Children.Add(chart);
        }

        /// <summary>
        /// Deletes the Hydro row under the grid's current cell and commits at once, so the row
        /// leaves the table without a Deleted-state copy.
        /// </summary>
        private void Hydrodel_Click(object sender, RoutedEventArgs e)
        {
            DataRowView rowView = Hydrogrid.CurrentCell.Item as DataRowView;
            if (rowView != null)
            {
                rowView.Row.Delete();
            }

            Dset.Hydro.AcceptChanges();
            Dset.AcceptChanges();
        }
    }

}
