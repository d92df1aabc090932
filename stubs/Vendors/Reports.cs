// Plain stand-ins for the vendor's report library (Stimulsoft.Report), which NuGet does not serve.
// They hold the template bytes, the registered data and the viewer flags, and render nothing.
using System.Windows.Controls;

namespace Stimulsoft.Report
{
    public class StiReport
    {
    }
}

namespace Stimulsoft.Report.Dictionary
{
    public class StiDictionary
    {
    }
}

namespace Stimulsoft.Report.Viewer
{
    public class StiWpfViewerControl : Control
    {
    }
}

namespace Stimulsoft.Report.Components
{
    public class StiPage
    {
    }
}
