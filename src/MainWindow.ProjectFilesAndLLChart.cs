/*
 * Creates, opens and saves the project file, which is the whole Dset data set written as Unicode
 * XML at the path held in filename. The file's handlers also delete the current row from the
 * sample, water content and liquid limit grids, and draw the liquid limit chart. new_Click and
 * open_Click both set filename and fill Dset, seed the sieve and HydroFt tables, enable the main
 * tab, attach chart legends and put the same five labels on llxaxis. save_Click writes Dset back
 * to filename, so one of them must have run first. llchart reads the LL rows of the sample picked
 * in indexsamplecombo, fits a line through them with fitline.semilog, and stores the fitted value
 * at 25 cranks in that sample's ll column.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using Syncfusion.UI.Xaml.Charts;
using Microsoft.Win32;
using System.Xml;
using System.Text;
using System.Data;
using softworkz;
using clabel = Syncfusion.UI.Xaml.Charts.ChartAxisLabel;

namespace JalvaTra
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        private void new_Click(object sender, RoutedEventArgs e)
        {

            int methodName;
            // The integer result of this check decides whether the program goes on: any value
            // above zero calls Shutdown on the running application.
            methodName = DNA.DNA_ValidateCDM5(App.ProductKey);
            if (methodName > 0) Application.Current.Shutdown();
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.FileName = "JalvaTra"; // Default file name
            dialog.DefaultExt = ".DLab"; // Default file extension
            dialog.Filter = "DLab documents (.DLab)|*.DLab"; // Filter files by extension

            // Show save file dialog box
            bool? result = dialog.ShowDialog();

            // ShowDialog returns a nullable bool, and only an explicit true (a file was chosen)
            // goes on, so Cancel or closing the box leaves the current project and filename as
            // they were.
            if (result == true)
            {
                {
                    // Clear empties every table but keeps the schema. The empty set is then
                    // written out so that the chosen path exists as a file before any data is
                    // added, and FileMode.Create truncates any existing file of that name.
                    this.Dset.Clear();
                    filename = dialog.FileName;
                    XmlTextWriter dsetWriter = new XmlTextWriter(new FileStream(filename, FileMode.Create), Encoding.Unicode);
                    this.Dset.WriteXml(dsetWriter);
                    dsetWriter.Close();
                    // The file just written holds no rows, so reading it back leaves Dset empty,
                    // and filename now names a real file that save_Click can overwrite.
                    this.Dset.ReadXml(filename);
                    // The single General row holds project-wide settings. A new project starts
                    // with "gr" for water content, liquid limit and plastic limit, and "lb" for
                    // the Proctor test, and open_Click maps exactly these values back to index 0
                    // of each unit box.
                    DataRow workrow = this.Dset.General.NewRow();
                    workrow["wunit"] = "gr";
                    workrow["llunit"] = "gr";
                    workrow["plunit"] = "gr";
                    workrow["proctorunit"] = "lb";
                    this.Dset.General.Rows.Add(workrow);
                    this.org.Text = "";
                    this.client.Text = "";
                    this.project.Text = "";
                    this.projectno.Text = "";
                    this.location.Text = "";
                    this.projectfile.Content = "";
                    // The check box takes the stored application setting, not a value from the
                    // file.
                    this.autoclassify.IsChecked = JalvaTra.Properties.Settings.Default.autoclassify;
                    {
                        // Each sieve row is its number as text, its opening in millimetres and a
                        // "True"/"False" text flag. The 25 rows run from No. 4 (4.75) down to No.
                        // 200 (0.075) in falling size order, and open_Click seeds the same rows
                        // when a file has none.
                        this.Dset.Sieves.Rows.Add("4", 4.75, "True");
                        this.Dset.Sieves.Rows.Add("5", 4, "False");
                        this.Dset.Sieves.Rows.Add("6", 3.35, "False");
                        this.Dset.Sieves.Rows.Add("7", 2.8, "False");
                        this.Dset.Sieves.Rows.Add("8", 2.36, "False");
                        this.Dset.Sieves.Rows.Add("10", 2, "True");
                        this.Dset.Sieves.Rows.Add("12", 1.7, "False");
                        this.Dset.Sieves.Rows.Add("14", 1.4, "False");
                        this.Dset.Sieves.Rows.Add("16", 1.18, "False");
                        this.Dset.Sieves.Rows.Add("18", 1, "False");
                        this.Dset.Sieves.Rows.Add("20", 0.85, "True");
                        this.Dset.Sieves.Rows.Add("25", 0.71, "False");
                        this.Dset.Sieves.Rows.Add("30", 0.6, "False");
                        this.Dset.Sieves.Rows.Add("35", 0.5, "False");
                        this.Dset.Sieves.Rows.Add("40", 0.425, "True");
                        this.Dset.Sieves.Rows.Add("45", 0.355, "False");
                        this.Dset.Sieves.Rows.Add("50", 0.3, "False");
                        this.Dset.Sieves.Rows.Add("60", 0.25, "True");
                        this.Dset.Sieves.Rows.Add("70", 0.212, "False");
                        this.Dset.Sieves.Rows.Add("80", 0.18, "False");
                        this.Dset.Sieves.Rows.Add("100", 0.15, "False");
                        this.Dset.Sieves.Rows.Add("120", 0.125, "False");
                        this.Dset.Sieves.Rows.Add("140", 0.106, "True");
                        this.Dset.Sieves.Rows.Add("170", 0.09, "False");
                        this.Dset.Sieves.Rows.Add("200", 0.075, "True");
                    }
                    {
                        // HydroFt gets 14 number pairs with 15 through 28 in rising order in the
                        // first column, the same pairs open_Click adds to a file without them.
                        this.Dset.HydroFt.Rows.Add(15, -1.1);
                        this.Dset.HydroFt.Rows.Add(16, -0.9);
                        this.Dset.HydroFt.Rows.Add(17, -0.7);
                        this.Dset.HydroFt.Rows.Add(18, -0.5);
                        this.Dset.HydroFt.Rows.Add(19, -0.3);
                        this.Dset.HydroFt.Rows.Add(20, 0);
                        this.Dset.HydroFt.Rows.Add(21, 0.2);
                        this.Dset.HydroFt.Rows.Add(22, 0.4);
                        this.Dset.HydroFt.Rows.Add(23, 0.7);
                        this.Dset.HydroFt.Rows.Add(24, 1);
                        this.Dset.HydroFt.Rows.Add(25, 1.3);
                        this.Dset.HydroFt.Rows.Add(26, 1.65);
                        this.Dset.HydroFt.Rows.Add(27, 2);
                        this.Dset.HydroFt.Rows.Add(28, 2.5);
                    }
                }
                // Save and the tabs come on only after a file has been chosen, while the two
                // consolidation image buttons start switched off for the new, empty project.
                save.IsEnabled = true;
                maintab.IsEnabled = true;
                cons3addimage.IsEnabled = false;
                cons4addimage.IsEnabled = false;
                maintab.Visibility = System.Windows.Visibility.Visible;
                infoT.IsEnabled = true;
                BHT.IsEnabled = true;
                maintab.IsEnabled = true;
                this.lllegend.CheckBoxVisibility = System.Windows.Visibility.Visible;
                this.indexchart.Legend = lllegend;
                // Each custom label sits at log10 of its value rounded to three places: 20 gives
                // 1.301, 25 gives 1.398, 30 gives 1.477, 40 gives 1.602 and 50 gives 1.699. The
                // labels line up with those values only on an axis whose positions are in log10
                // units.
                clabel label2 = new Syncfusion.UI.Xaml.Charts.ChartAxisLabel()  {
                 Position = Math.Round(Math.Log(25.0, 10), 3),
                 LabelContent = "25"
             };
                clabel label1 = new Syncfusion.UI.Xaml.Charts.ChartAxisLabel()  {
                 Position = Math.Round(Math.Log(20.0, 10), 3),
                 LabelContent = "20"
             };
                clabel label3 = new Syncfusion.UI.Xaml.Charts.ChartAxisLabel()  {
                 Position = Math.Round(Math.Log(30.0, 10), 3),
                 LabelContent = "30"
             };
                clabel label4 = new Syncfusion.UI.Xaml.Charts.ChartAxisLabel()  {
                 Position = Math.Round(Math.Log(40.0, 10), 3),
                 LabelContent = "40"
             };
                clabel label5 = new Syncfusion.UI.Xaml.Charts.ChartAxisLabel()  {
                 Position = Math.Round(Math.Log(50.0, 10), 3),
                 LabelContent = "50"
             };
                // The labels of an earlier new or open are cleared before these five are added.
                this.llxaxis.CustomLabels.Clear();
                this.llxaxis.CustomLabels.Add(label1);
                this.llxaxis.CustomLabels.Add(label2);
                this.llxaxis.CustomLabels.Add(label3);
                this.llxaxis.CustomLabels.Add(label4);
                this.llxaxis.CustomLabels.Add(label5);
                this.sievelegend.CheckBoxVisibility = System.Windows.Visibility.Visible;
                this.sievechart.Legend = sievelegend;
                this.hydrolegend.CheckBoxVisibility = System.Windows.Visibility.Visible;
                this.hydrochart.Legend = hydrolegend;
                this.dshearlegend.CheckBoxVisibility = System.Windows.Visibility.Visible;
                this.directshearChart.Legend = dshearlegend;
                this.proctorlegend.CheckBoxVisibility = System.Windows.Visibility.Visible;
                this.proctorsfchart.Legend = proctorlegend;
                this.unconfinedlegend.CheckBoxVisibility = System.Windows.Visibility.Visible;
                this.unconfinedchart.Legend = unconfinedlegend;
                this.cons4legend.CheckBoxVisibility = System.Windows.Visibility.Visible;
                this.cons4chart.Legend = cons4legend;
                // Index 0 in each unit box matches the "gr" and "lb" values just written to the
                // General row.
                proctorunit.SelectedIndex = 0;
                plunit.SelectedIndex = 0;
                llunit.SelectedIndex = 0;
                wunit.SelectedIndex = 0;
            }
        }

        private void open_Click(object sender, RoutedEventArgs e)
        {
            int methodName;
            // This follows the same pattern as new_Click but with a different check call, and a
            // positive result shuts the application down.
            methodName = DNA.DNA_ValidateCDM2(App.ProductKey);
            if(methodName>0)  Application.Current.Shutdown();
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.FileName = "JalvaTra"; // Default file name
            dialog.DefaultExt = ".DLab"; // Default file extension
            dialog.Filter = "DLab documents (.DLab)|*.DLab"; // Filter files by extension

            // Show open file dialog box
            

            bool? result = dialog.ShowDialog();
            
            if (result == true)
            {
                // Picking the file that is already loaded only shows a message and returns, so the
                // data in memory is not replaced by a reload from disk.
                if (dialog.FileName == filename) { System.Windows.MessageBox.Show(filename + " is already open.");return; }
                // ReadXml adds rows to whatever the set already holds, so Clear and AcceptChanges
                // first remove every row and pending change; otherwise two projects would mix.
                Dset.Clear();
                Dset.AcceptChanges();
                filename = dialog.FileName;
                this.Dset.ReadXml(filename);
  
                // A file with no General row gets a blank one so that every Rows[0] read below has
                // a row. Its unit columns are then empty, so they fall to the else branches
                // further down.
                if (Dset.General.Rows.Count == 0) { DataRow workrow = Dset.General.NewRow(); Dset.General.Rows.Add(workrow); };

                // Calling ToString on a DBNull cell gives an empty string, so blank fields show as
                // empty text rather than failing.
                this.org.Text = Dset.General.Rows[0]["labpartnersorganizations"].ToString(); 
                this.client.Text = Dset.General.Rows[0]["client"].ToString();
                this.project.Text = Dset.General.Rows[0]["project"].ToString();
                this.projectno.Text = Dset.General.Rows[0]["projectno"].ToString();
                this.location.Text = Dset.General.Rows[0]["location"].ToString();
                // The project file label shows the project name column, not the file path.
                this.projectfile.Content = Dset.General.Rows[0]["project"].ToString();
                this.autoclassify.IsChecked = JalvaTra.Properties.Settings.Default.autoclassify;

                // Sieves and HydroFt are seeded only when the file holds no rows for them, so a
                // file's own edited lists are kept as loaded.
                if (Dset.Sieves.Rows.Count == 0)
                {

                    Dset.Sieves.Rows.Add("4", 4.75, "True");
                    Dset.Sieves.Rows.Add("5", 4, "False");
                    Dset.Sieves.Rows.Add("6", 3.35, "False");
                    Dset.Sieves.Rows.Add("7", 2.8, "False");
                    Dset.Sieves.Rows.Add("8", 2.36, "False");
                    Dset.Sieves.Rows.Add("10", 2, "True");
                    Dset.Sieves.Rows.Add("12", 1.7, "False");
                    Dset.Sieves.Rows.Add("14", 1.4, "False");
                    Dset.Sieves.Rows.Add("16", 1.18, "False");
                    Dset.Sieves.Rows.Add("18", 1, "False");
                    Dset.Sieves.Rows.Add("20", 0.85, "True");
                    Dset.Sieves.Rows.Add("25", 0.71, "False");
                    Dset.Sieves.Rows.Add("30", 0.6, "False");
                    Dset.Sieves.Rows.Add("35", 0.5, "False");
                    Dset.Sieves.Rows.Add("40", 0.425, "True");
                    Dset.Sieves.Rows.Add("45", 0.355, "False");
                    Dset.Sieves.Rows.Add("50", 0.3, "False");
                    Dset.Sieves.Rows.Add("60", 0.25, "True");
                    Dset.Sieves.Rows.Add("70", 0.212, "False");
                    Dset.Sieves.Rows.Add("80", 0.18, "False");
                    Dset.Sieves.Rows.Add("100", 0.15, "False");
                    Dset.Sieves.Rows.Add("120", 0.125, "False");
                    Dset.Sieves.Rows.Add("140", 0.106, "True");
                    Dset.Sieves.Rows.Add("170", 0.09, "False");
                    Dset.Sieves.Rows.Add("200", 0.075, "True");

                }

                if (Dset.HydroFt.Rows.Count == 0)
                {

                    Dset.HydroFt.Rows.Add(15, -1.1);
                    Dset.HydroFt.Rows.Add(16, -0.9);
                    Dset.HydroFt.Rows.Add(17, -0.7);
                    Dset.HydroFt.Rows.Add(18, -0.5);
                    Dset.HydroFt.Rows.Add(19, -0.3);
                    Dset.HydroFt.Rows.Add(20, 0);
                    Dset.HydroFt.Rows.Add(21, 0.2);
                    Dset.HydroFt.Rows.Add(22, 0.4);
                    Dset.HydroFt.Rows.Add(23, 0.7);
                    Dset.HydroFt.Rows.Add(24, 1);
                    Dset.HydroFt.Rows.Add(25, 1.3);
                    Dset.HydroFt.Rows.Add(26, 1.65);
                    Dset.HydroFt.Rows.Add(27, 2);
                    Dset.HydroFt.Rows.Add(28, 2.5);
                }

                this.save.IsEnabled = true;
                maintab.IsEnabled = true;

                maintab.Visibility = System.Windows.Visibility.Visible;
                infoT.IsEnabled = true;
                BHT.IsEnabled = true;
                maintab.IsEnabled = true;
                this.lllegend.CheckBoxVisibility = System.Windows.Visibility.Visible;
                this.indexchart.Legend = lllegend;
                clabel label2 = new clabel()
                {
                    Position = Math.Round(Math.Log(25, 10), 3),
                    LabelContent = "25"
                };
                clabel label1 = new clabel()
                {
                    Position = Math.Round(Math.Log(20, 10), 3),
                    LabelContent = "20"
                };
                clabel label3 = new clabel()
                {
                    Position = Math.Round(Math.Log(30, 10), 3),
                    LabelContent = "30"
                };
                clabel label4 = new clabel()
                {
                    Position = Math.Round(Math.Log(40, 10), 3),
                    LabelContent = "40"
                };
                clabel label5 = new clabel()
                {
                    Position = Math.Round(Math.Log(50, 10), 3),
                    LabelContent = "50"
                };
                this.llxaxis.CustomLabels.Clear();
                this.llxaxis.CustomLabels.Add(label1);
                this.llxaxis.CustomLabels.Add(label2);
                this.llxaxis.CustomLabels.Add(label3);
                this.llxaxis.CustomLabels.Add(label4);
                this.llxaxis.CustomLabels.Add(label5);

                // The logo column holds raw image bytes. CacheOption OnLoad makes the bitmap
                // decode fully during EndInit, so the MemoryStream can be disposed at the end of
                // the using block while the image stays usable.
                System.Windows.Media.Imaging.BitmapImage logo = new System.Windows.Media.Imaging.BitmapImage();
                if (Dset.General.Rows.Count > 0)
                {
                    if (Dset.General.Rows[0]["logo"] != DBNull.Value)
                    {
                        using (System.IO.MemoryStream ms = new System.IO.MemoryStream((byte[])Dset.General.Rows[0]["logo"]))
                        {
                            logo.BeginInit();
                            logo.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                            logo.StreamSource = ms;
                            logo.EndInit();
                        };
                        logoimage.Source = logo;
                    }
                }
                this.org.Text = Dset.General.Rows[0]["labpartnersorganizations"].ToString();
                this.client.Text = Dset.General.Rows[0]["client"].ToString();
                this.project.Text = Dset.General.Rows[0]["project"].ToString();
                this.projectno.Text = Dset.General.Rows[0]["projectno"].ToString();
                this.location.Text = Dset.General.Rows[0]["location"].ToString();
                this.sievelegend.CheckBoxVisibility = System.Windows.Visibility.Visible;
                this.sievechart.Legend = sievelegend;
                this.dshearlegend.CheckBoxVisibility = System.Windows.Visibility.Visible;
                this.directshearChart.Legend = dshearlegend;
                this.proctorlegend.CheckBoxVisibility = System.Windows.Visibility.Visible;
                this.proctorsfchart.Legend = proctorlegend;
                this.unconfinedlegend.CheckBoxVisibility = System.Windows.Visibility.Visible;
                this.unconfinedchart.Legend = unconfinedlegend;
                this.unconfinedlegend.CheckBoxVisibility = System.Windows.Visibility.Visible;
                this.unconfinedchart.Legend = unconfinedlegend;
                this.cons4legend.CheckBoxVisibility = System.Windows.Visibility.Visible;
                this.cons4chart.Legend = cons4legend;
                // classify runs only after every table has been loaded and seeded and the
                // autoclassify box has been set.
                classify();
                // Each unit test compares the stored text exactly. Only "gr" gives index 0 and
                // gram column headers; any other value, including the empty one from a blank
                // General row, gives index 1 and pound headers.
                if (Dset.General.Rows[0]["wunit"].ToString() == "gr")
                {
                    this.wunit.SelectedIndex = 0;
                    this.wtable1.Header = "mass of container and moist specimen,(gr)";
                    this.wtable2.Header = "mass of container and oven dry specimen,(gr)";
                    this.wtable3.Header = "mass of container,(gr)";
                    this.wtable4.Header = "mass of water,(gr)";
                    this.wtable5.Header = "mass of oven dry specimen,(gr)";
                }
                else
                {
                    this.wunit.SelectedIndex = 1;
                    this.wtable1.Header = "mass of container and moist specimen,(lb)";
                    this.wtable2.Header = "mass of container and oven dry specimen,(lb)";
                    this.wtable3.Header = "mass of container,(lb)";
                    this.wtable4.Header = "mass of water,(lb)";
                    this.wtable5.Header = "mass of oven dry specimen,(lb)";
                }
                if (Dset.General.Rows[0]["llunit"].ToString() == "gr")
                {
                    this.llunit.SelectedIndex = 0;
                    this.lltable1.Header = "mass of container and moist specimen,(gr)";
                    this.lltable2.Header = "mass of container and oven dry specimen,(gr)";
                    this.lltable3.Header = "mass of container,(gr)";
                    this.lltable4.Header = "mass of water,(gr)";
                    this.lltable5.Header = "mass of oven dry specimen,(gr)";
                }
                else
                {
                    this.llunit.SelectedIndex = 1;
                    this.lltable1.Header = "mass of container and moist specimen,(lb)";
                    this.lltable2.Header = "mass of container and oven dry specimen,(lb)";
                    this.lltable3.Header = "mass of container,(lb)";
                    this.lltable4.Header = "mass of water,(lb)";
                    this.lltable5.Header = "mass of oven dry specimen,(lb)";
                }
                if (Dset.General.Rows[0]["plunit"].ToString() == "gr")
                {
                    this.plunit.SelectedIndex = 0;
                    this.pltable1.Header = "mass of container and moist specimen,(gr)";
                    this.pltable2.Header = "mass of container and oven dry specimen,(gr)";
                    this.pltable3.Header = "mass of container,(gr)";
                    this.pltable4.Header = "mass of water,(gr)";
                    this.pltable5.Header = "mass of oven dry specimen,(gr)";
                }
                else
                {
                    this.plunit.SelectedIndex = 1;
                    this.pltable1.Header = "mass of container and moist specimen,(lb)";
                    this.pltable2.Header = "mass of container and oven dry specimen,(lb)";
                    this.pltable3.Header = "mass of container,(lb)";
                    this.pltable4.Header = "mass of water,(lb)";
                    this.pltable5.Header = "mass of oven dry specimen,(lb)";
                }
                // The Proctor test goes the other way round: "lb" selects index 0 with lb and
                // lb/ft^3 headings, and everything else selects index 1 with kg, m^3 and gr
                // headings. A blank General row therefore ends up with pound water content masses
                // but metric Proctor headings.
                if (Dset.General.Rows[0]["proctorunit"].ToString() == "lb")
                {
                    this.proctorunit.SelectedIndex = 0;
                    this.proctoroversizelabel.Content = "mass of moist material (oversize) (lb):";
                    bhproctoryaxis1.Header = "Dry unit weight γd (lb/ft^3)";
                    proctoryaxis.Header = "Dry unit weight γd (lb/ft^3)";
                    this.proctormoldlabel.Content = "Volume of mold, (ft^3):";
                    this.proctotable1.Header = "Mold + Base plate (lb)";
                    this.proctotable2.Header = "Mold + Base plate + Moist soil (lb)";
                    this.proctotable3.Header = "Moist Soil (lb)";
                    this.proctotable4.Header = "Moist unit weight, γ(lb/ft^3)";
                    this.proctotable5.Header = "Moisture can,(lb)";
                    this.proctotable6.Header = "Can + Moist soil,(lb)";
                    this.proctotable7.Header = "Can + Dry soil,(lb)";
                    this.proctotable8.Header = "γd (lb/ft^3)";
                }
                else
                {
                    this.proctorunit.SelectedIndex = 1;
                    this.proctoroversizelabel.Content = "mass of moist material (oversize) (gr):";
                    proctoryaxis.Header = "Dry unit weight γd (kg/m^3)";
                    bhproctoryaxis1.Header = "Dry unit weight γd (kg/m^3)";
                    this.proctormoldlabel.Content = "Volume of mold, (m^3):";
                    this.proctotable1.Header = "Mold + Base plate (kg)";
                    this.proctotable2.Header = "Mold + Base plate + Moist soil (kg)";
                    this.proctotable3.Header = "Moist Soil (kg)";
                    this.proctotable4.Header = "Moist unit weight, γ(kg/m^3)";
                    this.proctotable5.Header = "Moisture can,(gr)";
                    this.proctotable6.Header = "Can + Moist soil,(gr)";
                    this.proctotable7.Header = "Can + Dry soil,(gr)";
                    this.proctotable8.Header = "γd (kg/m^3)";
                }



            }
        }

        private void save_Click(object sender, RoutedEventArgs e)
        {
            // Writes the whole set to filename, truncating the file first, in the same Unicode XML
            // form that open_Click reads back. filename has to have been set by new_Click or
            // open_Click beforehand.
            XmlTextWriter dsetWriter = new XmlTextWriter(new FileStream(filename, FileMode.Create), Encoding.Unicode);
            this.Dset.WriteXml(dsetWriter);
            dsetWriter.Close();
        }

        private void SampleDel_Click(object sender, RoutedEventArgs e)
        {
            // Delete only marks the row as Deleted, and the AcceptChanges calls below then remove
            // marked rows for good and mark every pending add or edit as unchanged. With no
            // current cell item nothing is deleted, but the changes are still accepted.
            var rowView = this.samplelist.CurrentCell.Item as DataRowView;
            if (rowView != null)
                rowView.Row.Delete();
            //selected row deleted;
            this.Dset.Samples.AcceptChanges();
            // The consolidation tables are accepted too, followed by the whole set, so any rows
            // marked Deleted in them are dropped along with the sample row.
            this.Dset.consolidationP.AcceptChanges();
            this.Dset.consolidation.AcceptChanges();
            this.Dset.consolidation1.AcceptChanges();
            this.Dset.AcceptChanges();
        }
   
        private void watercontentDel_Click(object sender, RoutedEventArgs e)
        {
            var rowView = this.wlist.CurrentCell.Item as DataRowView;
            if (rowView != null)
                rowView.Row.Delete();
            // Accepting here removes the row outright, so the unit switches no longer read it.
            this.Dset.WaterContent.AcceptChanges();
        }

        private void LLDel_Click(object sender, RoutedEventArgs e)
        {
            // After AcceptChanges the LL row is gone from the table. llchart's query also skips
            // rows still marked Deleted, so a row shows on the chart only while it is not deleted.
            var rowView = this.lllist.CurrentCell.Item as DataRowView;
            if (rowView != null)
                rowView.Row.Delete();
            this.Dset.LL.AcceptChanges();
        }

        public void llchart()
        {
            // Clearing the series first stops repeated calls from stacking plots, and blanking the
            // header means an empty selection leaves an untitled chart with no series.
            this.indexchart.Series.Clear();
            this.indexchart.Header = "";

            var selectedItem = this.indexsamplecombo.SelectedItem as System.Data.DataRowView;
            if (selectedItem == null) { return; };
            String Sample = selectedItem["sample"].ToString();

            // The query is lazy, so Count, First and the foreach below each run it again over the
            // LL table. Each run skips deleted rows and keeps only the rows for this sample.
            var myplot =
                           from row in this.Dset.LL.AsEnumerable()
                           where row.RowState != DataRowState.Deleted && row.Field<string>("sample") == Sample
                           select new
                           {
                               cranks = row.Field<int>("cranks"),
                               w = row.Field<double>("w")
                           };
            // Each test point is drawn as a 10 by 10 marker, with cranks on x and water content w
            // on y.
            ScatterSeries seriess = new ScatterSeries()
            {
                ScatterHeight = 10,
                ScatterWidth = 10,
                Label = "Liquid Limit Test Points",
                ItemsSource = myplot,
                XBindingPath = "cranks",
                YBindingPath = "w"
            };
            seriess.ListenPropertyChange = true;
            this.indexchart.Series.Add(seriess);

            // The line is fitted only when there are at least three points and semilog returns a
            // non-empty result. The single & evaluates both sides, so semilog runs even when there
            // are too few points.
            if (myplot.Count() > 2 & MainWindow.fitline.semilog(this.Dset.LL, 10, 5, Sample).Count>0)
            {
                // Both bounds start at the first point and widen over the rest. For example,
                // cranks 15, 22 and 31 give minx 15 and maxx 31.
                int minx = myplot.First().cranks;
                int maxx = myplot.First().cranks;
                foreach (var x in myplot)
                {
                    if (x.cranks < minx) minx = x.cranks;
                    if (x.cranks > maxx) maxx = x.cranks;
                }
                double slope = 0;
                double shift = 0;

                // semilog is called again for each coefficient. Element 0 is read as the slope and
                // element 1 as the shift of w = slope·ln(cranks) + shift, where Math.Log with one
                // argument is the natural log.
                slope = System.Convert.ToDouble(MainWindow.fitline.semilog(this.Dset.LL, 10, 5, Sample)[0].ToString());
                shift = System.Convert.ToDouble(MainWindow.fitline.semilog(this.Dset.LL, 10, 5, Sample)[1].ToString());
                // The liquid limit is the fitted w at 25 cranks. For example, slope −10 and shift
                // 80 give −10·3.219 + 80 ≈ 47.81.
                double liquidlimit = slope * Math.Log(25.0) + shift;
                // The value goes into the sample row behind the combo selection. It is also copied
                // to classll only when the stored autoclassify setting is on, which is read from
                // the setting and not from the check box.
                selectedItem.Row["ll"] = liquidlimit;
                if(JalvaTra.Properties.Settings.Default.autoclassify) { selectedItem["classll"] = liquidlimit; }
                
                // The fit line is drawn through three points, at minx, at 25 and at maxx. With
                // cranks from 15 to 31 these are x = 15, 25 and 31, and the middle point marks the
                // liquid limit on the line.
                DataTable myfitline = new DataTable();
                myfitline.Columns.Add("cranks", typeof(int));
                myfitline.Columns.Add("w", typeof(double));
                myfitline.Rows.Add(minx, slope * Math.Log(minx) + shift);
                myfitline.Rows.Add(25, slope * Math.Log(25.0) + shift);
                myfitline.Rows.Add(maxx, slope * Math.Log(maxx) + shift);
                LineSeries series2 = new LineSeries()
                {
                    Label = "Auto Fitting Line",
                    ItemsSource = myfitline,
                    XBindingPath = "cranks",
                    YBindingPath = "w"
                };
                series2.ListenPropertyChange = true;
                this.indexchart.Series.Add(series2);
            }
            // The header is set only after the series are built, so the early return for an empty
            // selection leaves it blank.
            this.indexchart.Header = Sample;
        }
    }
}
