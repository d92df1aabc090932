/*
 * Turns tab-separated clipboard text copied from Excel into rows of the laboratory data set, and
 * for consolidation tests rebuilds the tables behind the consolidation chart. Each paste handler
 * reads the borehole and sample, and sometimes a pressure or test number, from the selected combo
 * box row. It then splits the clipboard into lines and cells and appends one row per line to the
 * matching table in Dset. The apply handler gathers the load steps and timing readings pasted for
 * one sample and checks the specimen inputs. It derives solids height, void height and initial
 * void ratio, fills consolidationP1, consolidation2 and consolidation11, and redraws through
 * consolidation33chart. Timing rows must be pasted before applying, and a second apply for the
 * same sample asks before it deletes and rebuilds that sample's rows.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MessageBox = System.Windows.MessageBox;

namespace JalvaTra
{
    public partial class MainWindow : System.Windows.Window
    {
        //unconfined compression
        private void compressionpaste_Click(object sender, RoutedEventArgs e)
        {
            
            // Paste handler for the unconfined table: each clipboard line becomes one row holding
            // the selected sample's BH and sample plus deltal and dialread. Lines are handled in
            // order and each is added as soon as it passes its checks, so a later bad line stops
            // the paste but leaves the earlier lines in Dset.unconfined.
            string sample;
            string bh;

            // The combo items are DataRowView objects, so the as cast yields null when nothing is
            // selected; the paste then stops before the clipboard is read.
            DataRowView selectedSample = unconfinedcombo.SelectedItem as DataRowView;
            if (selectedSample == null)
            {
                MessageBox.Show("Please select a sample.");
                return;
            }
            sample = selectedSample["sample"].ToString();
            bh = selectedSample["BH"].ToString();
            // An empty clipboard, or one holding no text, returns silently without a message.
            string clipboardContent = Clipboard.GetText();
            if (string.IsNullOrEmpty(clipboardContent))
            {
                return;
            }

            // Splitting on CR LF leaves an empty last element when the text ends with CR LF; the
            // Where drops it, along with any blank lines inside the text. Text separated by bare
            // LF is not split and stays one line.
            var rows = clipboardContent.Split(new[] { "\r\n" }, StringSplitOptions.None)
                                       .Where(x => !string.IsNullOrEmpty(x))
                                       .ToList();

            foreach (var row in rows)
            {
                // Cells are tab-separated; only the first two are read and any further cells are
                // ignored, so copying three columns still works.
                var cells = row.Split('\t');
                if (cells.Count() < 2)
                {
                    MessageBox.Show("Please select 2 columns in Excel.", "Clipboard content incorrect", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }


                // The | in the condition below evaluates both TryParse calls, so both out values
                // are always set; either failure ends the paste.
                double deltal = 0;
                double dialread = 0;
                // A cell that does not parse stops the paste with a message instead of being
                // stored as 0.
                if (!double.TryParse(cells[0], out deltal) | !double.TryParse(cells[1], out dialread))
                {
                    MessageBox.Show("Please select 2 columns of numbers in Excel.", "Clipboard content incorrect", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                // NewRow takes the table's schema, but the row is not part of Dset.unconfined
                // until Rows.Add; setting a column name the table lacks throws ArgumentException.
                DataRow dsetrow = Dset.unconfined.NewRow();
                dsetrow["BH"] = bh;
                dsetrow["sample"] = sample;
                dsetrow["deltal"] = deltal;
                dsetrow["dialread"] = dialread;

                Dset.unconfined.Rows.Add(dsetrow);
            }

        }

        /////////////////////////////////////////////////////
        private void dshearpaste_Click(object sender, RoutedEventArgs e)
        {
            // Same paste pattern for Dshear, needing seven numeric columns per line in the order
            // L, B, H, M1, M2, Gs, N.
            string sample;
            string bh;

            DataRowView selectedSample = dshearsamplecombo.SelectedItem as DataRowView;
            if (selectedSample == null)
            {
                MessageBox.Show("Please select a sample.");
                return;
            }
            sample = selectedSample["sample"].ToString();
            bh = selectedSample["BH"].ToString();


            string clipboardContent = Clipboard.GetText();
            if (string.IsNullOrEmpty(clipboardContent))
            {
                return;
            }

            var rows = clipboardContent.Split(new[] { "\r\n" }, StringSplitOptions.None)
                                       .Where(x => !string.IsNullOrEmpty(x))
                                       .ToList();

            foreach (var row in rows)
            {
                var cells = row.Split('\t');
                // Fewer than seven cells stops the paste; lines before this one are already in
                // Dset.Dshear.
                if (cells.Count() < 7)
                {
                    MessageBox.Show("Please select 7 columns in Excel.", "Clipboard content incorrect", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                // Unlike the unconfined paste, a cell that fails to parse is not rejected:
                // TryParse sets the out value to 0 on failure, so text such as a header cell is
                // stored as 0. Parsing uses the current culture, so the decimal separator is read
                // as that culture expects.
                double L = 0;
                double.TryParse(cells[0], out L);
                
                double B = 0;
                double.TryParse(cells[1], out B);

                double H = 0;
                double.TryParse(cells[2], out H);

                double M1 = 0;
                double.TryParse(cells[3], out M1);

                double M2 = 0;
                double.TryParse(cells[4], out M2);

                double Gs = 0;
                double.TryParse(cells[5], out Gs);

                double N = 0;
                double.TryParse(cells[6], out N);

                DataRow dsetrow = Dset.Dshear.NewRow();
                dsetrow["BH"] = bh;
                dsetrow["sample"] = sample;
                dsetrow["L"] = L;
                dsetrow["B"] = B;
                dsetrow["H"] = H;
                dsetrow["M1"] = M1;
                dsetrow["M2"] = M2;
                dsetrow["Gs"] = Gs;
                dsetrow["N"] = N;

                Dset.Dshear.Rows.Add(dsetrow);
            }

        }

        /// <summary>
        /// Pastes readings for one direct shear test. Besides the sample from dshearsamplecombo, a
        /// test row must be chosen in dshearcombo, and its TestNo is written into every pasted row
        /// of Dset.DirectShear.
        /// </summary>
        private void dshearpaste_Copy_Click(object sender, RoutedEventArgs e)
        {
            string sample;
            string bh;

            DataRowView selectedSample = dshearsamplecombo.SelectedItem as DataRowView;
            if (selectedSample == null)
            {
                MessageBox.Show("Please select a sample.");
                return;
            }
            sample = selectedSample["sample"].ToString();
            bh = selectedSample["BH"].ToString();


            int testno = 0;
            // The test combo is separate from the sample combo; nothing here checks that the
            // chosen test belongs to the chosen sample.
            DataRowView selectedtestid = dshearcombo.SelectedItem as DataRowView;
            if (selectedtestid == null)
            {
                MessageBox.Show("Please select a Test ID.");
                return;
            }
            // This is an unboxing cast, so TestNo must be stored as an Int32; a DBNull or another
            // numeric type throws InvalidCastException.
            testno = (int) selectedtestid["TestNo"];




            string clipboardContent = Clipboard.GetText();
            if (string.IsNullOrEmpty(clipboardContent))
            {
                return;
            }

            var rows = clipboardContent.Split(new[] { "\r\n" }, StringSplitOptions.None)
                                       .Where(x => !string.IsNullOrEmpty(x))
                                       .ToList();

            foreach (var row in rows)
            {
                var cells = row.Split('\t');
                // Four columns are read per line: hdisp, vdisp, noofdiv and calibrationfactor. As
                // in the Dshear paste, unparsable cells become 0.
                if (cells.Count() < 4)
                {
                    MessageBox.Show("Please select 4 columns in Excel.", "Clipboard content incorrect", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                double hdisp = 0;
                double.TryParse(cells[0], out hdisp);

                double vdisp = 0;
                double.TryParse(cells[1], out vdisp);

                double noofdiv = 0;
                double.TryParse(cells[2], out noofdiv);

                double calibrationfactor = 0;
                double.TryParse(cells[3], out calibrationfactor);


                DataRow dsetrow = Dset.DirectShear.NewRow();
                dsetrow["BH"] = bh;
                dsetrow["sample"] = sample;
                dsetrow["TestNo"] = testno;
                dsetrow["hdisp"] = hdisp;
                dsetrow["vdisp"] = vdisp;
                dsetrow["noofdiv"] = noofdiv;
                dsetrow["calibrationfactor"] = calibrationfactor;


                Dset.DirectShear.Rows.Add(dsetrow);
            }

        }


        /*///////////////////// conspaste //////////////////////////////////////////////////////////////////////////////////////////////////*/


        private void consloadpaste1_Click(object sender, RoutedEventArgs e)
        {
            // Pastes time and vertical dial readings for one loading step. The step comes from
            // selectploadcombo1, whose row supplies sample, BH and the pressure p; every pasted
            // line gets that p and the tag loading, which consapply1_Click later filters on.
            string sample;
            string bh;

            DataRowView selectedSample = selectploadcombo1.SelectedItem as DataRowView;
            if (selectedSample == null)
            {
                MessageBox.Show("Please select p.");
                return;
            }
            sample = selectedSample["sample"].ToString();
            bh = selectedSample["BH"].ToString();
            // Unboxing cast: p must hold a double, and a DBNull value throws InvalidCastException
            // before the clipboard is read.
            double p = (double)selectedSample["p"];



            string clipboardContent = Clipboard.GetText();
            if (string.IsNullOrEmpty(clipboardContent))
            {
                return;
            }

            var rows = clipboardContent.Split(new[] { "\r\n" }, StringSplitOptions.None)
                                       .Where(x => !string.IsNullOrEmpty(x))
                                       .ToList();

            foreach (var row in rows)
            {
                var cells = row.Split('\t');
                if (cells.Count() < 2)
                {
                    MessageBox.Show("Please select 2 columns in Excel.", "Clipboard content incorrect", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                // Column one is the elapsed time t and column two the dial reading, and unparsable
                // cells become 0. consapply1_Click takes the square root of t, so a negative t
                // gives NaN there.
                double t = 0;
                double.TryParse(cells[0], out t);

                double verticaldialread = 0;
                double.TryParse(cells[1], out verticaldialread);

                DataRow dsetrow = Dset.constiming1.NewRow();
                dsetrow["BH"] = bh;
                dsetrow["sample"] = sample;
                dsetrow["p"] = p;
                dsetrow["t"] = t;
                dsetrow["verticaldialread"] = verticaldialread;

                dsetrow["loadorunload"] = "loading";

                Dset.constiming1.Rows.Add(dsetrow);
            }

        }


        /// <summary>
        /// Mirror of consloadpaste1_Click for unloading steps: rows go to constimingunload1, are
        /// tagged unloading and take p from selectunloadconscombo1.
        /// </summary>
        private void consunloadpaste1_Click(object sender, RoutedEventArgs e)
        {
            string sample;
            string bh;

            DataRowView selectedSample = selectunloadconscombo1.SelectedItem as DataRowView;
            if (selectedSample == null)
            {
                MessageBox.Show("Please select p.");
                return;
            }
            sample = selectedSample["sample"].ToString();
            bh = selectedSample["BH"].ToString();
            double p = (double)selectedSample["p"];



            string clipboardContent = Clipboard.GetText();
            if (string.IsNullOrEmpty(clipboardContent))
            {
                return;
            }

            var rows = clipboardContent.Split(new[] { "\r\n" }, StringSplitOptions.None)
                                       .Where(x => !string.IsNullOrEmpty(x))
                                       .ToList();

            foreach (var row in rows)
            {
                var cells = row.Split('\t');
                if (cells.Count() < 2)
                {
                    MessageBox.Show("Please select 2 columns in Excel.", "Clipboard content incorrect", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                double t = 0;
                double.TryParse(cells[0], out t);

                double verticaldialread = 0;
                double.TryParse(cells[1], out verticaldialread);

                DataRow dsetrow = Dset.constimingunload1.NewRow();
                dsetrow["BH"] = bh;
                dsetrow["sample"] = sample;
                dsetrow["t"] = t;
                dsetrow["p"] = p;
                dsetrow["verticaldialread"] = verticaldialread;
                dsetrow["loadorunload"] = "unloading";

                Dset.constimingunload1.Rows.Add(dsetrow);
            }

        }

        /// <summary>
        /// Builds the consolidation results for the sample chosen in conssamplecombo1. It copies
        /// that sample's load steps, unload steps and timing readings into local tables and
        /// validates D, Ht(i), Ms, Gs and the initial dial reading. It then derives Hs, Hv and e0,
        /// and either fills consolidationP1, consolidation2 and consolidation11 for the first time
        /// or, after confirmation, deletes and refills them.
        /// </summary>
        private void consapply1_Click(object sender, RoutedEventArgs e)
        {
            // Committing these three tables first clears rows left in the Deleted state. The count
            // query and the reverse delete loops below read the sample column of every row without
            // checking RowState, and reading a field of a Deleted row throws
            // DeletedRowInaccessibleException.
            Dset.consolidation2.AcceptChanges();
            Dset.consolidation11.AcceptChanges();
            Dset.consolidationP1.AcceptChanges();


            //find load
            DataRowView selectedSample = conssamplecombo1.SelectedItem as DataRowView;
            // With no sample selected the method returns without a message and without redrawing
            // the chart.
            if (selectedSample == null)
            {
                return;
            }
            string Sample = selectedSample["sample"].ToString();

            // The lookup matches the sample name only, not BH. The data set keeps sample names
            // unique across boreholes (SamplesKey), so no two boreholes share these rows.
            var loadData = Dset.consloadp1.AsEnumerable()
                .Where(row => row.RowState != DataRowState.Deleted && row.Field<string>("sample") == Sample)
                .Select(row => new {
                    p = row.Field<double>("p"),
                    load = row.Field<string>("loadorunload"),
                });

            // datap holds one row per loading step, with its pressure p and its loadorunload text.
            DataTable datap = new DataTable();

            
            datap.Columns.Add("p", typeof(double));
            datap.Columns.Add("load", typeof(string));

            // The LINQ query is deferred and runs when this foreach enumerates it. datap keeps the
            // row order of consloadp1, which sets the order of the steps written below.
            foreach (var item in loadData)
            {
                datap.Rows.Add(item.p, item.load);
            }

            var unloadData = Dset.consunload1.AsEnumerable()
                .Where(row => row.RowState != DataRowState.Deleted && row.Field<string>("sample") == Sample)
                .Select(row => new {
                    p = row.Field<double>("p"),
                    load = row.Field<string>("loadorunload"),
                });

            DataTable undatap = new DataTable();


            undatap.Columns.Add("p", typeof(double));
            undatap.Columns.Add("load", typeof(string));

            foreach (var item in unloadData)
            {
                undatap.Rows.Add(item.p, item.load);
            }

            // Timing rows keep their p so each reading can be matched to its step; databtiming
            // feeds both the three-reading check and the consolidation2 rows.
            var timingData = Dset.constiming1.AsEnumerable()
            .Where(row => row.RowState != DataRowState.Deleted && row.Field<string>("sample") == Sample)
            .Select(row => new
            {
                t = row.Field<double>("t"),
                p = row.Field<double>("p"),
                verticaldialread = row.Field<double>("verticaldialread"),
                load = row.Field<string>("loadorunload"),
            });

            DataTable databtiming = new DataTable();

            databtiming.Columns.Add("t", typeof(double));
            databtiming.Columns.Add("p", typeof(double));
            databtiming.Columns.Add("verticaldialread", typeof(double));
            databtiming.Columns.Add("load", typeof(string));

            foreach (var item in timingData)
            {
                databtiming.Rows.Add(item.t, item.p, item.verticaldialread, item.load);
            }

            var timingunloadData = Dset.constimingunload1.AsEnumerable()
            .Where(row => row.RowState != DataRowState.Deleted && row.Field<string>("sample") == Sample)
            .Select(row => new
            {
                t = row.Field<double>("t"),
                p = row.Field<double>("p"),
                verticaldialread = row.Field<double>("verticaldialread"),
                load = row.Field<string>("loadorunload"),
            });

            DataTable databtiming_u = new DataTable();

            databtiming_u.Columns.Add("t", typeof(double));
            databtiming_u.Columns.Add("p", typeof(double));
            databtiming_u.Columns.Add("verticaldialread", typeof(double));
            databtiming_u.Columns.Add("load", typeof(string));

            foreach (var item in timingunloadData)
            {
                databtiming_u.Rows.Add(item.t, item.p, item.verticaldialread, item.load);
            }


            // Each input must parse and be greater than zero; a zero D or Gs would otherwise
            // divide by zero in the Hs formula.
            if (!double.TryParse(consD1.Text, out double Dvalue) || Dvalue <= 0)
            {
                MessageBox.Show("Please enter D");
                return;
            }

            if (!double.TryParse(consHti1.Text, out double Htivalue) || Htivalue <= 0)
            {
                MessageBox.Show("Please enter Ht(i)");
                return;
            }

            if (!double.TryParse(consMs1.Text, out double Msvalue) || Msvalue <= 0)
            {
                MessageBox.Show("Please enter Ms");
                return;
            }

            if (!double.TryParse(consGs1.Text, out double Gsvalue) || Gsvalue <= 0)
            {
                MessageBox.Show("Please enter Gs");
                return;
            }


            // At least three loading steps are required; unloading steps have no minimum and may
            // be absent.
            if (datap.Rows.Count <= 2)
            {
                MessageBox.Show("Please enter at least 3 loading for " + Sample + " in Load manager.");
                return;
            }

            // Each loading step needs at least three timing readings. Pressures are compared as
            // the strings their double values print to, so a step p of 50 matches readings whose p
            // prints as 50. Unloading steps are not checked.
            foreach (DataRow row in datap.Rows)
            {
                int count = 0;
                double pvalue = (double)row["p"];
                foreach (DataRow innerRow in databtiming.Rows)
                {
                    if (innerRow["p"].ToString() == pvalue.ToString())
                    {
                        count = count + 1;
                    }
                }
                if (count < 3)
                {
                    MessageBox.Show("Please enter at least 3 data for each load for " + Sample + " in Load manager.");
                    return;
                }
                else
                {
                    count = 0;
                }
            }
            // These conversions repeat parses that already succeeded above on the same text, so
            // they do not fail here.
            double D = System.Convert.ToDouble(consD1.Text.ToString());
            double Ht = System.Convert.ToDouble(consHti1.Text.ToString());
            double Ms = System.Convert.ToDouble(consMs1.Text.ToString());
            double Gs = System.Convert.ToDouble(consGs1.Text.ToString());
            // The initial dial reading only has to parse; zero and negative values are accepted.
            if (!double.TryParse(consIdialread1.Text, out double dialread))
            {
                MessageBox.Show("Please enter Initial dial reading");
                return;
            }


            // Hs = 4·1000·Ms / (π·D²·Gs) with π taken as 3.1416, which is 1000·Ms divided by Gs
            // times the circle area πD²/4. Example: Ms 100, D 50 and Gs 2.65 give 400000 / 20813.1
            // ≈ 19.22.
            double Hs = (4000 * Ms) / (3.1416 * D * D * Gs); // Height of soilds
            double Hv = Ht - (Hs);
            // Ht(i) must exceed Hs. With the example Hs of 19.22, an Ht of 20 gives Hv 0.78, while
            // an Ht of 19 stops here.
            if (Hv <= 0)
            {
                MessageBox.Show("Calculated height of voids (Hv) is less than 0!");
                return;
            }

            // Initial void ratio; the example gives 0.78 / 19.22 ≈ 0.041.
            double e0 = Hv / (Hs);


            Dset.Samples.AcceptChanges();

            string BH = selectedSample["BH"].ToString();
           
            // The number of existing consolidationP1 rows for this sample chooses the branch: zero
            // means a first apply, and any other count means results exist and must be replaced.
            int count1 = Dset.consolidationP1.AsEnumerable().Where(row => row.sample.ToString() == Sample).Select(row => new { sample = row.sample.ToString() }).Count();

            // First apply. Rows are added with positional values, so each value list must follow
            // the column order of its typed table.
            if (count1 == 0)
            {
                
                for (int i = 0; i < datap.Rows.Count; i++)
                {                    
                    // consolidationP1 gets one row per step, loading steps first and then
                    // unloading steps, in the order of datap and undatap; the nulls leave that
                    // table's other columns empty.
                    Dset.consolidationP1.Rows.Add(BH, Sample, datap.Rows[i]["p"], null, "loading",null,null,null);
                }
                for (int i = 0; i < undatap.Rows.Count; i++)
                {

                    Dset.consolidationP1.Rows.Add(BH, Sample, undatap.Rows[i]["p"], null, "unloading" ,null,null,null);
                }



            
            // consolidation2 receives every timing reading with sqrt(t) stored beside t, loading
            // readings first and unloading readings after.
            for (int i = 0; i < databtiming.Rows.Count; i++)
            {

                 // load data for A calculation, correction for rod friction and deformation
                // sqrtt and theory value can be calculated later and also consolidationP1 info for easy graph ploting
                
                Dset.consolidation2.Rows.Add(Sample, databtiming.Rows[i]["p"], databtiming.Rows[i]["t"], Math.Sqrt((double)databtiming.Rows[i]["t"]), databtiming.Rows[i]["verticaldialread"], BH, "loading");
            }

            for (int i = 0; i < databtiming_u.Rows.Count; i++)
            {

                // unload data for A calculation, correction for rod friction and deformation
                // sqrtt and theory value can be calculated later and also consolidationP1 info for easy graph ploting

                Dset.consolidation2.Rows.Add(Sample, databtiming_u.Rows[i]["p"], databtiming_u.Rows[i]["t"], Math.Sqrt((double)databtiming_u.Rows[i]["t"]), databtiming_u.Rows[i]["verticaldialread"], BH, "unloading");
            }

           
            // consolidation11 starts with a step of pressure 0 holding the initial dial reading,
            // Ht, Hv and e0. The step rows that follow carry only p and a dial reading.
            Dset.consolidation11.Rows.Add(BH, Sample, 0,dialread,null,Ht,Hv,e0,null,null,null,null,null,null,"loading"); // firstly
            // Each step adds two rows, a filler and then the step row. For loads 50, 100 and 200
            // plus one unload of 100, consolidation11 gets 1 + 2·3 + 2·1 = 9 rows for this sample.
            for (int i = 0; i < datap.Rows.Count; i++)
            {
                    // add a filler line to avoid incorrect plotting later
                    
                    Dset.consolidation11.Rows.Add(BH, Sample, null, null, null, null, null, null, null, null, null, null,null, null, "loading");

                        // This queries constiming1 directly, not databtiming, matching on sample,
                        // the loading tag and exact double equality of p.
                        var results = Dset.constiming1.AsEnumerable().Where(row => row.RowState != DataRowState.Deleted && 
                        row.Field<string>("sample") == Sample && row.Field<double>("p") == (double)datap.Rows[i]["p"] && 
                        row.Field<string>("loadorunload") == "loading").Select(row => new {verticaldialread = row.Field<double>("verticaldialread") });

                    DataTable dtTarget = new DataTable();
                    dtTarget.Columns.Add("verticaldialread", typeof(double));
                    foreach (var item in results)
                    {
                        dtTarget.Rows.Add(item.verticaldialread);
                    }
                    // A step without matching readings still gets a row with its p and an empty
                    // dial reading.
                    if (dtTarget.Rows.Count == 0)
                    {
                        Dset.consolidation11.Rows.Add(BH, Sample, datap.Rows[i]["p"], null, null, null, null, null, null, null, null, null, null, null, "loading");
                    }
                    else
                {
                        // The final reading of a step is the last matching row in table order,
                        // which is the last pasted line for that step, not the one with the
                        // largest t. Readings of 10.0, 9.8 and 9.7 at t 0, 1 and 4 store 9.7.
                        Dset.consolidation11.Rows.Add(BH, Sample, datap.Rows[i]["p"], dtTarget.Rows[dtTarget.Rows.Count-1]["verticaldialread"], null, null, null, null, null, null, null, null, null, null, "loading");

            }

                }
            for (int i = 0; i < undatap.Rows.Count; i++)
            {
                // add a filler line to avoid incorrect plotting later

                Dset.consolidation11.Rows.Add(BH, Sample, null, null, null, null, null, null, null, null, null, null, null, null, "unloading");

                // Same lookup for unloading, against constimingunload1 and the unloading tag.
                // Unloading steps reach the empty case whenever no readings were pasted for them,
                // since nothing checks them.
                var results = Dset.constimingunload1.AsEnumerable().Where(row => row.RowState != DataRowState.Deleted && row.Field<string>("sample") == Sample && row.Field<double>("p") == (double)undatap.Rows[i]["p"] && row.Field<string>("loadorunload") == "unloading").Select(row => new { verticaldialread = row.Field<double>("verticaldialread") });

                DataTable dtTarget = new DataTable();
                dtTarget.Columns.Add("verticaldialread", typeof(double));
                foreach (var item in results)
                {
                    dtTarget.Rows.Add(item.verticaldialread);
                }

                if (dtTarget.Rows.Count == 0)
                {
                    Dset.consolidation11.Rows.Add(BH, Sample, undatap.Rows[i]["p"], null, null, null, null, null, null, null,null,null, null,null, "unloading");
                }
                else
                {
                    Dset.consolidation11.Rows.Add(BH, Sample, undatap.Rows[i]["p"], dtTarget.Rows[dtTarget.Rows.Count - 1]["verticaldialread"], null, null, null, null, null, null, null, null, null, null, "unloading");
                }
            }
            // Redraw from the new rows. Returning here keeps the redraw at the end of the method
            // from running a second time.
            consolidation33chart();
            return;
            }

            else
        {
            // Results already exist for this sample. If the user answers No, nothing is changed,
            // and the method still redraws the chart at its end.
            MessageBoxResult res = MessageBox.Show("Changing consolidation test input will remove previously entered data of that sample. Would you like to continue?", "Changing consolidation test input", MessageBoxButton.YesNo);

            if (res == MessageBoxResult.Yes)
            {
                // Looping from the last index down keeps the indexes valid, because Delete on a
                // row in the Added state removes it from the collection at once and shifts the
                // later rows.
                for (int i = Dset.consolidation2.Rows.Count - 1; i >= 0; i--)
                {
                    if (this.Dset.consolidation2.Rows[i]["sample"].ToString() == Sample)
                    {
                        this.Dset.consolidation2.Rows[i].Delete();
                    }
                }
                this.Dset.consolidation2.AcceptChanges();

                for (int i = Dset.consolidation11.Rows.Count - 1; i >= 0; i--)
                {
                    if (this.Dset.consolidation11.Rows[i]["sample"].ToString() == Sample)
                    {
                        this.Dset.consolidation11.Rows[i].Delete();
                    }
                }
                this.Dset.consolidation1.AcceptChanges();
                for (int i = Dset.consolidationP1.Rows.Count - 1; i >= 0; i--)
                {
                    if (this.Dset.consolidationP1.Rows[i]["sample"].ToString() == Sample)
                    {
                        this.Dset.consolidationP1.Rows[i].Delete();
                    }
                }
                this.Dset.consolidationP1.AcceptChanges();
                // Committing the whole data set removes every row marked Deleted, including those
                // marked in consolidation11 above, before the rebuild adds fresh rows.
                this.Dset.AcceptChanges();

                // From here the rows are rebuilt as in the first-apply branch, from the local
                // copies taken before any deletion.
                for (int i = 0; i < datap.Rows.Count; i++)
                {
                    Dset.consolidationP1.Rows.Add(BH, Sample, datap.Rows[i]["p"], null, "loading", null, null, null);
                }
                for (int i = 0; i < undatap.Rows.Count; i++)
                {

                    Dset.consolidationP1.Rows.Add(BH, Sample, undatap.Rows[i]["p"], null, "unloading", null, null, null);
                }



                for (int i = 0; i < databtiming.Rows.Count; i++)
                {
                    // load data for A calculation, correction for rod friction and deformation
                    // sqrtt and theory value can be calculated later and also consolidationP1 info for easy graph ploting
                    
                    Dset.consolidation2.Rows.Add(Sample, databtiming.Rows[i]["p"], databtiming.Rows[i]["t"], Math.Sqrt((double)databtiming.Rows[i]["t"]), databtiming.Rows[i]["verticaldialread"], BH, "loading");
                }

                for (int i = 0; i < databtiming_u.Rows.Count; i++)
                {
                    // unload data for A calculation, correction for rod friction and deformation
                    // sqrtt and theory value can be calculated later and also consolidationP1 info for easy graph ploting
                    
                    Dset.consolidation2.Rows.Add(Sample, databtiming_u.Rows[i]["p"], databtiming_u.Rows[i]["t"], Math.Sqrt((double)databtiming_u.Rows[i]["t"]), databtiming_u.Rows[i]["verticaldialread"], BH, "unloading");
                }



              

                    
                    // Seed row with p 0, the initial dial reading, Ht, Hv and e0, as in the first
                    // apply.
                    Dset.consolidation11.Rows.Add(BH, Sample,0, dialread, null, Ht, Hv, e0, null, null, null, null, null, null, "loading"); // firstly
                

                    // A filler row and then a step row for each loading step, holding the last
                    // pasted reading of that step.
                    for (int i = 0; i < datap.Rows.Count; i++)
                {
                    Dset.consolidation11.Rows.Add(BH, Sample, null, null, null, null, null, null, null, null, null, null, null, null, "loading");

                        var results = Dset.constiming1.AsEnumerable().Where(row => row.RowState != DataRowState.Deleted && row.Field<string>("sample") == Sample && row.Field<double>("p") == (double)datap.Rows[i]["p"] && row.Field<string>("loadorunload") == "loading").Select(row => new { verticaldialread = row.Field<double>("verticaldialread") });

                        DataTable dtTarget = new DataTable();
                        dtTarget.Columns.Add("verticaldialread", typeof(double));
                        foreach (var item in results)
                        {
                            dtTarget.Rows.Add(item.verticaldialread);
                        }

                        if (dtTarget.Rows.Count == 0)
                        {
                            Dset.consolidation11.Rows.Add(BH, Sample, datap.Rows[i]["p"], null, null, null, null, null, null, null, null, null, null, null, "loading");
                        }
                        else
                    {
                            Dset.consolidation11.Rows.Add(BH, Sample, datap.Rows[i]["p"], dtTarget.Rows[dtTarget.Rows.Count - 1]["verticaldialread"], null, null, null, null, null, null, null, null, null, null, "loading");

                }

                    }
                for (int i = 0; i < undatap.Rows.Count; i++)
                {
                  
                    Dset.consolidation11.Rows.Add(BH, Sample, null, null, null, null, null, null, null, null, null, null, null, null, "unloading");

                    var results = Dset.constimingunload1.AsEnumerable().Where(row => row.RowState != DataRowState.Deleted && row.Field<string>("sample") == Sample && row.Field<double>("p") == (double)undatap.Rows[i]["p"] && row.Field<string>("loadorunload") == "unloading").Select(row => new { verticaldialread = row.Field<double>("verticaldialread") });

                    DataTable dtTarget = new DataTable();
                    dtTarget.Columns.Add("verticaldialread", typeof(double));
                    foreach (var item in results)
                    {
                        dtTarget.Rows.Add(item.verticaldialread);
                    }

                    //for load for the step as entered in load manager
                    if (dtTarget.Rows.Count == 0)
                    {
                        Dset.consolidation11.Rows.Add(BH, Sample, undatap.Rows[i]["p"], null, null, null, null, null, null, null, null, null, null, null, "unloading");
                    }
                    else
                    {
                        Dset.consolidation11.Rows.Add(BH, Sample, undatap.Rows[i]["p"], dtTarget.Rows[dtTarget.Rows.Count - 1]["verticaldialread"], null, null, null, null, null, null, null, null, null, null, "unloading");
                    }
                
            }

            }

        }



            // The chart refresh after a rebuild; the first apply refreshes it before its return.
            consolidation33chart();
            return;
        }

        /// <summary>
        /// Changing the selected sample only redraws the chart; the results are recomputed only by
        /// consapply1_Click.
        /// </summary>
        private void conssamplecombo1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            consolidation33chart();
        }
    }
}
