/*
 * Draws the Proctor compaction chart for the sample picked in a combo box and fits a cubic spline
 * through its points, writing the curve's peak and the water content at that peak back to the
 * sample row. It also averages plastic-limit readings into the sample row when the autoclassify
 * setting is on, and rebuilds the aashto and uscs tables with one row per sample. It plots direct
 * shear readings for each test of a sample, and adds or deletes boreholes. Each chart method
 * clears its chart, reads the sample name from the combo box's selected DataRowView, returns early
 * when nothing is selected, and filters Dset tables by that name.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.UI.Xaml.Charts;
using JalvaTra.Properties;


namespace JalvaTra
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Rebuilds proctorsfchart with three things: a scatter of dry unit weight against moisture
        /// content, a γzav line sorted by moisture content, and, when NSpline.data returns
        /// segments, the sampled spline. It also overwrites proctorgammadmax and proctorwopt on the
        /// selected row, so a call changes Dset as well as the chart.
        /// </summary>
        public void proctorchart()
        {

            // Clearing happens before the selection check, so an empty selection leaves a blank
            // chart rather than the previous sample's plot.
            proctorsfchart.Annotations.Clear();
            proctorsfchart.Series.Clear();
            proctorsfchart.Header = "";

            double result;

            DataRowView rowView = proctorsamplecombo.SelectedItem as DataRowView;


            if (rowView == null) { return; }
            string Sample = rowView["sample"].ToString();
            // A Gs not yet entered shows as 0, the schema's default for new samples.
            result = rowView["proctorgs"] as double? ?? 0;


            // Every Proctor row of this sample needs moistcontennt and dryunitweight set, because
            // Field<double> throws on a DBNull value. The query is deferred, so it runs again each
            // time it is enumerated.
            var filtered = Dset.Proctor.AsEnumerable()
      .Where(row => row.RowState != DataRowState.Deleted && ((row.Field<string>("sample")) == Sample))
      .Select(row => new { moistcontennt = row.Field<double>("moistcontennt"), dryunitweight = row.Field<double>("dryunitweight") });

            ScatterSeries series = new ScatterSeries();
            series.ListenPropertyChange = true;
            series.ScatterHeight = 5;
            series.ScatterWidth = 5;
            series.Label = "Points";
            series.ItemsSource = filtered;
            series.XBindingPath = "moistcontennt";
            series.YBindingPath = "dryunitweight";



            proctorsfchart.Series.Add(series);

            var filtered1 = Dset.Proctor.AsEnumerable()
      .Where(row => row.RowState != DataRowState.Deleted && ((row.Field<string>("sample")) == Sample))
      .Select(row => new { moistcontennt = row.Field<double>("moistcontennt"), gammazav = row.Field<double>("gammazav") });

            // Copying into a DataTable lets a DataView sort by moisture content, so the γzav line
            // is drawn left to right instead of in entry order. For example, rows entered with w =
            // 12, 8, 10 are drawn as 8, 10, 12.
            DataTable dtt = new DataTable();
            dtt.Columns.Add("moistcontennt", typeof(double));
            dtt.Columns.Add("gammazav", typeof(double));

            foreach (var item in filtered1) { dtt.Rows.Add(new object[] { item.moistcontennt, item.gammazav }); }
            DataView dvv = dtt.DefaultView;
            dvv.Sort = "moistcontennt ASC"; DataTable sortedDTT = dvv.ToTable();

            // The Gs label is added only when the sample has at least one point. It is anchored at
            // the first row in entry order, not at the lowest moisture content.
            if (dtt.Rows.Count > 0)
            {


                double x = filtered1.First().moistcontennt;
                double y = filtered1.First().gammazav;

                Syncfusion.UI.Xaml.Charts.TextAnnotation labelAnnotation = new Syncfusion.UI.Xaml.Charts.TextAnnotation()
                {
                    X1 = x,
                    Y1 = y,
                    Text ="Gs: "+result.ToString()
                };
                proctorsfchart.Annotations.Add(labelAnnotation);



            }

            // sortedDTT is a copy made by ToTable, so this line does not follow later edits to
            // Dset.Proctor the way the scatter series' query can.
            var series1 = new Syncfusion.UI.Xaml.Charts.LineSeries()
            {
                ListenPropertyChange = true,
                Label = "γzav",
                Interior = System.Windows.Media.Brushes.Black,
                ItemsSource = sortedDTT,
                XBindingPath = "moistcontennt",
                YBindingPath = "gammazav"
            };

            proctorsfchart.Series.Add(series1);

            // Each coef row is read below as one segment from x1 to x2, with y = a·t³ + b·t² + c·t
            // + d, where t = x − x1.
            DataTable coef = MainWindow.NSpline.data(Dset.Proctor, "moistcontennt", "dryunitweight", Sample);

            if (coef.Rows.Count > 0)

            {

                // Both results are cleared first, so a curve with no interior maximum leaves them
                // empty instead of keeping an earlier fit. When coef is empty they are left as
                // they were.
                rowView["proctorgammadmax"] = DBNull.Value;
                rowView["proctorwopt"] = DBNull.Value;


                DataTable fit = new DataTable();
                fit.Columns.Add("x", typeof(double));
                fit.Columns.Add("y", typeof(double));


                for (int i = 0; i < coef.Rows.Count; i++)
                {
                    DataRow rowN = coef.Rows[i];
                    double a = Convert.ToDouble(rowN["a"].ToString());
                    double b = Convert.ToDouble(rowN["b"].ToString());
                    double c = Convert.ToDouble(rowN["c"].ToString());
                    double d = Convert.ToDouble(rowN["d"].ToString());
                    double x1 = Convert.ToDouble(rowN["x1"].ToString());
                    double x2 = Convert.ToDouble(rowN["x2"].ToString());

                    // Samples the segment every 0.1 in moisture content. Because the steps are
                    // added in floating point, the point at x2 may or may not be included. The
                    // next segment starts again at its own x1.
                    for (double x = x1; x <= x2; x = x + 0.1)
                    { fit.Rows.Add(new object[] { x, (a * Math.Pow((x - x1), 3) + b * Math.Pow((x - x1), 2) + c * Math.Pow((x - x1), 1) + d) }); }

                    //max
                    if (coef.Rows.Count >= 2 & 4 * b * b >= 12*a * c)
                    {
                        // Adding x1 turns the local root t back into a moisture content.
                        double wopt1 = ((-2 * b + Math.Pow((4 * b * b - 12 * a * c), .5)) / (6 * a)) + x1;
                        double wopt2 = ((-2 * b - Math.Pow((4 * b * b - 12 * a * c), .5)) / (6 * a)) + x1;
                        // The half-open range [x1, x2) means a root at a shared knot is taken only
                        // by the segment that starts there.
                        if (wopt1 >= x1 & wopt1 < x2)
                        {
                            // A negative second derivative, 6a·t + 2b, means a maximum rather than
                            // a minimum.
                            if (6 * a * (wopt1 - x1) + 2 * b < 0)
                            {
                                double gammadmax = a * Math.Pow((wopt1 - x1), 3) + b * Math.Pow((wopt1 - x1), 2) + c * Math.Pow((wopt1 - x1), 1) + d;

                                rowView["proctorwopt"] = wopt1;
                                rowView["proctorgammadmax"] = gammadmax;
                            }

                        }
                        //check second one to be in domain
                        if (wopt2 >= x1 & wopt2 < x2)
                        {

                            // Worked case: a = −1, b = 0, c = 3, d = 10, x1 = 10, x2 = 12. The
                            // discriminant is 36. wopt1 = 9 lies outside the segment. wopt2 = (0 −
                            // 6)/(−6) + 10 = 11, the second derivative is −6, and gammadmax = −1 +
                            // 3 + 10 = 12.
                            if (6 * a * (wopt2 - x1) + 2 * b < 0)
                            {
                                double gammadmax = a * Math.Pow((wopt2 - x1), 3) + b * Math.Pow((wopt2 - x1), 2) + c * Math.Pow((wopt2 - x1), 1) + d;

                                // Segments are scanned in coef order and each hit overwrites the
                                // row, so if several segments have a maximum, the last one found
                                // is kept, not the highest.
                                rowView["proctorwopt"] = wopt2;
                                rowView["proctorgammadmax"] = gammadmax;
                            }

                        }
                    }






                }




                // fit holds the segments' points one after another in coef order, with no sorting.
                Syncfusion.UI.Xaml.Charts.LineSeries series2 = new Syncfusion.UI.Xaml.Charts.LineSeries();
                series2.ListenPropertyChange = true;
                series2.Label = "Curve";
                series2.ItemsSource = fit;
                series2.XBindingPath = "x";
                series2.YBindingPath = "y";


                proctorsfchart.Series.Add(series2);


            }


            // The header is set only on this path, so an early return leaves the chart untitled.
            proctorsfchart.Header = Sample;
        }
        /// <summary>
        /// When autoclassify is on, stores the mean of all non-null w readings for the sample in
        /// plsamplecombo into that row's classpl; for example, 20, 22 and 24 give 22. The sample
        /// comes from the combo box, not from the changed row. With no readings, classpl is left
        /// unchanged.
        /// </summary>
        private void PL_RowChanged(object sender, DataRowChangeEventArgs e)
        {

            if (Settings.Default.autoclassify)
            {
                DataRowView rowView = plsamplecombo.SelectedItem as DataRowView;
                if (rowView == null) { return; }
                string Sample = rowView["sample"].ToString();
                var list = Dset.PL.AsEnumerable()
       .Where(row => row.RowState != DataRowState.Deleted && ((row.Field<string>("sample")) == Sample) && row["w"] != DBNull.Value)
       .Select(row => row.Field<double>("w")).ToList();

                if (list.Count() == 0) { return; }
                var avg = list.Average();
                rowView["classpl"] = avg;

            }
        }
        /// <summary>
        /// Empties aashto and uscs, then adds a row holding only the sample name for each
        /// non-deleted sample. The tables start empty, so the existence checks only stop a name
        /// that appears twice in Samples from being added twice.
        /// </summary>
        public void classify()
        {
            // Deleting from the end keeps the remaining indexes valid, even when Delete removes a
            // newly added row from the collection at once.
            for (int i = this.Dset.aashto.Rows.Count - 1; i >= 0; i--)
            { this.Dset.aashto.Rows[i].Delete(); }

            // AcceptChanges removes the rows marked Deleted, so the table really is empty before
            // it is refilled.
            Dset.aashto.AcceptChanges();

            for (int i = this.Dset.uscs.Rows.Count - 1; i >= 0; i--)
            { this.Dset.uscs.Rows[i].Delete(); }
            Dset.uscs.AcceptChanges();

            for (int i = 0; i < this.Dset.Samples.Rows.Count; i++)
            {
                if (this.Dset.Samples.Rows[i].RowState != DataRowState.Deleted)
                {
                    string Sample = this.Dset.Samples.Rows[i]["sample"].ToString();

                    if (this.Dset.aashto.AsEnumerable().Where(row => row.sample.ToString() == Sample).Select(row => new { sample = row.sample.ToString() }).Count() == 0)
                    {
                        DataRow row = this.Dset.aashto.NewRow();
                        row["sample"] = Sample;
                        this.Dset.aashto.Rows.Add(row);
                    }
                    if (this.Dset.uscs.AsEnumerable().Where(row => row.sample.ToString() == Sample).Select(row => new { sample = row.sample.ToString() }).Count() == 0)
                    {
                        DataRow row = this.Dset.uscs.NewRow();
                        row["sample"] = Sample;
                        this.Dset.uscs.Rows.Add(row);
                    }

                }

            }


        }

        /// <summary>
        /// For every Dshear test of the selected sample with L and B set, plots that test's
        /// DirectShear readings against horizontal displacement. Shear stress goes on directshcart
        /// and vertical displacement on direct1shcart, each drawn as a spline with markers and a
        /// stress label. Both charts are then passed to addimage.
        /// </summary>
        public void directshearchart()
        {
            directshcart.Annotations.Clear();
            direct1shcart.Annotations.Clear();

            directshcart.Series.Clear();
            directshcart.Header = "";

            direct1shcart.Series.Clear();
            direct1shcart.Header = "";

            string Sample = string.Empty;

            DataRowView rowView = dshearsamplecombo.SelectedItem as DataRowView;


            if (rowView == null) { return; }
            Sample = rowView["sample"].ToString();

            foreach (DataRow row in Dset.Dshear.Rows)
            {
                // Tests missing L or B are skipped, since shear stress divides by L·B.
                if (row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached && row["sample"].ToString() == Sample && (row["L"] != DBNull.Value) & (row["B"] != DBNull.Value))
                {
                    int testno = 0;
                    // TestNo links this Dshear row to its readings in DirectShear.
                    testno = Convert.ToInt32(row["TestNo"].ToString());
                    double lDS = Convert.ToDouble(row["L"].ToString());
                    double bDS = Convert.ToDouble(row["B"].ToString());

                    double normalstress = Math.Round(Convert.ToDouble(row["normalstress"].ToString()),2);

                    // Shear stress is noofdiv times calibrationfactor, divided by L·B. For
                    // example, 50 divisions × 0.2 gives 10, and over 2 × 2 this is 2.5.
                    var filtered = Dset.DirectShear.AsEnumerable()
      .Where(row1 => row1.RowState != DataRowState.Deleted && ((row1.Field<string>("sample")) == Sample) && ((row1.Field<int>("TestNo")) == testno))
      .Select(row1 => new
      {
          hdisp = row1.Field<double>("hdisp"),
          vdisp = row1.Field<double>("vdisp"),
          shearstress = ((row1.Field<double>("noofdiv")) * (row1.Field<double>("calibrationfactor"))) / (lDS * bDS)
      });

                    // dt is used only to count the readings; the series bind to filtered directly.
                    DataTable dt = new DataTable();
                    dt.Columns.Add("hdisp", typeof(double));

                    foreach (var item in filtered) { dt.Rows.Add(new object[] { item.hdisp }); }


                    if (dt.Rows.Count > 0)
                    {

                        // The label is placed left of the last reading by 1.35 average horizontal
                        // steps. Example: a last hdisp of 10 with 5 readings gives 10 − 1.35·10/4
                        // = 6.625. A single reading counts as one step.
                        double x = filtered.Last().hdisp - 1.35 * filtered.Last().hdisp / Math.Max(filtered.Count() - 1, 1);
                        // Both labels take the height of the final reading, vertical displacement
                        // on one chart and shear stress on the other.
                        double y = filtered.Last().vdisp;
                        double y1 = filtered.Last().shearstress;

                        Syncfusion.UI.Xaml.Charts.SplineSeries series1 = new Syncfusion.UI.Xaml.Charts.SplineSeries()
                        {
                            ListenPropertyChange = false,
                            Label = "stress: " + normalstress.ToString() + " lb",
                            ItemsSource = filtered,
                            XBindingPath = "hdisp",
                            YBindingPath = "vdisp"
                        };


                        Syncfusion.UI.Xaml.Charts.ScatterSeries series2 = new Syncfusion.UI.Xaml.Charts.ScatterSeries()
                        {
                            StrokeThickness = .4,
                            ScatterWidth = 8,
                            ScatterHeight = 8,
                            ListenPropertyChange = false,
                            ItemsSource = filtered,
                            XBindingPath = "hdisp",
                            YBindingPath = "vdisp"
                        };

                        Syncfusion.UI.Xaml.Charts.SplineSeries series3 = new Syncfusion.UI.Xaml.Charts.SplineSeries()
                        {
                            ListenPropertyChange = false,
                            Label = "stress: " + normalstress.ToString() + " lb",
                            ItemsSource = filtered,
                            XBindingPath = "hdisp",
                            YBindingPath = "shearstress"
                        };


                        Syncfusion.UI.Xaml.Charts.ScatterSeries series4 = new Syncfusion.UI.Xaml.Charts.ScatterSeries()
                        {
                            StrokeThickness = .4,
                            ScatterWidth = 8,
                            ScatterHeight = 8,
                            ListenPropertyChange = false,
                            ItemsSource = filtered,
                            XBindingPath = "hdisp",
                            YBindingPath = "shearstress"
                        };



                        // Headers are set only when some test has readings, so they stay empty
                        // otherwise.
                        directshcart.Header = Sample;
                        direct1shcart.Header = Sample;

                        directshcart.Series.Add(series4);
                        directshcart.Series.Add(series3);
                        direct1shcart.Series.Add(series1);
                        direct1shcart.Series.Add(series2);

                        Syncfusion.UI.Xaml.Charts.TextAnnotation labelAnnotation = new Syncfusion.UI.Xaml.Charts.TextAnnotation()
                        {
                            Text = "stress:" + normalstress.ToString() + "lb",
                            X1 = x,
                            Y1 = y
                        };
                       direct1shcart.Annotations.Add(labelAnnotation);

                        Syncfusion.UI.Xaml.Charts.TextAnnotation labelAnnotation2 = new Syncfusion.UI.Xaml.Charts.TextAnnotation()
                        {
                            Text = "stress:" + normalstress.ToString() + "lb",
                            X1 = x,
                            Y1 = y1,
                        };

                        directshcart.Annotations.Add(labelAnnotation2);

                    }

                }

            }


            // addimage runs even when no test was plotted, so it may receive empty charts.
            addimage(dshearsamplecombo, "Direct Shear", directshcartgrid, 400, 400, "dshearstresschart", directshcart);
            addimage(dshearsamplecombo, "Direct Shear", direct1shcarthostgrid, 400, 400, "dshearverticalchart", direct1shcart);
        }


        /// <summary>
        /// Deletes the borehole row under the grid's current cell, then commits. Because
        /// Dset.AcceptChanges commits every pending change in the dataset, all rows lose their
        /// Added and Modified states, not only boreholes.
        /// </summary>
        private void BHDel_Click(object sender, RoutedEventArgs e)
        {
            DataRowView row = BHList.CurrentCell.Item as DataRowView;

            if (row != null)
            {
                row.Row.Delete();
            }

            // The commit runs even when no row was selected.
            Dset.Boreholes.AcceptChanges();
            Dset.AcceptChanges();
        }

        /// <summary>
        /// Adds a borehole only when the name is non-empty and unused and all six numeric fields
        /// parse.
        /// </summary>
        private void AddBH_Click(object sender, RoutedEventArgs e)
        {
            string BHname = BHName.Text.ToString();
            if (BHname == "")
            {
                MessageBox.Show("Please Enter BH Name");
                return;
            }

            // Name matching is exact and case-sensitive, so names that differ only in case are
            // both accepted.
            if (this.Dset.Boreholes.AsEnumerable()
                       .Where(row => row.BH.ToString() == BHname)
                       .Select(row => new { BH = row.BH.ToString() }).Count() > 0)
            {
                MessageBox.Show("This BH Name is already used. Please enter a unique name.");
                return;
            }

            double gwl, fill, depth, x, y, z;
            // The non-short-circuit | runs every TryParse, which uses the current culture. If any
            // one fails, the whole entry is rejected.
            if (!double.TryParse(BHGWL.Text, out gwl) | !double.TryParse(BHfill.Text, out fill) | !double.TryParse(BHdepth.Text, out depth) |
                !double.TryParse(BHX.Text, out x) | !double.TryParse(BHY.Text, out y) | !double.TryParse(BHZ.Text, out z))
            {
                MessageBox.Show("Please enter GWL, Fill, Depth, X, Y and Z as numbers");
                return;
            }

            // Values are positional and must follow the Boreholes column order: "metric", the
            // name, four nulls, then gwl, fill, depth, the type text, x, y and z.
            this.Dset.Boreholes.Rows.Add(
                "metric",
                BHname,
                null,
                null,
                null,
                null,
                gwl,   // gwl
                fill,   // fill
                depth,  // depth
                BHType.Text.ToString(),  // Type
                x,  // x
                y,  // y
                z       // z

            );

        }
    }
}
