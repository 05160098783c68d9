/*
 * Wraps chart changes in a using block: construction calls BeginInit on the chart, and only the
 * first Dispose calls EndInit, so repeated disposal is harmless.
 */
using DevExpress.Xpf.Charts;

using System;

public sealed class ChartUpdateScope : IDisposable
{
    private bool _disposedBool;
    private readonly ChartControl _chartControl;

    public ChartUpdateScope(ChartControl chartControl)
    {
        _disposedBool = false;
        _chartControl = chartControl;
        chartControl.BeginInit();
    }

    public void Dispose()
    {
        if (!_disposedBool)
        {
            _chartControl.EndInit();
            _disposedBool = true;
        }
    }
}
