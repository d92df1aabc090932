// Plain stand-ins for the vendor's WPF chart library (Syncfusion.UI.Xaml.Charts), which NuGet does
// not serve. They hold what they are given and draw nothing.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Syncfusion.UI.Xaml.Charts
{
    /// <summary>
    /// Header, AreaBackground, Legend and the axes are plain properties here, where Syncfusion's
    /// SfChart makes them dependency properties, so a XAML binding that targets them cannot work
    /// against this stub.
    /// </summary>
    public class SfChart : Control
    {
        public object Header { get; set; }
        public Brush AreaBackground { get; set; }
        public ChartLegend Legend { get; set; }
        public ChartAxis PrimaryAxis { get; set; }
        public ChartAxis SecondaryAxis { get; set; }
        public Collection<ChartSeries> Series { get; } = new Collection<ChartSeries>();
        public Collection<TextAnnotation> Annotations { get; } = new Collection<TextAnnotation>();
    }

    public class ChartLegend : ContentControl
    {
        public Visibility CheckBoxVisibility { get; set; }
    }

    public class ChartAxis : Control
    {
        public object Header { get; set; }
        public Collection<ChartAxisLabel> CustomLabels { get; } = new Collection<ChartAxisLabel>();
        public Collection<ChartMultiLevelLabel> MultiLevelLabels { get; } = new Collection<ChartMultiLevelLabel>();
    }

    public class NumericalAxis : ChartAxis
    {
    }

    public class LogarithmicAxis : ChartAxis
    {
    }

    public class ChartAxisLabel
    {
        public double Position { get; set; }
        public object LabelContent { get; set; }
    }

    public class ChartMultiLevelLabel
    {
        public object Start { get; set; }
        public object End { get; set; }
        public string Text { get; set; }
    }

    public enum Direction { Ascending, Descending }

    public abstract class ChartSeries
    {
        public object ItemsSource { get; set; }
        public string XBindingPath { get; set; }
        public string YBindingPath { get; set; }
        public string Label { get; set; }
        public bool ListenPropertyChange { get; set; }
        public Brush Interior { get; set; }
        public double StrokeThickness { get; set; }
    }

    public class LineSeries : ChartSeries
    {
        public Direction SortDirection { get; set; }
    }

    public class SplineSeries : ChartSeries
    {
    }

    public class ScatterSeries : ChartSeries
    {
        public double ScatterHeight { get; set; }
        public double ScatterWidth { get; set; }
    }

    public class TextAnnotation
    {
        public object X1 { get; set; }
        public object Y1 { get; set; }
        public string Text { get; set; }
        public double Angle { get; set; }
        public FontWeight FontWeight { get; set; }
    }
}

namespace Syncfusion.Windows.Tools.Controls
{
    /// <summary>Stand-in for the vendor's combo box: selection and binding are WPF's own.</summary>
    public class ComboBoxAdv : System.Windows.Controls.ComboBox
    {
    }
}
