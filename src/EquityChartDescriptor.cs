/*
 * Describes the equity chart window by the presenter's key constants and hands out a factory for
 * its presenters.
 */
using System;
using System.Windows;

public sealed class EquityChartDescriptor : IWindowDescriptor
{
    public string Name
    {
        get { return EquityChartPresenter.ChartKeyPrimary; }
    }

    public string Description
    {
        get { return EquityChartPresenter.ChartKeySecondary; }
    }

    public Func<IDataRequest> CreateFactory(Window parent, ViewContext2 context)
    {
        // Each factory call builds a fresh presenter with its view already loaded.
        return () =>
        {
            var presenter = new EquityChartPresenter(parent, context);
            presenter.LoadView();
            return presenter;
        };
    }
}
