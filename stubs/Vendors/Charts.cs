// Plain stand-ins for the vendor's WPF chart library (Syncfusion.UI.Xaml.Charts), which NuGet does
// not serve. They hold what they are given and draw nothing.
using System.Windows.Controls;

namespace Syncfusion.UI.Xaml.Charts
{
    public class ChartLegend : ContentControl
    {
    }
}

namespace Syncfusion.Windows.Tools.Controls
{
    /// <summary>Stand-in for the vendor's combo box: selection and binding are WPF's own.</summary>
    public class ComboBoxAdv : System.Windows.Controls.ComboBox
    {
    }
}
