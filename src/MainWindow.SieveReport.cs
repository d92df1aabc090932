/*
 * Plots a grain-size curve for each sample on sievechart and finds the sieve openings at which 10,
 * 30, 50 and 60 percent pass, writing them back to the sample row. For every row of Dset.Samples,
 * the matching Sievetest rows that have a pfiner value are copied into a small table that feeds
 * both a scatter series and a line series. Each target percentage is found by scanning adjacent
 * pairs from the end of that table and interpolating between them. When the autoclassify setting
 * is on, two ratios of these sizes are stored as well. The chart is then passed to reportaddimage
 * for that row, so all series must be in place before that call, and the chart is emptied after
 * the loop.
 */
using Syncfusion.UI.Xaml.Charts;
using System;
using System.Data;
using System.Reflection;
using System.Windows;

namespace JalvaTra
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public void grainsizesievereport()
        {

            // The non-public UpdateArea(bool) method is looked up by reflection once for all
            // samples; GetMethod returns null when no such method exists, and the later ?.Invoke
            // then does nothing.
            var autozoom = sievechart.GetType().GetMethod("UpdateArea", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(bool) }, null);

            // A sample row deleted in the grid is committed first: reading it throws, and
            // reportaddimage commits Samples inside the loop.
            Dset.Samples.AcceptChanges();
            foreach (DataRow row in Dset.Samples.Rows)
            {


                // The chart is reused for every sample, so the previous sample's series are
                // dropped before new ones are added.
                sievechart.Series.Clear();

                sievechart.Header = "";


                String labk = row["sample"].ToString();

                DataTable data2 = new DataTable();
                data2.Columns.Add("opening", typeof(double));
                data2.Columns.Add("pfiner", typeof(double));



                // Only rows whose sample text equals this row's sample and whose pfiner is set are
                // copied, in Sievetest row order. Any copied row must hold a double in opening,
                // because the unboxing cast throws otherwise.
                for (int i = 0; i < Dset.Sievetest.Rows.Count; i++)
                {
                    if (Dset.Sievetest.Rows[i]["sample"].ToString() == labk & Dset.Sievetest.Rows[i]["pfiner"] != DBNull.Value)
                    {

                        double X = (double)Dset.Sievetest.Rows[i]["opening"];

                        double Y = (double)Dset.Sievetest.Rows[i]["pfiner"];

                        data2.Rows.Add(new object[] { X, Y });
                    }

                }




                var swscatter = new ScatterSeries();

                swscatter.ListenPropertyChange = true;


                swscatter.ScatterHeight = 10;
                swscatter.ScatterWidth = 10;


                // The scatter series and the line series share data2, so both show the same
                // points.
                swscatter.ItemsSource = data2;




                swscatter.XBindingPath = "opening";

                swscatter.YBindingPath = "pfiner";
                sievechart.Series.Add(swscatter);



                var plittle = new LineSeries();

                plittle.ListenPropertyChange = true;


                plittle.SortDirection = Direction.Ascending;


                plittle.ItemsSource = data2;




                plittle.XBindingPath = "opening";

                plittle.YBindingPath = "pfiner";
                sievechart.Series.Add(plittle);


                sievechart.Header = labk;

              // These are reset for each sample and stay 0 when no crossing is found; the
              // classification step below reads 0 as missing.
              double d10d=0, d30d=0, d60d=0;


                // Sizes are only sought when the last row passes 10 percent or less. If data2 is
                // empty, or its last row is above 10, all four sizes are cleared in the else
                // branch.
                if (data2.Rows.Count > 0 && (double)data2.Rows[data2.Rows.Count - 1]["pfiner"] <= 10)
                {
                    // Each flag is set to 1 once its percentage has been found, so later pairs in
                    // the scan cannot overwrite it.
                    int as1b = 0; int as1c = 0; int as2d = 0; int as2c = 0;

                    // Row i is paired with row i-1, so the loop stops at 1. With a single row the
                    // body never runs, and all four sizes end up null.
                    for (int i = data2.Rows.Count - 1; i > 0; i--)
                    {
                        // A crossing means this row is at or below 10 percent and the row before
                        // it is at or above 10.
                        if ((double)data2.Rows[i]["pfiner"] <= 10 && (double)data2.Rows[i - 1]["pfiner"] >= 10 && as1b != 1)
                        {


                            double x1 = (double)data2.Rows[i]["opening"];


                            double x2 = (double)data2.Rows[i - 1]["opening"];

                            double y1 = (double)data2.Rows[i]["pfiner"];

                            double y2 = (double)data2.Rows[i - 1]["pfiner"];


                            // The percentage is interpolated linearly against the log of the
                            // opening. Example: x1=0.075 at y1=5 and x2=0.15 at y2=15 give
                            // (10-5)/(15-5)=0.5, then 0.5·ln 2 + ln 0.075, so d10 ≈ 0.075·√2 ≈
                            // 0.106.
                            double d10 = Math.Exp(((10 - y1) / (y2 - y1) * (Math.Log(x2 / x1)) + Math.Log(x1)));

                            d10d = d10;

                            row["d10"] = d10;

                            as1b = 1;

                            DataTable d10guide = new DataTable();

                            d10guide.Columns.Add("opening", typeof(double));

                            d10guide.Columns.Add("pfiner", typeof(double));


                            // The three points draw an L: across at 10 percent from opening 0.01
                            // to D10, then down to 0.01 percent.
                            d10guide.Rows.Add(new object[] { 0.01, 10 });


                            d10guide.Rows.Add(new object[] { d10, 10 });

                            d10guide.Rows.Add(new object[] { d10, 0.01 });


                            var plittle2 = new LineSeries();

                            plittle2.ListenPropertyChange = true;

                            plittle2.Interior = System.Windows.Media.Brushes.Gray;

                            plittle2.StrokeThickness = 0.9;

                            plittle2.Label = "D= D10, Finer(%)";

                            plittle2.ItemsSource = d10guide;


                            plittle2.XBindingPath = "opening";

                            plittle2.YBindingPath = "pfiner";
                            sievechart.Series.Add(plittle2);







                        }


                        // Same crossing test and interpolation as D10, with 30 as the target.
                        if ((double)data2.Rows[i]["pfiner"] <= 30 && (double)data2.Rows[i - 1]["pfiner"] >= 30 && as1c != 1)
                        {


                            double x1 = (double)data2.Rows[i]["opening"];


                            double x2 = (double)data2.Rows[i - 1]["opening"];

                            double y1 = (double)data2.Rows[i]["pfiner"];

                            double y2 = (double)data2.Rows[i - 1]["pfiner"];


                            double d30 = Math.Exp(((30 - y1) / (y2 - y1) * (Math.Log(x2 / x1)) + Math.Log(x1)));

                            d30d = d30;

                            row["d30"] = d30;

                            as1c = 1;

                            DataTable d30guide = new DataTable();

                            d30guide.Columns.Add("opening", typeof(double));

                            d30guide.Columns.Add("pfiner", typeof(double));


                            d30guide.Rows.Add(new object[] { 0.01, 30 });


                            d30guide.Rows.Add(new object[] { d30, 30 });

                            d30guide.Rows.Add(new object[] { d30, 0.01 });


                            var plittle2 = new LineSeries();

                            plittle2.ListenPropertyChange = true;

                            plittle2.Interior = System.Windows.Media.Brushes.Gray;

                            plittle2.StrokeThickness = 0.9;

                            plittle2.Label = "D= D30, Finer(%)";

                            plittle2.ItemsSource = d30guide;


                            plittle2.XBindingPath = "opening";

                            plittle2.YBindingPath = "pfiner";
                            sievechart.Series.Add(plittle2);


                        }



                        // As for the other three sizes, only the first crossing sets D50. D50 gets
                        // no guide line on the chart.
                        if ((double)data2.Rows[i]["pfiner"] <= 50 && (double)data2.Rows[i - 1]["pfiner"] >= 50 && as2d != 1)
                        {


                            double x1 = (double)data2.Rows[i]["opening"];


                            double x2 = (double)data2.Rows[i - 1]["opening"];

                            double y1 = (double)data2.Rows[i]["pfiner"];

                            double y2 = (double)data2.Rows[i - 1]["pfiner"];


                            double d50 = Math.Exp(((50 - y1) / (y2 - y1) * (Math.Log(x2 / x1)) + Math.Log(x1)));

                            row["d50"] = d50;

                            as2d = 1;

                        }


                        // Same crossing test and interpolation as D10, with 60 as the target.
                        if ((double)data2.Rows[i]["pfiner"] <= 60 && (double)data2.Rows[i - 1]["pfiner"] >= 60 && as2c != 1)
                        {


                            double x1 = (double)data2.Rows[i]["opening"];


                            double x2 = (double)data2.Rows[i - 1]["opening"];

                            double y1 = (double)data2.Rows[i]["pfiner"];

                            double y2 = (double)data2.Rows[i - 1]["pfiner"];


                            double d60 = Math.Exp(((60 - y1) / (y2 - y1) * (Math.Log(x2 / x1)) + Math.Log(x1)));

                            d60d = d60;

                            row["d60"] = d60;

                            as2c = 1;

                            DataTable d60guide = new DataTable();
                            d60guide.Columns.Add("opening", typeof(double));
                            d60guide.Columns.Add("pfiner", typeof(double));

                            d60guide.Rows.Add(new object[] { 0.01, 60 });

                            d60guide.Rows.Add(new object[] { d60, 60 });

                            d60guide.Rows.Add(new object[] { d60, 0.01 });


                            var plittle2 = new LineSeries();

                            plittle2.ListenPropertyChange = true;

                            plittle2.Interior = System.Windows.Media.Brushes.Gray;

                            plittle2.StrokeThickness = 0.9;

                            plittle2.Label = "D= D60, Finer(%)";

                            plittle2.ItemsSource = d60guide;

                            plittle2.XBindingPath = "opening";

                            plittle2.YBindingPath = "pfiner";
                            sievechart.Series.Add(plittle2);


                        }

                    }



                    // Any percentage that had no crossing is set to null, so a value left from an
                    // earlier run does not remain.
                    if (as1b == 0)
                    {
                        row["d10"] = DBNull.Value;
                    }
                    if (as1c == 0)
                    {
                        row["d30"] = DBNull.Value;
                    }
                    if (as2d == 0)
                    {
                        row["d50"] = DBNull.Value;
                    }
                    if (as2c == 0)
                    {
                        row["d60"] = DBNull.Value;
                    }
                }

                else
                {
                    row["d10"] = DBNull.Value;
                    row["d30"] = DBNull.Value;
                    row["d50"] = DBNull.Value;
                    row["d60"] = DBNull.Value;
                }







                // This stores D60/D10 and needs both sizes to be found. Example: d60=0.5 and
                // d10=0.1 give 5.
                if (Properties.Settings.Default.autoclassify == true & d60d > 0 & d10d > 0)
                {
                    
                    row["classcu"] = d60d / d10d;

                }

                // This stores D30²/(D10·D60). Example: d30=0.2, d10=0.1 and d60=0.5 give
                // 0.04/0.05=0.8.
                if (Properties.Settings.Default.autoclassify == true & d60d > 0 & d10d > 0 & d30d>0)
                {

                    row["classcc"] = (d30d*d30d)/(d10d * d60d);

                }



                // UpdateArea(true) is called on the chart before it goes to reportaddimage;
                // nothing happens if the reflection lookup found no method.
                autozoom?.Invoke(sievechart, new object[] { true });

                // The chart, its host grid and a 1024×768 size are passed with the row under the
                // name sievechartimage.
                reportaddimage(row, "",sievecharthostgrid, 1024, 768, "sievechartimage", sievechart);

                

            }




            // After the last sample the chart is left with no annotations, series or header.
            sievechart.Annotations.Clear();

            sievechart.Series.Clear();

            sievechart.Header = "";
        }
    }
}
