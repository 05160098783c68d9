// Stand-in for the SciChart WPF charting library (SciChartSurface, SciStockChart, renderable line
// series, XY data series, chart modifiers, update suspension), written from the program's callers
// and .xaml files only. Nothing is drawn; data series keep their points.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Core.Framework;

[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "SciChart.Charting.Visuals")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "SciChart.Charting.Visuals.RenderableSeries")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "SciChart.Charting.ChartModifiers")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "SciChart.Charting.Model.DataSeries")]

namespace SciChart.Core.Framework
{
    /// <summary>Holds a surface's redraws back until disposed.</summary>
    public interface IUpdateSuspender : IDisposable
    {
    }
}

namespace SciChart.Charting.Model.ChartSeries
{
    /// <summary>The program imports this namespace but takes nothing from it.</summary>
    public static class ChartSeriesNamespace
    {
    }
}

namespace SciChart.Charting.Model.DataSeries
{
    public interface IDataSeries
    {
        string SeriesName { get; set; }
    }

    /// <summary>Points of X and Y values, in the order appended.</summary>
    public class XyDataSeries<TX, TY> : IDataSeries
    {
        readonly List<TX> xValues;
        readonly List<TY> yValues;

        public XyDataSeries(int capacity)
        {
            xValues = new List<TX>(capacity);
            yValues = new List<TY>(capacity);
        }

        public string SeriesName { get; set; }

        public void Append(TX x, TY y)
        {
            xValues.Add(x);
            yValues.Add(y);
        }
    }
}

namespace SciChart.Charting.Visuals.RenderableSeries
{
    public interface IRenderableSeries
    {
        IDataSeries DataSeries { get; set; }
    }

    /// <summary>A series drawn on a surface from a data series.</summary>
    public abstract class BaseRenderableSeries : Control, IRenderableSeries
    {
        public static readonly DependencyProperty AntiAliasingProperty =
            DependencyProperty.Register("AntiAliasing", typeof(bool), typeof(BaseRenderableSeries));

        public IDataSeries DataSeries { get; set; }
    }

    public class FastLineRenderableSeries : BaseRenderableSeries
    {
    }
}

namespace SciChart.Charting.ChartModifiers
{
    /// <summary>Mouse behaviour added to a surface.</summary>
    public abstract class ChartModifierBase : FrameworkContentElement
    {
    }

    [ContentProperty("ChildModifiers")]
    public class ModifierGroup : ChartModifierBase
    {
        readonly ObservableCollection<ChartModifierBase> childModifiers = new ObservableCollection<ChartModifierBase>();

        public ObservableCollection<ChartModifierBase> ChildModifiers { get { return childModifiers; } }
    }

    public class MouseWheelZoomModifier : ChartModifierBase
    {
    }

    public class RubberBandXyZoomModifier : ChartModifierBase
    {
    }

    public class RolloverModifier : ChartModifierBase
    {
    }

    public class LegendModifier : ChartModifierBase
    {
    }
}

namespace SciChart.Charting.Visuals
{
    /// <summary>A chart surface showing renderable series.</summary>
    public class SciChartSurface : Control
    {
        readonly ObservableCollection<IRenderableSeries> renderableSeries = new ObservableCollection<IRenderableSeries>();

        public ObservableCollection<IRenderableSeries> RenderableSeries { get { return renderableSeries; } }
        public ChartModifierBase ChartModifier { get; set; }

        public IUpdateSuspender SuspendUpdates()
        {
            return new UpdateSuspender();
        }

        /// <summary>Nothing is drawn by this stand-in, so there is nothing to zoom.</summary>
        public void AnimateZoomExtents(TimeSpan duration)
        {
        }

        sealed class UpdateSuspender : IUpdateSuspender
        {
            public void Dispose()
            {
            }
        }
    }

    public class SciStockChart : SciChartSurface
    {
    }
}
