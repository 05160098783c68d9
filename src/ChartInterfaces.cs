using System;
using System.Collections.Generic;

/// <summary>
/// A host for a WPF chart element that can be refreshed.
/// </summary>
public interface IChartHost {
	void RefreshChart();

	System.Windows.UIElement Chart {
		get;
	}
}

/// <summary>
/// The series methods return OptionalValue&lt;Failure&gt;, so a failure comes back as a value and not
/// as an exception.
/// </summary>
public interface IChartPresenter : IChartHost {
	OptionalValue<Failure> AddSeries(string name, IEnumerable<CategorizedValue<double>> values);

	OptionalValue<Failure> RemoveSeries(string name);

	OptionalValue<Failure> ClearSeries();
}

/// <summary>
/// Like IChartPresenter, but BeginLoad returns an IDisposable that marks the end of a load when
/// disposed.
/// </summary>
public interface IChartLoader : IChartHost {
	OptionalValue<Failure> AddSeries(string name, IEnumerable<TrackedValue<double>> values);

	OptionalValue<Failure> RemoveSeries(string name);

	OptionalValue<Failure> ClearSeries();

	IDisposable BeginLoad();
}
