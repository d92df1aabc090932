/*
 * Checks at startup that dna.dll beside the executable has the expected SHA-1 hash, points the DNA
 * library at a fixed path, then calls DNA_Validate with the product key. A positive result opens
 * the reg window. Zero or less opens MainWindow as the application's main window and closes the
 * other windows.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.IO;
using System.Security.Cryptography;

namespace JalvaTra
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    /// 
    public partial class App : Application
    {
        /// <summary>
        /// Expected hash as 40 uppercase hex digits, the format the startup loop builds.
        /// </summary>
        private static string unshSHA1 = "6AA5591C56186B378654D717890E7A7EF57E2E06";
        //dna.dll file "6AA5591C56186B378654D717890E7A7EF57E2E06"
        public static string ProductKey = "YOUR_PRODUCT_KEY";


        /// <summary>
        /// Registers the reporting and UI library keys when App is constructed, before any window
        /// is shown.
        /// </summary>
        public App()
        {
            Stimulsoft.Base.StiLicense.Key = "YOUR_STIMULSOFT_LICENSE_KEY";
            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");

        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            FileStream fs = new FileStream(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\dna.dll", FileMode.Open, FileAccess.Read);

            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
            byte[] result = sha1.ComputeHash(fs);
            fs.Close();
            
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Each of the 20 hash bytes becomes two uppercase hex digits, e.g. 0x0A gives "0A".
            foreach(byte b in result)
            {
                sb.Append(b.ToString("x2").ToUpper());
            }
            
            // The comparison is exact and case-sensitive, so the field must stay uppercase.
            if(sb.ToString() != unshSHA1)
            {
                Current.Shutdown();
            }

            string sDirPath = @"C:\Users\Public\Rallafen\Rallafen_Soil_Lab1.2.0.CDM";
            // The path is plain ASCII, so this encode and decode round trip returns the same text.
            byte[] bytes = System.Text.Encoding.Default.GetBytes(sDirPath);
            string cdmpath=System.Text.Encoding.UTF8.GetString(bytes);

            softworkz.DNA.DNA_SetProperties("CDMPathName", cdmpath);

            int validDays = softworkz.DNA.DNA_Validate(ProductKey);

           
            // DNA_Validate's result picks the window: above zero shows reg, otherwise MainWindow.
            if(validDays>0)
            {
                reg registr = new reg();
                registr.Show();                
            }
            else
            {
                MainWindow mainwindow = new MainWindow();
                Current.MainWindow = mainwindow;
                mainwindow.Show();
                // Every open window whose title differs from this exact string is closed.
                foreach(Window w in Current.Windows)
                {
                    if(w.Title!="Rallafen Soil Lab Pro")
                        w.Close();
                }
            }
        }
    }
}
