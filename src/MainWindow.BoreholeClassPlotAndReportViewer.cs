/*
 * Builds per-borehole liquid-limit and plasticity charts, captures charts as PNG bytes into sample
 * rows, and loads Stimulsoft report templates into a WPF viewer with the current data. The
 * liquid-limit handlers read the Dset.LL test points for each sample and fit them with
 * fitline.semilog. They write the 25-blow liquid limit back to Samples and draw the points plus a
 * three-point fit line. The borehole handler must build its liquid-limit chart before the
 * plasticity chart, because the second loop plots only samples whose ll and PI are set.
 * reportviewer writes Dset to MainWindow.filename and reads it back into a schema-typed DataSet
 * for the report, so chart images stored earlier by reportaddimage reach the report through that
 * file.
 */
using System;
using System.IO;
using System.Linq;
using System.Data;
using System.Xml;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Stimulsoft.Report.Viewer;
using Stimulsoft.Report;
using Syncfusion.UI.Xaml.Charts;
using System.Reflection;
// ReSharper disable all

namespace JalvaTra
{
    /// <summary>
    /// MainWindow xaml.cs
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Clears classindexchart, then works on the borehole chosen in bhclassplotbhcombo: each
        /// sample's liquid-limit points and fit go on classindexchart, and each sample's (LL, PI)
        /// goes on bhclassplotchart. With no selection it returns after clearing the first chart
        /// only, leaving bhclassplotchart untouched.
        /// </summary>
        private void bhclassplotC_Click(object sender, RoutedEventArgs e)
        {
            this.classindexchart.Annotations.Clear();
            this.classindexchart.Series.Clear();
            this.classindexchart.Header = "";

            string bh;
            if (!(this.bhclassplotbhcombo.SelectedItem is DataRowView bhcombosampleselect)) { return; }
            bh = bhcombosampleselect["BH"].ToString();
            this.classindexchart.Header = bh;

            // Deleted rows are skipped because reading their fields throws; only rows whose BH
            // text equals the selected borehole are plotted.
            foreach (DataRow samplerow in this.Dset.Samples.Rows)
            {
                if (samplerow.RowState != DataRowState.Deleted && samplerow["BH"].ToString() == bh)
                {
                    TextAnnotation Samplelabel = new TextAnnotation();

                    var Sample = samplerow["sample"].ToString();

                    // This is a deferred query, so every Count(), First() and foreach below
                    // re-runs it against the current LL rows. cranks must hold a non-null int and
                    // w a non-null double, or Field<T> throws.
                    var datap = this.Dset.LL.AsEnumerable()
                     .Where(row => row.RowState != DataRowState.Deleted && row.Field<string>("sample") == Sample)
                     .Select(row => new { cranks = row.Field<int>("cranks"), w = row.Field<Double>("w") });

                    ScatterSeries series = new ScatterSeries();
                    series.ListenPropertyChange = true;
                    series.ScatterHeight = 5;
                    series.ScatterWidth = 5;
                    series.Label = "Liquid Limit Test Points";
                    series.ItemsSource = datap;
                    series.XBindingPath = "cranks";
                    series.YBindingPath = "w";
                    this.classindexchart.Series.Add(series);

                    // A fit is attempted only with at least three test points and a non-empty
                    // coefficient list; the result is used with the slope at index 0 and the
                    // intercept at index 1.
                    if (datap.Count() > 2 & fitline.semilog(this.Dset.LL, 10, 5, Sample).Count > 0)
                    {
                        // min and max blow counts bound the drawn fit line to the range actually
                        // tested; seeding both from the first point keeps them correct whatever
                        // order the rows come in.
                        int min = datap.First().cranks;
                        int max = datap.First().cranks;
                        foreach (var p in datap)
                        {
                            if (p.cranks < min)
                            {
                                min = p.cranks;
                            }
                            if (p.cranks > max)
                            {
                                max = p.cranks;
                            }
                        }

                        double xw = 0;
                        double c = 0;

                        xw = Convert.ToDouble(fitline.semilog(this.Dset.LL, 10, 5, Sample)[0].ToString());
                        c = Convert.ToDouble(fitline.semilog(this.Dset.LL, 10, 5, Sample)[1].ToString());

                        // The fit is w = xw·ln(N) + c with the natural log, evaluated at N = 25;
                        // for example xw = −10 and c = 82.19 give −10 × 3.219 + 82.19 ≈ 50.0.
                        double liquidlimit;
                        liquidlimit = xw * Math.Log(25.00) + c;   //liquid limit at 25 blows

                        // The label is anchored at the 25-blow point on the fitted curve, with the
                        // value rounded to two decimals, e.g. "S1 LL:50".
                        Samplelabel.X1 = 25;
                        Samplelabel.Y1 = liquidlimit;
                        Samplelabel.Text = Sample + " LL:" + Math.Round(liquidlimit, 2);
                        this.classindexchart.Annotations.Add(Samplelabel);

                        //record the result in the database
                        samplerow["ll"] = liquidlimit;

                        // With autoclassify off, classll keeps whatever was entered by hand and
                        // only ll is updated.
                        if (Properties.Settings.Default.autoclassify == true)
                        {
                            samplerow["classll"] = liquidlimit;   //also record in selected class field for plasticity chart and classifications & indices - manual over-ride in text fields
                        }

                        // Three points on the fitted curve, at min, 25 and max blows; the line
                        // series joins them with straight segments in that row order.
                        var fittingdt = new DataTable();
                        fittingdt.Columns.Add("cranks", typeof(int));
                        fittingdt.Columns.Add("w", typeof(double));
                        fittingdt.Rows.Add(new object[] { min, xw * Math.Log(min) + c });
                        fittingdt.Rows.Add(new object[] { 25, xw * Math.Log(25) + c });
                        fittingdt.Rows.Add(new object[] { max, xw * Math.Log(max) + c });

                        LineSeries classfitseries = new LineSeries();
                        classfitseries.ListenPropertyChange = true;
                        classfitseries.Label = "Auto Fitting Line";
                        classfitseries.ItemsSource = fittingdt;
                        classfitseries.XBindingPath = "cranks";
                        classfitseries.YBindingPath = "w";
                        this.classindexchart.Series.Add(classfitseries);
                    }
                }
            }

            // Runs after the sample loop, so the chart passed in already holds every sample's
            // series and labels.
            bhaddimage(this.bhclassplotbhcombo, this.classindexcharthostgrid, 1024, 500, "bhindexclasschart", classindexchart);

            //plasticity chart
            this.bhclassplotchart.Annotations.Clear();
            this.bhclassplotchart.Series.Clear();
            this.bhclassplotchart.Header = "";

            this.bhclassplotchart.Header = bh;

            DataTable ll50line = new DataTable();
            ll50line.Columns.Add("x", typeof(double));
            ll50line.Columns.Add("y", typeof(double));

            DataTable aline = new DataTable();
            aline.Columns.Add("x", typeof(double));
            aline.Columns.Add("y", typeof(double));

            DataTable clmlband = new DataTable();
            clmlband.Columns.Add("x", typeof(double));
            clmlband.Columns.Add("y", typeof(double));

            DataTable piequalsllline = new DataTable();
            piequalsllline.Columns.Add("x", typeof(double));
            piequalsllline.Columns.Add("y", typeof(double));

            DataTable uline = new DataTable();
            uline.Columns.Add("x", typeof(double));
            uline.Columns.Add("y", typeof(double));

            // Vertical line at LL = 50 separating the low (L) and high (H) plasticity zones
            // labelled below.
            ll50line.Rows.Add(new object[] { 50, 0 });       // x, y
            ll50line.Rows.Add(new object[] { 50, 50 });     // x, y

            // A-line PI = 0.73(LL − 20): LL 20 gives PI 0, and LL 100 gives 0.73 × 80 = 58.4.
            aline.Rows.Add(new object[] { 20, 0 });       // x, y
            aline.Rows.Add(new object[] { 100, 58.4 });     // x, y

            // CL-ML band between PI 4 and PI 7; its right-hand ends lie on the A-line, since 0.73
            // × (25.48 − 20) ≈ 4 and 0.73 × (29.59 − 20) ≈ 7.
            clmlband.Rows.Add(new object[] { 25.48, 4 });       // x, y
            clmlband.Rows.Add(new object[] { 10, 4 });     // x, y
            clmlband.Rows.Add(new object[] { 10, 7 });       // x, y
            clmlband.Rows.Add(new object[] { 29.59, 7 });     // x, y

            // PI = LL line from the origin to (70, 70).
            piequalsllline.Rows.Add(new object[] { 0, 0 });       // x, y
            piequalsllline.Rows.Add(new object[] { 70, 70 });     // x, y

            // Vertical segment at LL 16.6 up to PI 7, then rising with slope (70 − 7) / (86.6 −
            // 16.6) = 0.9.
            uline.Rows.Add(new object[] { 16.60, 0 });      // x, y
            uline.Rows.Add(new object[] { 16.60, 7 });     // x, y
            uline.Rows.Add(new object[] { 86.60, 70 });       // x, y

            var ll50series = new LineSeries
            {
                ListenPropertyChange = true,
                ItemsSource = ll50line,
                XBindingPath = "x",
                YBindingPath = "y"
            };

            var alineseries = new LineSeries
            {
                ListenPropertyChange = true,
                ItemsSource = aline,
                XBindingPath = "x",
                YBindingPath = "y"
            };
            var clmlbandseries = new LineSeries
            {
                ListenPropertyChange = true,
                ItemsSource = clmlband,
                XBindingPath = "x",
                YBindingPath = "y"
            };
            var piequalsllseries = new LineSeries
            {
                ListenPropertyChange = true,
                ItemsSource = piequalsllline,
                XBindingPath = "x",
                YBindingPath = "y"
            };
            var ulineseries = new LineSeries
            {
                ListenPropertyChange = true,
                ItemsSource = uline,
                XBindingPath = "x",
                YBindingPath = "y"
            };

            ll50series.Interior = Brushes.Black;
            alineseries.Interior = Brushes.Green;
            clmlbandseries.Interior = Brushes.Green;
            piequalsllseries.Interior = Brushes.Red;
            ulineseries.Interior = Brushes.Green;

            ll50series.StrokeThickness = .7;
            alineseries.StrokeThickness = .7;
            clmlbandseries.StrokeThickness = .7;
            piequalsllseries.StrokeThickness = .7;
            ulineseries.StrokeThickness = .3;

            this.bhclassplotchart.Series.Add(ll50series);
            this.bhclassplotchart.Series.Add(alineseries);
            this.bhclassplotchart.Series.Add(clmlbandseries);
            this.bhclassplotchart.Series.Add(piequalsllseries);
            this.bhclassplotchart.Series.Add(ulineseries);

            TextAnnotation clmllab = new TextAnnotation();
            TextAnnotation ml = new TextAnnotation();
            TextAnnotation mh = new TextAnnotation();
            TextAnnotation cl = new TextAnnotation();
            TextAnnotation ch = new TextAnnotation();
            TextAnnotation al = new TextAnnotation();

            // Zone labels sit at fixed (LL, PI) positions inside the regions bounded by the lines
            // above.
            clmllab.X1 = 15;
            clmllab.Y1 = 7;
            clmllab.Text = "CL_ML";

            ml.X1 = 40;
            ml.Y1 = 5;
            ml.Text = "ML";

            mh.X1 = 70;
            mh.Y1 = 8;
            mh.Text = "MH";

            cl.X1 = 40;
            cl.Y1 = 25;
            cl.Text = "CL";

            ch.X1 = 80;
            ch.Y1 = 60;
            ch.Text = "CH";

            al.X1 = 70;
            al.Y1 = 37;
            al.Text = "A Line, PI=0.73(LL-20)";
            al.Angle = -36;

            this.bhclassplotchart.Annotations.Add(clmllab);
            this.bhclassplotchart.Annotations.Add(ml);
            this.bhclassplotchart.Annotations.Add(mh);
            this.bhclassplotchart.Annotations.Add(cl);
            this.bhclassplotchart.Annotations.Add(ch);
            this.bhclassplotchart.Annotations.Add(al);

            foreach (DataRow samplerow in this.Dset.Samples.Rows)
            {
                // Only samples with both ll and PI set are plotted; the casts below need both
                // columns to hold doubles.
                if (samplerow.RowState != DataRowState.Deleted && samplerow["BH"].ToString() == bh && samplerow["ll"] != DBNull.Value && samplerow["PI"] != DBNull.Value)
                {
                    string Sample;
                    TextAnnotation Samplelabel = new TextAnnotation();
                    Sample = samplerow["sample"].ToString();
                    double ll = (double)samplerow["ll"];
                    double pi = (double)samplerow["PI"];

                    // Each sample gets its own one-row table and scatter series, so its point and
                    // its bold name label stay paired.
                    var pdt = new DataTable();
                    pdt.Columns.Add("ll", typeof(double));
                    pdt.Columns.Add("PI", typeof(double));
                    pdt.Rows.Add(new object[] { ll, pi });       // x, y

                    ScatterSeries points = new ScatterSeries();
                    points.ListenPropertyChange = true;
                    points.ScatterHeight = 5;
                    points.ScatterWidth = 5;

                    points.ItemsSource = pdt;
                    points.XBindingPath = "ll";
                    points.YBindingPath = "PI";
                    this.bhclassplotchart.Series.Add(points);

                    Samplelabel.X1 = ll;
                    Samplelabel.Y1 = pi;
                    Samplelabel.Text = Sample;
                    Samplelabel.FontWeight = FontWeights.Bold;
                    this.bhclassplotchart.Annotations.Add(Samplelabel);

                }
            }
            bhaddimage(this.bhclassplotbhcombo, this.bhclassplotcharthostgrid, 1024, 500, "bhclasschart", bhclassplotchart);
        }

        /// <summary>
        /// Refreshes the data file from Dset, loads the named template from embedded resources, and
        /// binds a fresh DataSet read from that file. It then shows the rendered report in
        /// stiWpfViewer. reportname must match a manifest resource name, such as
        /// "JalvaTra.Resources.llpl1test.mrt".
        /// </summary>
        public void reportviewer(string reportname, StiWpfViewerControl stiWpfViewer)
        {
            var vResult = softworkz.DNA.DNA_ValidateCDM4(App.ProductKey);
            this.Dset.Samples.AcceptChanges();

            // A positive result from the product-key check requests application shutdown; the rest
            // of this method still runs.
            if (vResult > 0)
            {
                Application.Current.Shutdown();
            }

            // Writes the whole Dset as UTF-16 XML to MainWindow.filename, replacing any existing
            // file; the report data is read back from this file.
            System.Xml.XmlTextWriter vXmlTextWriter1 = new System.Xml.XmlTextWriter(new FileStream(MainWindow.filename, FileMode.Create), System.Text.Encoding.Unicode);
            this.Dset.WriteXml(vXmlTextWriter1);
            vXmlTextWriter1.Close();

            Assembly myassembly = Assembly.GetExecutingAssembly();
            byte[] mytemplate = ReadFully((myassembly.GetManifestResourceStream(reportname)));
            StiReport stireport = new StiReport();
            stireport.Load(mytemplate);

            // Databases stored in the template are dropped, so the data registered below is the
            // source the report uses.
            stireport.Dictionary.Databases.Clear();

            var Dsetreports = new DataSet();
            // The schema is read from an embedded resource before the data, so the file's values
            // load into typed columns rather than inferred string columns.
            using (Stream m = myassembly.GetManifestResourceStream(Dset.SchemaName))
            {
                Dsetreports.ReadXmlSchema(m);
            }
            Dsetreports.ReadXml(MainWindow.filename);
            // The data is registered under the name "JalvaTra" for the template to use.
            stireport.RegData("JalvaTra", Dsetreports);

            // In trial mode the print, save and e-mail buttons are hidden, and every template page
            // gets a 45-degree watermark.
            if (istrial == true)
            {
                stiWpfViewer.ShowReportPrint = false;
                stiWpfViewer.ShowReportSave = false;
                stiWpfViewer.ShowReportSendEMail = false;
                stiWpfViewer.ShowReportSendEMailDocument = false;

                for (int i = 0; i < stireport.Pages.Count; i++)
                {
                    stireport.Pages[i].Watermark.Angle = 45;
                    stireport.Pages[i].Watermark.Text = "   Trial Period\nPrint Disabled";
                }
            }
            stiWpfViewer.ShowReportOpen = false;
            // The report is rendered before it is assigned, so the viewer receives finished pages.
            stireport.RenderWithWpf();
            stiWpfViewer.Report = stireport;
        }

        /// <summary>
        /// Captures chart as a PNG, stores the bytes in view[samplechartcolumnname], then puts the
        /// chart back into hostgrid. The chart is detached first because a WPF element can have
        /// only one parent, and it is laid out in an off-screen white grid sized width × height.
        /// </summary>
        public void reportaddimage(DataRow view, string testname, Grid hostgrid, double width, double height, string samplechartcolumnname, SfChart chart)
        {
            //the result of the RenderTargetBitmap has square pixels - not rectangular - everything is magnified
            double dpi = 300;
            // 300 / 96 = 3.125, so a 1024 × 400 layout renders to 3200 × 1250 pixels.
            double scale = dpi / 96;
            hostgrid.Children.Remove(chart);

            var control = new SolidColorBrush(Colors.White);

            var Lgrid = new Grid
            {
                Background = control,
                Height = height,
                Width = width,
            };

            Lgrid.Children.Add(chart);
            // The grid is not inside a window, so no layout pass runs on its own; Measure, Arrange
            // and UpdateLayout give the chart its size and positions before it is rendered.
            Lgrid.Measure(new Size(Lgrid.Width, Lgrid.Height));
            Lgrid.Arrange(new Rect(0, 0, Lgrid.Width, Lgrid.Height));
            Lgrid.UpdateLayout();

            RenderTargetBitmap lImage = new RenderTargetBitmap((int)(width * scale), (int)(height * scale), (double)dpi, (double)dpi, PixelFormats.Pbgra32);
            lImage.Render(Lgrid);

            MemoryStream image1ms = new MemoryStream();
            byte[] imagebytearray;
            using (image1ms)
            {
                PngBitmapEncoder pngImage = new PngBitmapEncoder();
                pngImage.Frames.Add(BitmapFrame.Create(lImage));
                pngImage.Save(image1ms);
            }
            // MemoryStream.ToArray still returns the bytes after the stream has been disposed.
            imagebytearray = image1ms.ToArray();
            image1ms.Dispose();
            // The bytes go into the sample row, e.g. llchartimage, and reach reports through the
            // XML file that reportviewer writes.
            view[samplechartcolumnname] = imagebytearray;

            Lgrid.Children.Remove(chart);
            // The chart is returned to its original host so it stays on screen after the capture.
            hostgrid.Children.Add(chart);

            this.Dset.Samples.AcceptChanges();
        }

        private void wreportviewerbutton_Click(object sender, RoutedEventArgs e)
        {
            // Shows the multi-test template in wreportviewer; the next handler loads the
            // single-test template into the same viewer.
            reportviewer("JalvaTra.Resources.DLabReportwcontentmultitest.mrt", wreportviewer);
        }

        private void w1reportviewerbutton_Click(object sender, RoutedEventArgs e)
        {
            reportviewer("JalvaTra.Resources.DLabReportwcontent1test.mrt", wreportviewer);
        }

        /// <summary>
        /// For every sample, redraws indexchart with that sample's liquid-limit points and fit, and
        /// writes ll (plus classll when autoclassify is on). It then stores a chart PNG in
        /// llchartimage and finally shows the llpl1test report in llplreportviewer.
        /// </summary>
        private void llpl1test_Click(object sender, RoutedEventArgs e)
        {
            // A sample row deleted in the grid is committed first: reading it throws, and
            // reportaddimage commits Samples inside the loop.
            this.Dset.Samples.AcceptChanges();
            foreach (DataRow samplerow in this.Dset.Samples.Rows)
            {
                // The one chart is reused for each sample, so the previous sample's series are
                // cleared first.
                this.indexchart.Series.Clear();
                this.indexchart.Header = "";

                var Sample = samplerow["sample"].ToString();

                var datap = this.Dset.LL.AsEnumerable()
                 .Where(row => row.RowState != DataRowState.Deleted && row.Field<string>("sample") == Sample)
                 .Select(row => new { cranks = row.Field<int>("cranks"), w = row.Field<Double>("w") });

                ScatterSeries series = new ScatterSeries();
                series.ScatterHeight = 10;
                series.ScatterWidth = 10;
                series.Label = "Liquid Limit Test Points";
                series.ItemsSource = datap;
                series.XBindingPath = "cranks";
                series.YBindingPath = "w";
                this.indexchart.Series.Add(series);

                // Samples with fewer than three points still get a chart image showing only their
                // points, and their ll is left unchanged.
                if (datap.Count() > 2 & fitline.semilog(this.Dset.LL, 10, 5, Sample).Count > 0)
                {
                    int min = datap.First().cranks;
                    int max = datap.First().cranks;
                    foreach (var p in datap)
                    {
                        if (p.cranks < min)
                        {
                            min = p.cranks;
                        }
                        if (p.cranks > max)
                        {
                            max = p.cranks;
                        }
                    }

                    double xw = 0;
                    double c = 0;

                    xw = Convert.ToDouble(fitline.semilog(this.Dset.LL, 10, 5, Sample)[0].ToString());
                    c = Convert.ToDouble(fitline.semilog(this.Dset.LL, 10, 5, Sample)[1].ToString());

                    double liquidlimit;
                    liquidlimit = xw * Math.Log(25.00) + c;   //liquid limit at 25 blows

                    //record the result in the database
                    samplerow["ll"] = liquidlimit;

                    if (Properties.Settings.Default.autoclassify == true)
                    {
                        samplerow["classll"] = liquidlimit;   //also record in selected class field for plasticity chart and classifications & indices - manual over-ride in text fields
                    }

                    var fittingdt = new DataTable();
                    fittingdt.Columns.Add("cranks", typeof(int));
                    fittingdt.Columns.Add("w", typeof(double));
                    fittingdt.Rows.Add(new object[] { min, xw * Math.Log(min) + c });
                    fittingdt.Rows.Add(new object[] { 25, xw * Math.Log(25) + c });
                    fittingdt.Rows.Add(new object[] { max, xw * Math.Log(max) + c });

                    LineSeries fitseries = new LineSeries();
                    fitseries.Label = "Auto Fitting Line";
                    fitseries.ItemsSource = fittingdt;
                    fitseries.XBindingPath = "cranks";
                    fitseries.YBindingPath = "w";
                    this.indexchart.Series.Add(fitseries);
                }
                this.indexchart.Header = Sample;
                // Calls the chart's non-public UpdateArea(true) through reflection so the new
                // series are drawn before the capture; if no such method is found, the
                // null-conditional skips the call.
                this.indexchart.GetType().GetMethod("UpdateArea", BindingFlags.Instance | BindingFlags.NonPublic,
                null, new Type[] { typeof(bool) }, null)?.Invoke(indexchart, new object[] { true });
                // Captures the chart at 1024 × 400 layout units into the llchartimage column;
                // reportaddimage also commits Samples here.
                reportaddimage(samplerow, "Liquid Limit", this.indexcharthostgrid, 1024, 400, "llchartimage", this.indexchart);
            }
            // Cleared after the loop so the on-screen chart does not keep the last sample's
            // series.
            this.indexchart.Series.Clear();
            this.indexchart.Header = "";
            // The report is built only after every image is stored, because reportviewer writes
            // Dset to the file it then reads from.
            reportviewer("JalvaTra.Resources.llpl1test.mrt", llplreportviewer);
        }
    }
}
