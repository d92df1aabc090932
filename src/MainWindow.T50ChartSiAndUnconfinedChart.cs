/*
 * Draws two test charts on the main window and writes values derived from them back into the
 * selected data rows. consolidation22chart plots dial reading against time for the sample,
 * pressure and loading picked in conscombo1. It fits log-time lines chosen by two sliders to find
 * d100, then interpolates t50, and stores the results in the selected row and in consolidation11.
 * unconfinedcompressionchart plots stress against strain for the sample picked in unconfinedcombo,
 * draws the cubic segments returned by NSpline.data, and stores either a peak stress or the stress
 * at 0.15 strain as uncqu. Both methods clear their chart and their stored results first, so a run
 * that finds nothing leaves those fields null.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using UnitsNet;
using UnitsNet.Units;
using Syncfusion.UI.Xaml.Charts;

namespace JalvaTra
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Every call recomputes everything from Dset.consolidation2 and the two slider positions,
        /// and each derived field is reset before it is recalculated, so a stale t50, d0, d50 or
        /// d100 never survives a run that can't produce it.
        /// </summary>
        public void consolidation22chart()
        {
            cons2chart1.Series.Clear();
            cons2chart1.Header = ""; 
            t50label1.Content = ""; 

            //clear old values of t50 and set new one if possible 
            DataRowView DRV = conscombo1.SelectedItem as DataRowView;
            if (DRV == null)
            { return; }
            // These are cleared before any check that can return, so an unloading stage or too few
            // points ends with all four fields null.
            DRV["t50"] = DBNull.Value;
            DRV["d0"] = DBNull.Value;
            DRV["d50"] = DBNull.Value;
            DRV["d100"] = DBNull.Value;

            string loading = DRV["loading"].ToString();
            string Sample = DRV["sample"].ToString();
            // Rows are later matched by comparing the string form of their p with the string form
            // of this value, not by numeric equality.
            double P = Convert.ToDouble(DRV["p"].ToString());
            bool d0exists = false; bool d50exists = false; 

            // j numbers the plotted points from 1, and l ends as their count; the slider positions
            // are clamped against l.
            int j = 0;
            int l = 0;
            double d0 = 0;
            double d50 = 0;
            

            DataTable TD = new DataTable();
            TD.Columns.Add("sample", typeof(string));
            TD.Columns.Add("t", typeof(double));
            TD.Columns.Add("verticaldialread", typeof(double));
            TD.Columns.Add("i", typeof(int));

            // query3 lists the matching rows in table order, including those with a null dial
            // reading. Its second and third rows give the times whose readings become d0 and d50
            // below.
            var query2 = from row in Dset.consolidation2.AsEnumerable() 
                        where row.RowState != DataRowState.Deleted && row.Field<string>("sample") == Sample && row.Field<double>("p").ToString() == P.ToString() && row.Field<string>("loading") == loading
                        select new { t = row.Field<double?>("t"), verticaldialread = row.Field<double?>("verticaldialread") };

            DataTable query3 = new DataTable();
            query3.Columns.Add("t", typeof(double));
            query3.Columns.Add("verticaldialread", typeof(double));
            foreach (var row in query2)
            {
                query3.Rows.Add(row.t, row.verticaldialread);
            }
            
            // This pass keeps only rows that have a dial reading, so TD can be shorter than query3
            // and their row indices can differ.
            foreach (DataRow row in Dset.consolidation2)
            {
                if (row.RowState != DataRowState.Deleted && row["sample"].ToString() == Sample && row["verticaldialread"] != DBNull.Value && row["p"].ToString() == P.ToString() && row["loading"].ToString() == loading)
                {


                    // A zero time is replaced with 1e-10 so that Math.Log and the time ratios
                    // below stay finite.
                    if (Convert.ToDouble(row["t"].ToString()) == 0)
                    {
                        j = j + 1;
                        l = j;
                        TD.Rows.Add(Sample, .0000000001, row["verticaldialread"], j);

                    }
                    else
                    {
                        j = j + 1;
                        l = j;
                        TD.Rows.Add(Sample, row["t"], row["verticaldialread"], j);

                    }

                    // Matching uses the string form of t, so d0 is the reading at query3's second
                    // time; for times 0, 0.25 and 1, d0 comes from 0.25 and d50 from 1. If several
                    // rows share that time, the last one wins.
                    if (query3.Rows.Count > 1 && row["t"].ToString() == query3.Rows[1]["t"].ToString())
                    {
                        d0 = Convert.ToDouble(row["verticaldialread"].ToString());
                        d0exists = true; 
                    }

                    if (query3.Rows.Count > 2 && row["t"].ToString() == query3.Rows[2]["t"].ToString())
                    {
                        d50 = Convert.ToDouble(row["verticaldialread"].ToString());
                        d50exists = true;
                    }
                   
                }
            }


            // The scatter and the spline share TD: one marks the points, the other draws a curve
            // through them.
            ScatterSeries lineSeries1 = new ScatterSeries();
            lineSeries1.StrokeThickness = .4;
            lineSeries1.ScatterWidth = 8;
            lineSeries1.ScatterHeight = 8;
            lineSeries1.ListenPropertyChange = false;
            lineSeries1.ItemsSource = TD;
            lineSeries1.XBindingPath = "t";
            lineSeries1.YBindingPath = "verticaldialread";
            cons2chart1.Header = Sample + ", P: " + P.ToString() + "(kPa)";
            cons2chart1.Series.Add(lineSeries1);
            

            SplineSeries lineSeries2 = new SplineSeries();

            lineSeries2.ListenPropertyChange = false; 
            lineSeries2.ItemsSource = TD;
            lineSeries2.XBindingPath = "t";
            lineSeries2.YBindingPath = "verticaldialread";
            cons2chart1.Series.Add(lineSeries2);

            // Unloading stages get only the raw plot, with no construction and no stored values.
            if (loading == "unloading")
            { return; }


            // A primary slider at 0 turns the construction off. Slider positions are 1-based point
            // numbers clamped to the point count, so position n uses TD rows n-2 and n-1, the
            // segment that ends at point n.
            if (l>=2 && cons2sliderprimary1.Value!=0)
            {
                //normalization and t50 getting stuff

                int intpri = Convert.ToInt32(cons2sliderprimary1.Value);
                if (l<intpri) { intpri = l;  }
                int intsec = Convert.ToInt32(cons2slidersecondary1.Value);
                if (l < intsec) { intsec = l; }
                
                // Both positions must be at least 2 and the secondary must come after the primary;
                // otherwise the else branch only extends the primary line.
                if (intsec >= 2 & intsec > intpri & intpri >= 2)
                {

                    //y=mx+p 
                    double x1 = Convert.ToDouble(TD.Rows[intpri - 2]["t"].ToString());
                    double y1 = Convert.ToDouble(TD.Rows[intpri - 2]["verticaldialread"].ToString());
                    double x2 = Convert.ToDouble(TD.Rows[intpri - 1]["t"].ToString());
                    // The primary line is y = m·ln t + p through points intpri-1 and intpri; using
                    // the natural log makes it straight on a log-time axis.
                    double m = (Convert.ToDouble(TD.Rows[intpri - 1]["verticaldialread"].ToString()) - y1) / Math.Log(x2 / x1);
                    double p = y1 - m * Math.Log(x1);

                    //y=ax+b 
                    double x3 = Convert.ToDouble(TD.Rows[intsec - 2]["t"].ToString());
                    double y3 = Convert.ToDouble(TD.Rows[intsec - 2]["verticaldialread"].ToString());
                    double x4 = Convert.ToDouble(TD.Rows[intsec - 1]["t"].ToString());
                    double y4 = Convert.ToDouble(TD.Rows[intsec - 1]["verticaldialread"].ToString());
                    // The secondary line has slope a through (x3, y3); its intercept, y3 − a·ln
                    // x3, appears inside the intersection formula below.
                    double a = (y4 - y3) / Math.Log(x4 / x3);

                    //u is the d100 time 
                    double u = Math.Exp((y3 - a * Math.Log(x3) - p) / (m - a));
                    double d100 = m * Math.Log(u) + p;
                    DRV["d100"] = d100; 
                    // Three guide lines are drawn: the primary from its first point to the
                    // intersection, the secondary from its last point back to it, and a horizontal
                    // at d100 starting near time zero.
                    DataTable linedata1 = new DataTable();
                    linedata1.Columns.Add("x", typeof(double));
                    linedata1.Columns.Add("y", typeof(double));
                    linedata1.Rows.Add(x1, y1);
                    linedata1.Rows.Add(u, d100);
                    DataTable linedata2 = new DataTable();
                    linedata2.Columns.Add("x", typeof(double));
                    linedata2.Columns.Add("y", typeof(double));
                    linedata2.Rows.Add(x4, y4);
                    linedata2.Rows.Add(u, d100);
                    DataTable linedata3 = new DataTable();
                    linedata3.Columns.Add("x", typeof(double));
                    linedata3.Columns.Add("y", typeof(double));
                    linedata3.Rows.Add(.00000001, d100);
                    linedata3.Rows.Add(u, d100);
                    LineSeries lineseries1 = new LineSeries();
                    lineseries1.ListenPropertyChange = false;
                    lineseries1.ItemsSource = linedata1;
                    lineseries1.XBindingPath = "x";
                    lineseries1.YBindingPath = "y";
                    LineSeries lineseries2 = new LineSeries();
                    lineseries2.ListenPropertyChange = false;
                    lineseries2.ItemsSource = linedata2;
                    lineseries2.XBindingPath = "x";
                    lineseries2.YBindingPath = "y";
                    LineSeries lineseries3 = new LineSeries();
                    lineseries1.ListenPropertyChange = false;
                    lineseries3.ItemsSource = linedata3;
                    lineseries3.XBindingPath = "x";
                    lineseries3.YBindingPath = "y";
                    cons2chart1.Series.Add(lineseries1);
                    cons2chart1.Series.Add(lineseries2);
                    cons2chart1.Series.Add(lineseries3);
                  
                    //if t50 exists do the second part of the automated section otherwise exit loop 
                    if (d0exists & d50exists & d50>d0)
                    {
                        for (int i = 0; i < TD.Rows.Count; i++) //this for loop should break if (i) reaches TD.Rows.Count - 1
                        {
                            if (i < TD.Rows.Count - 1)
                            {
                                // The corrected zero reading, 2·d0 − d50, lies as far below d0 as
                                // d50 lies above it. These stores repeat on every pass but never
                                // change between passes.
                                DRV["d0"] = 2 * d0 - d50;
                                // dtest is the midpoint of the corrected zero and d100, that is
                                // ((2·d0 − d50) + d100) / 2.
                                double dtest = d0 - d50 / 2 + d100 / 2;
                                DRV["d50"] = dtest;
                                double x1test = Convert.ToDouble(TD.Rows[i]["verticaldialread"].ToString());
                                double x2test = Convert.ToDouble(TD.Rows[i + 1]["verticaldialread"].ToString());

                                // Looks for the first pair of consecutive points whose readings
                                // bracket dtest from below; a series that never rises past dtest
                                // finds no pair, and t50 stays null.
                                if (dtest >= x1test && dtest < x2test)
                                {
                                    //class that gets time point and y that is the value the t50 is bracketed by 
                                    double t1 = Convert.ToDouble(TD.Rows[i]["t"].ToString()); //(seconds) time point 1
                                    double t2 = Convert.ToDouble(TD.Rows[i + 1]["t"].ToString()); //(seconds) time point 2
                                    double m1 = (x2test - x1test) / Math.Log(t2 / t1); // y2-y1 over log(t2/t1)
                                    double p1 = x1test - m1 * Math.Log(t1); //x1test (y1 of the smaller t) returns dtest_y which should be exactly dtest, 
                                    // Log-linear interpolation between the two points, multiplied
                                    // by 60; the label divides the 60 back out. For example, d0
                                    // 10.0, d50 10.5 and d100 14.0 give dtest 11.75; readings of
                                    // 11.0 at t 2 and 12.0 at t 4 give m1 ≈ 1.443, p1 = 10 and a
                                    // time of 2^1.75 ≈ 3.364, so the stored t50 is about 201.8 and
                                    // the label shows 3.36.
                                    double t50 = (Math.Exp((dtest - p1) / m1)) * 60;
                                    t50label1.Content = Math.Round(t50 / 60, 2).ToString();
                                    DRV["t50"] = t50;
                                    // Only the first consolidation11 row whose sample and p
                                    // strings match receives the value.
                                    for (int i3 = 0; i3 < Dset.consolidation11.Rows.Count; i3++)
                                    {
                                        if (Dset.consolidation11.Rows[i3]["sample"].ToString() == Sample & Dset.consolidation11.Rows[i3]["p"].ToString() == P.ToString())
                                        {
                                            // This writes to the interval row before the matched
                                            // pressure row (i3 - 1), where the step calculation
                                            // reads t50.
                                            Dset.consolidation11.Rows[i3 - 1]["t50"] = t50;
                                            break; 
                                            
                                        }

                                        
                                    }
                                    //finish the t50 getting part

                                    //lines for t50 graph part - first line is the theoretical line #1
                                    DataTable linedata4 = new DataTable();
                                    // Horizontal marker at the d50 reading, from t 0.1 to the
                                    // interpolated time, in the chart's own time units.
                                    linedata4.Columns.Add("x", typeof(double));
                                    linedata4.Columns.Add("y", typeof(double));
                                    linedata4.Rows.Add(.1, dtest);
                                    linedata4.Rows.Add(t50 / 60, dtest);
                                    LineSeries lineseries4 = new LineSeries();
                                    lineseries4.ListenPropertyChange = false;
                                    lineseries4.ItemsSource = linedata4;
                                    lineseries4.XBindingPath = "x";
                                    lineseries4.YBindingPath = "y";
                                    cons2chart1.Series.Add(lineseries4);
                                    DataTable linedata5 = new DataTable();
                                    linedata5.Columns.Add("x", typeof(double));
                                    linedata5.Columns.Add("y", typeof(double));
                                    // Short horizontal marker at the corrected zero reading, from
                                    // t 0.1 to 1.
                                    linedata5.Rows.Add(.1, 2 * d0 - d50);
                                    linedata5.Rows.Add(1, 2 * d0 - d50);
                                    LineSeries lineseries5 = new LineSeries();
                                    lineseries5.ListenPropertyChange = false;
                                    lineseries5.ItemsSource = linedata5;
                                    lineseries5.XBindingPath = "x";
                                    lineseries5.YBindingPath = "y";
                                    cons2chart1.Series.Add(lineseries5);

                                    // Stops at the first bracketing pair, so any later crossing of
                                    // dtest is ignored.
                                    break;
                                }
                            }
                                else
                                { break; }
                                
                            
                        }
                    }
                   

                }
                else
                {
                    // When the secondary position can't be used, the primary line is extended
                    // until it reaches the last point's reading, at time exp((value − p)/m).
                    // Nothing is stored in this case.
                    if (intpri >= 2)
                    {
                        double x1 = Convert.ToDouble(TD.Rows[intpri - 2]["t"].ToString());
                        double y1 = Convert.ToDouble(TD.Rows[intpri - 2]["verticaldialread"].ToString());
                        double x2 = Convert.ToDouble(TD.Rows[intpri - 1]["t"].ToString());
                        double m = (Convert.ToDouble(TD.Rows[intpri - 1]["verticaldialread"].ToString()) - y1) / Math.Log(x2 / x1);
                        double p = y1 - m * Math.Log(x1);
                        double value = Convert.ToDouble(TD.Rows[TD.Rows.Count - 1]["verticaldialread"].ToString());
                        double value2 = Math.Exp((value - p) / m);
                        DataTable linedata1 = new DataTable();
                        linedata1.Columns.Add("x", typeof(double));
                        linedata1.Columns.Add("y", typeof(double));
                        linedata1.Rows.Add(x1, y1);
                        linedata1.Rows.Add(value2, value);
                        LineSeries lineseries1 = new LineSeries();
                        lineseries1.ListenPropertyChange = false;
                        lineseries1.ItemsSource = linedata1;
                        lineseries1.XBindingPath = "x";
                        lineseries1.YBindingPath = "y";
                        cons2chart1.Series.Add(lineseries1);
                    }



                }

            }





        }
        /// <summary>
        /// Rebuilds unconfinedchart for the sample in unconfinedcombo and sets uncqu on that row
        /// from the spline, using whichever condition the segment loop meets first.
        /// </summary>
        public void unconfinedcompressionchart()
        {
            
            unconfinedchart.Series.Clear();
            unconfinedchart.Header = ""; 

            string selected;
            DataRowView DRV = unconfinedcombo.SelectedItem as DataRowView;
            if (DRV == null)
            { return; }
            selected = DRV["sample"].ToString();
       
            //this part removes terminating values uncqu from the spline that has alreayd been calculated
            if(DRV["uncqu"] != DBNull.Value)
            {
                // Cleared up front so that an early return, or a spline with no qualifying point,
                // leaves uncqu null.
                DRV["uncqu"] = DBNull.Value; 
            }

            
        






            DataTable LTD = new DataTable();
            LTD.Columns.Add("epsilon", typeof(double));
            LTD.Columns.Add("sigma", typeof(double));
            LTD.Columns.Add("id", typeof(int));
            int j = 0;

            
            // j counts every non-deleted row of the sample, including rows skipped for missing
            // values, so id is the row's position within the sample and can have gaps.
            for (int i = 0; i < Dset.unconfined.Rows.Count; i++)
            {
                //our sample, our stage, plot points 
                if (Dset.unconfined.Rows[i].RowState != DataRowState.Deleted && Dset.unconfined.Rows[i]["sample"].ToString() == selected)
                {
                    if (Dset.unconfined.Rows[i]["epsilon"] != DBNull.Value && Dset.unconfined.Rows[i]["sigma"] !=DBNull.Value)
                    {
                        LTD.Rows.Add(Convert.ToDouble(Dset.unconfined.Rows[i]["epsilon"].ToString()), Convert.ToDouble(Dset.unconfined.Rows[i]["sigma"].ToString()), j);
                        

                    }
                    j = j + 1;



                }


            }
            // With no plottable point, nothing is drawn and uncqu stays null.
            if (j==0 || LTD.Rows.Count == 0)
            { return; }

            //added this in order to set highest epsilon as the terminus 
            var sortedview = LTD.DefaultView;
            // Sorting works on a copy made by ToTable, so LTD keeps table order for the scatter
            // series.
            sortedview.Sort = "epsilon ASC";
            DataTable epsilonsorted = sortedview.ToTable();
            // The largest strain; it must reach 0.15 before the 0.15 strain point is used.
            double terminus = (double)epsilonsorted.Rows[epsilonsorted.Rows.Count - 1]["epsilon"];

            ScatterSeries lineSeries1 = new ScatterSeries();
            lineSeries1.ListenPropertyChange = true;
            lineSeries1.ScatterHeight = 5;
            lineSeries1.ScatterWidth = 5;
            lineSeries1.Label = "Test Points"; 
            lineSeries1.ItemsSource = LTD;
            lineSeries1.XBindingPath = "epsilon";
            lineSeries1.YBindingPath = "sigma";
            unconfinedchart.Series.Add(lineSeries1);
            
            


            //start automatic qu part 

            DataTable spline = NSpline.data(Dset.unconfined, "epsilon", "sigma", selected);
            // Each spline row is read as one cubic segment in the local offset x − x1, with
            // coefficients a, b, c, d over the range [x1, x2].
            if (spline.Rows.Count > 0)
            {
                // uncqu must be null here, because the checks below use null to mean that no value
                // has been chosen yet.
                DRV["uncqu"] = DBNull.Value;



                //pointwise equation for each constant 
                DataTable linedata = new DataTable();
                linedata.Columns.Add("x", typeof(double));
                linedata.Columns.Add("y", typeof(double));
                // Segments are visited in the spline table's order; once uncqu is set, later
                // segments only add points to the curve.
                for (int o = 0; o < spline.Rows.Count; o++)
                {
                    DataRow r = spline.Rows[o];
                    double a1 = Convert.ToDouble(r["a"].ToString());
                    double b1 = Convert.ToDouble(r["b"].ToString());
                    double c1 = Convert.ToDouble(r["c"].ToString());
                    double d1 = Convert.ToDouble(r["d"].ToString());
                    double x1 = Convert.ToDouble(r["x1"].ToString());
                    double x2 = Convert.ToDouble(r["x2"].ToString());
                    // Each segment is sampled every 0.001 in strain for the drawn curve;
                    // accumulated rounding can leave out the exact x2 endpoint.
                    for (double x = x1; x <= x2; x += .001)
                    {
                        linedata.Rows.Add(x, a1 * Math.Pow((x - x1), 3) + b1 * Math.Pow(x - x1, 2) + c1 * Math.Pow(x - x1, 1) + d1);
                    }
                    // Takes the stress at strain 0.15 from the first segment that covers it, but
                    // only if the test reached 0.15 and no value is set yet. This check runs
                    // before the peak check, so a covering segment sets uncqu first.
                    if (terminus >= .15 & x1 <= .15 & x2 >= .15 && (DRV["uncqu"] ==DBNull.Value))
                    {
                        DRV["uncqu"] = a1 * Math.Pow((.15 - x1), 3) + b1 * Math.Pow(.15 - x1, 2) + c1 * Math.Pow(.15 - x1, 1) + d1;
                    }


                    // The peak search is skipped when there is only one segment.
                    if (spline.Rows.Count >= 2)
                    {
                        // The derivative 3a·s² + 2b·s + c, with s = x − x1, is zero at s = (−2b ±
                        // √(4b² − 12ac)) / (6a); a negative discriminant means the segment has no
                        // turning point. For example, a = −100, b = 0, c = 3 and x1 = 0.02 give
                        // √3600 = 60 and roots −0.08 and 0.12, and only 0.12 can fall in range.
                        if (4 * b1 * b1 >= 12 * a1 * c1 && DRV["uncqu"] == DBNull.Value)
                        {
                            double root1 = ((-2 * b1) + Math.Pow((4 * b1 * b1) - (12 * a1 * c1), .5)) / (6 * a1) + x1;  //"positive" potential uq 
                            double root2 = ((-2 * b1) - Math.Pow((4 * b1 * b1) - (12 * a1 * c1), .5)) / (6 * a1) + x1; //"negative" potential uq 
                            if (root1 >= x1 & root1 < x2)
                            {
                                // A negative second derivative, 6a·s + 2b, marks a maximum; in the
                                // example above it is −60 at s = 0.1.
                                if (6 * a1 * (root1 - x1) + 2 * b1 < 0)
                                {
                                    double uq1 = a1 * Math.Pow((root1 - x1), 3) + b1 * Math.Pow(root1 - x1, 2) + c1 * Math.Pow(root1 - x1, 1) + d1;
                                    // A peak counts only if it lies below strain 0.15.
                                    if (root1 < .15)
                                    {
                                        DRV["uncqu"] = uq1;
                                    }

                                }
                            }
                            // Both roots are tested under the same null check made before either
                            // of them, so a qualifying root2 overwrites a value just set from
                            // root1.
                            if (root2 >= x1 & root2 < x2)
                            { 
                                if (6 * a1 * (root2 - x1) + 2 * b1 < 0)
                                {
                                    double uq1 = a1 * Math.Pow((root2 - x1), 3) + b1 * Math.Pow(root2 - x1, 2) + c1 * Math.Pow(root2 - x1, 1) + d1;
                                    if (root2 < .15)
                                    {
                                        DRV["uncqu"] = uq1;
                                    }

                                }
                            }


                        }
                    }

                    
                }



                //plot the spline lines 
                LineSeries lineseries = new LineSeries();
                lineseries.ListenPropertyChange = true;
                lineseries.Label = "Curve";
                lineseries.ItemsSource = linedata;
                lineseries.XBindingPath = "x";
                lineseries.YBindingPath = "y";
                unconfinedchart.Series.Add(lineseries); 


            }
            // The header is set even when the spline comes back empty.
            unconfinedchart.Header = selected; 




        }

       



    }
}
