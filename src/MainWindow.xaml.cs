/*
 * Main window of a WPF app. Its fields hold seven chart legends, built when the window is
 * constructed. The constructor registers the report and chart library licenses, then builds the
 * controls declared in the XAML.
 */
using System.Linq.Expressions;
using MathNet.Numerics.LinearAlgebra;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shell;
using Syncfusion.UI.Xaml.Charts;
using System.Windows.Threading;
using Microsoft.Win32;
using Stimulsoft.Report;
using UnitsNet;
using UnitsNet.Units;
using System.Security.Cryptography;
using System.Windows.Automation.Peers;
using System.Runtime;

namespace JalvaTra
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public ChartLegend lllegend = new ChartLegend();
        public ChartLegend sievelegend = new ChartLegend();
        public ChartLegend hydrolegend = new ChartLegend();
        public ChartLegend dshearlegend = new ChartLegend();
        public ChartLegend proctorlegend = new ChartLegend();
        public ChartLegend unconfinedlegend = new ChartLegend();
        public ChartLegend cons4legend = new ChartLegend();
        Dset Dset;
        
        public bool istrial;


        public MainWindow()
        {
            // Both licenses are set before InitializeComponent, so they are in place before the
            // XAML creates any chart or report control.
            Stimulsoft.Base.StiLicense.Key = "YOUR-STIMULSOFT-LICENSE-KEY";
            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");



            // Builds the controls declared in the XAML; named elements are null until this runs.
            InitializeComponent();
        }

    }
}
