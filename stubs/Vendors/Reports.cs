// Plain stand-ins for the vendor's report library (Stimulsoft.Report), which NuGet does not serve.
// They hold the template bytes, the registered data and the viewer flags, and render nothing.
using System.Collections.Generic;
using System.Windows.Controls;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Dictionary;

namespace Stimulsoft.Report
{
    public class StiReport
    {
        public byte[] Template { get; private set; }
        public StiDictionary Dictionary { get; } = new StiDictionary();
        public List<StiPage> Pages { get; } = new List<StiPage>();

        /// <summary>
        /// Only stores the bytes, where Stimulsoft's Load parses the template into pages; Pages
        /// therefore stays empty here, and RenderWithWpf renders nothing.
        /// </summary>
        public void Load(byte[] template) { Template = template; }

        public void RegData(string name, object data) { Dictionary.Data[name] = data; }

        public void RenderWithWpf() { }
    }
}

namespace Stimulsoft.Report.Dictionary
{
    public class StiDictionary
    {
        public List<object> Databases { get; } = new List<object>();
        public Dictionary<string, object> Data { get; } = new Dictionary<string, object>();
    }
}

namespace Stimulsoft.Report.Components
{
    public class StiPage
    {
        public StiWatermark Watermark { get; } = new StiWatermark();
    }

    public class StiWatermark
    {
        public double Angle { get; set; }
        public string Text { get; set; }
    }
}

namespace Stimulsoft.Report.Viewer
{
    public class StiWpfViewerControl : Control
    {
        public StiReport Report { get; set; }
        public bool ShowReportOpen { get; set; } = true;
        public bool ShowReportPrint { get; set; } = true;
        public bool ShowReportSave { get; set; } = true;
        public bool ShowReportSendEMail { get; set; } = true;
        public bool ShowReportSendEMailDocument { get; set; } = true;
    }
}
