using DevExpress.Xpf.Charts;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals;
using SciChart.Core.Framework;
using System;
using System.Windows.Threading;

/// <summary>
/// Simple <see cref="IDisposable"/> implementation to suspend updates and then init them again with an animation once this instance dispose is called.
/// </summary>
public sealed class ChartUpdateScope2 : IDisposable
{
   /// <summary>
   /// Suspends redraws of a SciChartSurface for this object's lifetime, then zooms to the data
   /// extents once disposed.
   /// </summary>
   private bool _disposed;

   private readonly SciChartSurface _sciChartSurface;
   private readonly IUpdateSuspender _updateSuspender;

   public ChartUpdateScope2(SciChartSurface sciChartSurface)
   {
      _disposed = false;
      _sciChartSurface = sciChartSurface;
      _updateSuspender = sciChartSurface.SuspendUpdates();
   }

   /// <summary>
   /// Dispose this instance.
   /// </summary>
   public void Dispose()
   {
      // A repeated Dispose is a no-op, so the suspender is released and the zoom queued only once.
      if (_disposed)
      {
         return;
      }

      // The suspender is released before queuing the zoom so the animation runs on the updated
      // data.
      _updateSuspender.Dispose();
      DisposeImpl();
      _disposed = true;
   }

   /// <summary>
   /// Re-init all sci chart surface updates with a animate zoom on the UI thread context when this element is idle.
   /// </summary>
   private void DisposeImpl()
   {
      var duration = TimeSpan.FromSeconds(1);

      // ContextIdle priority delays the one-second zoom until pending UI work and rendering are
      // done, and BeginInvoke returns without waiting.
      _sciChartSurface.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action<SciChartSurface, TimeSpan>(AnimateZoomExtentsSecondsAfterUiThreadIdle), _sciChartSurface, duration);
   }

   /// <summary>
   /// Invoke the <see cref="SciChartSurface.AnimateZoomExtents(TimeSpan)"/> method.
   /// </summary>
   private static void AnimateZoomExtentsSecondsAfterUiThreadIdle(SciChartSurface sciChartSurface, TimeSpan duration)
   {
      sciChartSurface.AnimateZoomExtents(duration);
   }
}
