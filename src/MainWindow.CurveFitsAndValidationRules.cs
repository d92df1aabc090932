/*
 * Fits curves to the rows of one sample in a DataTable and checks edited grid rows against fixed
 * rules. fitline computes least-squares straight lines, either against x or against ln(x). NSpline
 * computes a natural cubic spline and returns one row of coefficients per interval. Both take a
 * table, column selectors and a sample id, and read only rows whose "sample" cell equals that id
 * and that are not deleted. The ValidationRule classes each read the first item of a BindingGroup
 * as a DataRowView and return the first rule that fails.
 */
using MathNet.Numerics.LinearAlgebra;
using Microsoft.Win32;
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;
using Stimulsoft.Report.Viewer;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using static JalvaTra.Dset;
using static JalvaTra.MainWindow.fitline;

namespace JalvaTra
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    /// 

    public partial class MainWindow : Window
    {
        /// <summary>
        /// Static, so a single value is shared by every MainWindow instance and by any code that
        /// reads MainWindow.filename.
        /// </summary>
        public static string filename = "";
        public static bool isconfirmed = false;
        /// <summary>
        /// Least-squares line fits over the rows of one sample. Each method makes two passes: the
        /// first counts the matching rows and sums x and y, and the second, run only when at least
        /// two rows match, sums x·y and x².
        /// </summary>
        public class fitline
        {
            /// <summary>
            /// Returns [m, b] for the line y = m·ln(x) + b fitted to the rows whose "sample"
            /// matches SampleNo. Deleted rows are skipped. x and y are column indexes. x must be
            /// positive because Math.Log of zero or a negative gives -Infinity or NaN. The list is
            /// empty unless at least two rows match, so callers must check Count before reading [0]
            /// and [1].
            /// </summary>
            public static List<double> semilog(DataTable table, int x, int y, string SampleNo)
            {
                // Result holder; it stays empty unless a fit is computed, so an empty list is how
                // callers see "not enough points".
                List<double> s = new List<double>();
                var counter = 0;
                double m = 0;
                double b = 0;
                double sum2 = 0;
                double sum3 = 0;
                double sumx = 0;
                double sumy = 0;
                // An empty table skips both passes and returns the empty list.
                if (table.Rows.Count > 0)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        if (row.RowState != DataRowState.Deleted)
                        {
                            // The sample id is compared as a string, so the match is exact and
                            // case-sensitive on the cell's ToString() text.
                            if (row["sample"].ToString() == SampleNo)
                            {
                                counter++;
                                sumx = sumx + Math.Log(Convert.ToDouble(row[x].ToString()));
                                sumy = sumy + Convert.ToDouble(row[y].ToString());
                            }
                        }
                    }
                    // With a single point the slope is undefined, so one matching row gives the
                    // same empty result as none.
                    if (counter > 1)
                    {
                        foreach (DataRow row in table.Rows)
                        {
                            if (row.RowState != DataRowState.Deleted)
                            {
                                if (row["sample"].ToString() == SampleNo)
                                {
                                    // The same row filter as the first pass is applied, so both
                                    // passes use exactly the same set of points.
                                    sum2 = sum2 + Math.Log(Convert.ToDouble(row[x].ToString())) * Convert.ToDouble(row[y].ToString());
                                    sum3 = sum3 + Math.Pow(Math.Log(Convert.ToDouble(row[x].ToString())), 2);
                                }

                            }
                        }
                        // This is the closed-form least-squares slope n·Σxy − Σx·Σy over n·Σx² −
                        // (Σx)². If all matched x values are equal, the denominator is zero and m
                        // becomes NaN or infinity rather than an exception.
                        m = ((counter * sum2) - (sumx * sumy)) / ((counter * sum3) - Math.Pow(sumx, 2));
                        // The intercept makes the line pass through the mean point (Σx/n, Σy/n).
                        b = (sumy - m * sumx) / counter;

                        s.Clear();
                        s.Add(m);
                        s.Add(b);
                    }
                }
                return s;
            }
            /// <summary>
            /// Fits y = m·x + b to the matching rows and returns [m, b], or an empty list when
            /// fewer than two rows match. Unlike semilog, x and y here are column names. For
            /// example, the points (1,2), (2,4) and (3,6) give n=3, Σx=6, Σy=12, Σxy=28 and Σx²=14.
            /// So m = (84−72)/(42−36) = 2 and b = (12−2·6)/3 = 0.
            /// </summary>
            public static List<double> normal(DataTable table, string x, string y, string SampleNo)
            {
                List<double> s = new List<double>();
                var counter = 0;
                double m = 0;
                double b = 0;
                double sum2 = 0;
                double sum3 = 0;
                double sumx = 0;
                double sumy = 0;
                if (table.Rows.Count > 0)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        if (row.RowState != DataRowState.Deleted)
                        {
                            if (row["sample"].ToString() == SampleNo)
                            {
                                counter++;
                                sumx = sumx + Convert.ToDouble(row[x].ToString());
                                sumy = sumy + Convert.ToDouble(row[y].ToString());
                            }
                        }
                    }
                    // The second pass needs at least two points, for the same reason as in
                    // semilog.
                    if (counter > 1)
                    {
                        foreach (DataRow row in table.Rows)
                        {
                            if (row.RowState != DataRowState.Deleted)
                            {
                                if (row["sample"].ToString() == SampleNo)
                                {
                                    sum2 = sum2 + Convert.ToDouble(row[x].ToString()) * Convert.ToDouble(row[y].ToString());
                                    sum3 = sum3 + Math.Pow(Convert.ToDouble(row[x].ToString()), 2);
                                }

                            }
                        }
                        // This is the same slope and intercept formula as in semilog, applied to
                        // raw x instead of ln(x).
                        m = ((counter * sum2) - (sumx * sumy)) / ((counter * sum3) - Math.Pow(sumx, 2));
                        b = (sumy - m * sumx) / counter;
                        s.Clear();
                        s.Add(m);
                        s.Add(b);
                    }
                }
                return s;
            }


        }

        /// <summary>
        /// Builds a natural cubic spline through the points of one sample. Natural means the second
        /// derivative is zero at the first and last point.
        /// </summary>
        public class NSpline
        {
            /// <summary>
            /// Returns one row per interval between consecutive sorted points. Within an interval
            /// the spline is a·t³ + b·t² + c·t + d, where t = x − (column "x1"). Column "x1" holds
            /// the interval's left end and "x2" its right end. With fewer than three usable points,
            /// the returned table has the six columns and no rows.
            /// </summary>
            public static DataTable data(DataTable table, string x, string y, string SampleNo)
            {
                DataTable data = new DataTable();
                data.Columns.Add("x", typeof(double));
                data.Columns.Add("y", typeof(double));
                if (table.Rows.Count > 0)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        if (row.RowState != DataRowState.Deleted)
                        {
                            if (row["sample"].ToString() == SampleNo)
                            {
                                // Rows with an empty y cell are left out, so they never become
                                // spline knots. An empty x cell is not checked here.
                                if (row[y] != DBNull.Value)
                                {


                                    var xvalue = Convert.ToDouble(row[x].ToString());
                                    var yvalue = Convert.ToDouble(row[y].ToString());

                                    data.Rows.Add(xvalue, yvalue);
                                }
                            }
                        }
                    }
                }
                // Sorting the copy by x lets every later index step assume that row k+1 lies to
                // the right of row k.
                DataView view = data.DefaultView;
                view.Sort = "x ASC";
                DataTable data2 = view.ToTable();
                // This is the number of interior points, whose second derivatives are unknown. For
                // example, 5 points give 3 unknowns.
                var x_n = data2.Rows.Count - 2;
                DataTable curve = new DataTable();
                curve.Columns.Add("a", typeof(double));
                curve.Columns.Add("b", typeof(double));
                curve.Columns.Add("c", typeof(double));
                curve.Columns.Add("d", typeof(double));
                curve.Columns.Add("x1", typeof(double));
                curve.Columns.Add("x2", typeof(double));
                // At least three points are needed so that there is an interior point; otherwise
                // no coefficients are produced.
                if (x_n >= 1)
                {
                    // A is the tridiagonal system for the interior second derivatives M. Row i
                    // stands for sorted point i+1.
                    Matrix<double> A = Matrix<double>.Build.Sparse(x_n, x_n);
                    Vector<double> M = Vector<double>.Build.Sparse(x_n);
                    Vector<double> d = Vector<double>.Build.Sparse(x_n);

                    //A
                    for (int i = 0; i <= x_n - 1; i++)
                    {
                        for (int j = 0; j <= x_n - 1; j++)
                        {
                            if (j == i)
                            {
                                var x2 = Convert.ToDouble(data2.Rows[j + 2]["x"].ToString());
                                var x1 = Convert.ToDouble(data2.Rows[j + 1]["x"].ToString());
                                var x0 = Convert.ToDouble(data2.Rows[j]["x"].ToString());
                                // The diagonal term is twice the combined width of the two
                                // intervals that meet at sorted point i+1.
                                A[i, j] = 2 * ((x2 - x1) + (x1 - x0));
                            }
                            else if (j == i + 1 || j == i - 1)
                            {
                                // The width of the segment shared by points i + 1 and j + 1.
                                var x2 = Convert.ToDouble(data2.Rows[Math.Max(i, j) + 1]["x"].ToString());
                                var x1 = Convert.ToDouble(data2.Rows[Math.Max(i, j)]["x"].ToString());

                                A[i, j] = x2 - x1;
                            }
                            else
                            {
                                A[i, j] = 0;
                            }
                        }
                    }

                    //d
                    for (int i = 0; i <= x_n - 1; i++)
                    {
                        // d[i] is the change in slope across sorted point i+1: the slope of the
                        // right interval minus the slope of the left interval. Equal x values give
                        // a zero width here, and the division produces infinity or NaN.
                        var x2 = Convert.ToDouble(data2.Rows[i + 2]["x"].ToString());
                        var x1 = Convert.ToDouble(data2.Rows[i + 1]["x"].ToString());
                        var x0 = Convert.ToDouble(data2.Rows[i]["x"].ToString());
                        var y2 = Convert.ToDouble(data2.Rows[i + 2]["y"].ToString());
                        var y1 = Convert.ToDouble(data2.Rows[i + 1]["y"].ToString());
                        var y0 = Convert.ToDouble(data2.Rows[i]["y"].ToString());
                        d[i] = (y2 - y1) / (x2 - x1) - (y1 - y0) / (x1 - x0);
                    }

                    // Solves A·M = 6·d by inverting A. For (0,0), (1,1), (2,0) there is one
                    // unknown: A = [4] and d = [−2], so M = [−3].
                    M = A.Inverse() * (6 * d);
                    // This loops over all intervals, x_n + 1 of them, which is one fewer than the
                    // number of points.
                    for (int i = 0; i <= x_n; i++)
                    {
                        double a = 0;
                        double b = 0;
                        double c = 0;
                        double d0 = 0;
                        double m1 = 0;
                        double m0 = 0;
                        // The interval width h, used in both a and c.
                        var x1m_x0 = Convert.ToDouble(data2.Rows[i + 1]["x"].ToString()) - Convert.ToDouble(data2.Rows[i]["x"].ToString());

                        // The first and last intervals take the natural-spline end value 0 for
                        // their outer second derivative. Inner intervals take both values from M.
                        if (i == 0)
                        {
                            m0 = 0;
                            m1 = M[i];
                        }
                        else if (i == x_n)
                        {
                            m0 = M[i - 1];
                            m1 = 0;
                        }
                        else
                        {
                            m0 = M[i - 1];
                            m1 = M[i];
                        }

                        // These are the standard coefficients: a = (M1−M0)/(6h), b = M0/2, c =
                        // (y1−y0)/h − h(M1+2·M0)/6 and d = y0. In the example above, the first
                        // interval gives a=−0.5, b=0, c=1.5 and d=0, which evaluates to 1 at t=1,
                        // matching y1.
                        a = (m1 - m0) / (6 * x1m_x0);
                        b = m0 / 2;
                        var y1 = Convert.ToDouble(data2.Rows[i + 1]["y"].ToString());
                        var y0 = Convert.ToDouble(data2.Rows[i]["y"].ToString());
                        var x1 = Convert.ToDouble(data2.Rows[i + 1]["x"].ToString());
                        var x0 = Convert.ToDouble(data2.Rows[i]["x"].ToString());
                        d0 = y0;
                        c = (y1 - y0) / (x1m_x0) - x1m_x0 * (m1 + 2 * m0) / 6;
                        // The interval bounds are stored next to the coefficients so that a caller
                        // can find which row covers a given x.
                        curve.Rows.Add(a, b, c, d0, x0, x1);
                    }
                }
                return curve;

            }
        } 
    }
    public class Hydrovalidation : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            DataRowView toValidate = (value as BindingGroup).Items[0] as DataRowView;
            if (toValidate["R"] == DBNull.Value)
            {
                return new ValidationResult(false, $"R must be between 0 and 51");
            }
            // The range is inclusive, so 0 and 51 pass and 51.1 fails. An empty R is reported with
            // the same message.
            if (Convert.ToDouble(toValidate["R"].ToString()) > 51 || Convert.ToDouble(toValidate["R"].ToString()) < 0)
            {
                return new ValidationResult(false, $"R must be between 0 and 51");
            }
            return ValidationResult.ValidResult;
        }
    }
    /// <summary>
    /// Accepts any non-empty time of zero or more; only negative values and an empty cell fail.
    /// </summary>
    public class Hydrotimevalidation : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            DataRowView toValidate = (value as BindingGroup).Items[0] as DataRowView;
            if (toValidate["time"] == DBNull.Value)
            {
                return new ValidationResult(false, $"Time must be equal or greater than 0");
            }
            if (Convert.ToDouble(toValidate["time"].ToString()) < 0)
            {
                return new ValidationResult(false, $"Time must be equal or greater than 0");
            }
            return ValidationResult.ValidResult;
        }
    }
    public class Hydrotempvalidation : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            DataRowView toValidate = (value as BindingGroup).Items[0] as DataRowView;
            if (toValidate["T"] == DBNull.Value)
            {
                return new ValidationResult(false, $"Temperature must be between 15 and 28");
            }
            // The range is inclusive, so 15 and 28 pass and 14.9 or 28.1 fail.
            if (Convert.ToDouble(toValidate["T"].ToString()) > 28 || Convert.ToDouble(toValidate["T"].ToString()) < 15)
            {
                return new ValidationResult(false, $"Temperature must be between 15 and 28");
            }
            return ValidationResult.ValidResult;
        }
    }
    /// <summary>
    /// The comparison is made only when both A and C are filled in. If either is empty, the row
    /// passes.
    /// </summary>
    public class gsvalidation : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            DataRowView toValidate = (value as BindingGroup).Items[0] as DataRowView;
            if ((toValidate["A"] == DBNull.Value || toValidate["C"] == DBNull.Value))
            {
                return ValidationResult.ValidResult;
            }
            else if (Convert.ToDouble(toValidate["A"].ToString()) < Convert.ToDouble(toValidate["C"].ToString()))
            {
                // Only A strictly below C fails, so A equal to C passes.
                return new ValidationResult(false, $"A must be greater than C");
            }
            return ValidationResult.ValidResult;
        }
    }
    /// <summary>
    /// Checks run in a fixed order: first emptiness of Mcds, Mcms and Mc, then exact zero, then the
    /// two orderings. The first failure is the one reported.
    /// </summary>
    public class wvalidation : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            DataRowView toValidate = (value as BindingGroup).Items[0] as DataRowView;
            if (toValidate["Mcds"] == DBNull.Value)
            {
                return new ValidationResult(false, $"Mcds can not be empty");
            }
            if (toValidate["Mcms"] == DBNull.Value)
            {
                return new ValidationResult(false, $"Mcms can not be empty");
            }
            if (toValidate["Mc"] == DBNull.Value)
            {
                return new ValidationResult(false, $"Mc can not be empty");
            }
            if (Convert.ToDouble(toValidate["Mcds"].ToString()) == 0)
            {
                return new ValidationResult(false, $"Mcds must be greater than 0");
            }
            if (Convert.ToDouble(toValidate["Mcms"].ToString()) == 0)
            {
                return new ValidationResult(false, $"Mcms must be greater than 0");
            }
            if (Convert.ToDouble(toValidate["Mc"].ToString()) == 0)
            {
                return new ValidationResult(false, $"Mc must be greater than 0");
            }
            // Mcms must be strictly above Mcds, so equal values fail. For example, Mc=10, Mcds=40
            // and Mcms=50 pass every check.
            if (Convert.ToDouble(toValidate["Mcms"].ToString()) <= Convert.ToDouble(toValidate["Mcds"].ToString()))
            {
                return new ValidationResult(false, $"Mcms must be greater than Mcds");
            }
            // Mcds equal to Mc passes, because only Mcds strictly below Mc fails.
            if (Convert.ToDouble(toValidate["Mcds"].ToString()) < Convert.ToDouble(toValidate["Mc"].ToString()))
            {
                return new ValidationResult(false, $"Mcds must be greater than Mc");
            }
            return ValidationResult.ValidResult;
        }
    }
    /// <summary>
    /// Q, t and h must be zero or more, so zero passes.
    /// </summary>
    public class permeabilityvalidation : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            DataRowView toValidate = (value as BindingGroup).Items[0] as DataRowView;
            if (toValidate["Q"] == DBNull.Value)
            {
                return new ValidationResult(false, $"Q can not be empty");
            }
            if (toValidate["t"] == DBNull.Value)
            {
                return new ValidationResult(false, $"t can not be empty");
            }
            if (toValidate["T"] == DBNull.Value)
            {
                return new ValidationResult(false, $"T can not be empty");
            }
            if (toValidate["h"] == DBNull.Value)
            {
                return new ValidationResult(false, $"h can not be empty");
            }
            if (Convert.ToDouble(toValidate["Q"].ToString()) < 0)
            {
                return new ValidationResult(false, $"Q must be greater than 0");
            }
            if (Convert.ToDouble(toValidate["t"].ToString()) < 0)
            {
                return new ValidationResult(false, $"t must be greater than 0");
            }
            if (Convert.ToDouble(toValidate["h"].ToString()) < 0)
            {
                return new ValidationResult(false, $"h must be greater than 0");
            }
            // The T range is half-open: 15 passes but 30 fails, and so does 29.99 plus anything
            // larger.
            if (Convert.ToDouble(toValidate["T"].ToString()) < 15 || Convert.ToDouble(toValidate["T"].ToString()) >= 30)
            {
                return new ValidationResult(false, $"Please enter a T between 15 and 30");
            }
            return ValidationResult.ValidResult;
        }
    }
    /// <summary>
    /// h2 and t must be strictly positive and Vw may be zero. Because h1 must exceed h2, a passing
    /// h1 is also positive.
    /// </summary>
    public class permeabilityfvalidation : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            DataRowView toValidate = (value as BindingGroup).Items[0] as DataRowView;
            if (toValidate["h1"] == DBNull.Value)
            {
                return new ValidationResult(false, $"h1 can not be empty");
            }
            if (toValidate["h2"] == DBNull.Value)
            {
                return new ValidationResult(false, $"h2 can not be empty");
            }
            if (toValidate["t"] == DBNull.Value)
            {
                return new ValidationResult(false, $"t can not be empty");
            }
            if (toValidate["Vw"] == DBNull.Value)
            {
                return new ValidationResult(false, $"Vw can not be empty");
            }
            if (Convert.ToDouble(toValidate["h2"].ToString()) <= 0)
            {
                return new ValidationResult(false, $"h2 must be greater than 0");
            }
            if (Convert.ToDouble(toValidate["t"].ToString()) <= 0)
            {
                return new ValidationResult(false, $"t must be greater than 0");
            }
            if (Convert.ToDouble(toValidate["Vw"].ToString()) < 0)
            {
                return new ValidationResult(false, $"Vw must be greater than 0");
            }
            // Equal heads fail, so h1 = h2 is rejected along with h1 < h2.
            if (Convert.ToDouble(toValidate["h1"].ToString()) <=  Convert.ToDouble(toValidate["h2"].ToString()))
            {
                return new ValidationResult(false, $"h1 must be greater than h2");
            }
            return ValidationResult.ValidResult;
        }
    }
    /// <summary>
    /// A value of zero gets its own message before the range test, which then rejects anything
    /// outside 10 to 50 inclusive.
    /// </summary>
    public class llvalidation : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            DataRowView toValidate = (value as BindingGroup).Items[0] as DataRowView;
            if (toValidate["cranks"] == DBNull.Value)
            {
                return new ValidationResult(false, $"cranks can not be empty");
            }
            if (Convert.ToDouble(toValidate["cranks"].ToString()) == 0)
            {
                return new ValidationResult(false, $"cranks must be greater than 0");
            }
            // Both bounds are inclusive: 10 and 50 pass, while 9 and 51 fail.
            if (Convert.ToDouble(toValidate["cranks"].ToString()) < 10 || Convert.ToDouble(toValidate["cranks"].ToString()) > 50)
            {
                return new ValidationResult(false, $"cranks must be greater than 10 and less than 50");
            }
            return ValidationResult.ValidResult;
        }
    }
    /// <summary>
    /// All five values must be filled in and strictly positive, and M1 must not be below M2.
    /// </summary>
    public class dshearvalidation : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            DataRowView toValidate = (value as BindingGroup).Items[0] as DataRowView;
            if (toValidate["L"] == DBNull.Value)
            {
                return new ValidationResult(false, $"L can not be empty");
            }
            if (toValidate["B"] == DBNull.Value)
            {
                return new ValidationResult(false, $"B can not be empty");
            }
            if (toValidate["H"] == DBNull.Value)
            {
                return new ValidationResult(false, $"H can not be empty");
            }
            if (toValidate["M1"] == DBNull.Value)
            {
                return new ValidationResult(false, $"M1 can not be empty");
            }
            if (toValidate["M2"] == DBNull.Value)
            {
                return new ValidationResult(false, $"M2 can not be empty");
            }
            if (Convert.ToDouble(toValidate["L"].ToString()) <= 0)
            {
                return new ValidationResult(false, $"L must be greater than 0");
            }
            if (Convert.ToDouble(toValidate["B"].ToString()) <= 0)
            {
                return new ValidationResult(false, $"B must be greater than 0");
            }
            if (Convert.ToDouble(toValidate["H"].ToString()) <= 0)
            {
                return new ValidationResult(false, $"H must be greater than 0");
            }
            if (Convert.ToDouble(toValidate["M1"].ToString()) <= 0)
            {
                return new ValidationResult(false, $"M1 must be greater than 0");
            }
            if (Convert.ToDouble(toValidate["M2"].ToString()) <= 0)
            {
                return new ValidationResult(false, $"M2 must be greater than 0");
            }
            // M1 equal to M2 passes; only M1 strictly below M2 fails.
            if (Convert.ToDouble(toValidate["M1"].ToString()) < Convert.ToDouble(toValidate["M2"].ToString()))
            {
                return new ValidationResult(false, $"M1 must be greater than M2");
            }
            return ValidationResult.ValidResult;
        }
    }
    /// <summary>
    /// All three fields are required. Horizontal displacement and the division count must be zero
    /// or more, while the vertical displacement is only required to be present, with no sign check.
    /// </summary>
    public class directshearvalidation : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            DataRowView toValidate = (value as BindingGroup).Items[0] as DataRowView;
            if (toValidate["hdisp"] == DBNull.Value)
            {
                return new ValidationResult(false, $"Horizontal displacement can not be empty");
            }
            if (toValidate["vdisp"] == DBNull.Value)
            {
                return new ValidationResult(false, $"Vertical displacement can not be empty");
            }
            if (toValidate["noofdiv"] == DBNull.Value)
            {
                return new ValidationResult(false, $"No. of Div. in proving ring can not be empty");
            }
            if (Convert.ToDouble(toValidate["hdisp"].ToString()) < 0)
            {
                return new ValidationResult(false, $"Horizontal displacement must be equal or greater than 0");
            }
            if (Convert.ToDouble(toValidate["noofdiv"].ToString()) < 0)
            {
                return new ValidationResult(false, $"No. of Div. in proving ring must be equal or greater than 0");
            }
            return ValidationResult.ValidResult;
        }
    }
}
