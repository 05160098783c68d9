// Stand-in for DevExpress.Xpf.Charts (DevExpress WPF charts: ChartControl, XY diagram, axes,
// line and bar series). Written from the program's callers only. Nothing is drawn.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Charts
{
    public enum PrintSizeMode
    {
        Stretch
    }

    public enum ScaleType
    {
        Qualitative,
        DateTime
    }

    public enum ResolveOverlappingMode
    {
        HideOverlapped
    }

    public enum DateTimeMeasureUnit
    {
        Minute,
        Hour,
        Day,
        Week,
        Month,
        Quarter,
        Year
    }

    public enum DateTimeGridAlignment
    {
        Minute,
        Hour,
        Day,
        Week,
        Month,
        Quarter,
        Year
    }

    public class ChartControl : Control
    {
        public Diagram Diagram { get; set; }

        /// <summary>No preview is shown by this stand-in.</summary>
        public void ShowPrintPreview(Window windowOwner, PrintSizeMode sizeMode)
        {
        }
    }

    /// <summary>Where a chart's series are drawn.</summary>
    public abstract class Diagram : FrameworkContentElement
    {
        readonly ObservableCollection<Series> series = new ObservableCollection<Series>();

        public ObservableCollection<Series> Series { get { return series; } }
    }

    public class XYDiagram2D : Diagram
    {
        public AxisX2D AxisX { get; set; }
        public AxisY2D AxisY { get; set; }
        public bool EnableAxisXNavigation { get; set; }
    }

    /// <summary>A range of axis values.</summary>
    public class Range : DependencyObject
    {
        public static readonly DependencyProperty AlwaysShowZeroLevelProperty =
            DependencyProperty.Register("AlwaysShowZeroLevel", typeof(bool), typeof(Range));
    }

    public class AxisLabel : FrameworkContentElement
    {
        public bool Staggered { get; set; }
    }

    public abstract class ScaleOptionsBase : DependencyObject
    {
    }

    public class ManualDateTimeScaleOptions : ScaleOptionsBase
    {
        public DateTimeMeasureUnit MeasureUnit { get; set; }
        public DateTimeGridAlignment GridAlignment { get; set; }
    }

    public abstract class Axis2D : FrameworkContentElement
    {
        public AxisLabel Label { get; set; }
    }

    public class AxisX2D : Axis2D
    {
        public ScaleOptionsBase DateTimeScaleOptions { get; set; }
    }

    public class AxisY2D : Axis2D
    {
        public Range VisualRange { get; set; }
        public Range WholeRange { get; set; }

        public static void SetAlwaysShowZeroLevel(Range range, bool value)
        {
            range.SetValue(Range.AlwaysShowZeroLevelProperty, value);
        }
    }

    public class SeriesLabel : FrameworkContentElement
    {
        public ResolveOverlappingMode ResolveOverlappingMode { get; set; }
    }

    /// <summary>Points read from a data source, by argument and value members.</summary>
    public abstract class Series : FrameworkContentElement
    {
        public object DataSource { get; set; }
        public string ArgumentDataMember { get; set; }
        public string ValueDataMember { get; set; }
        public ScaleType ArgumentScaleType { get; set; }
        public SeriesLabel Label { get; set; }
        public bool LabelsVisibility { get; set; }
    }

    public class LineSeries2D : Series
    {
        public bool MarkerVisible { get; set; }
    }

    public abstract class Bar2DModel
    {
    }

    public class FlatBar2DModel : Bar2DModel
    {
    }

    public abstract class BarSeries2D : Series
    {
        public Bar2DModel Model { get; set; }
    }

    public class BarSideBySideSeries2D : BarSeries2D
    {
    }
}
