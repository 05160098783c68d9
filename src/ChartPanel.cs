/*
 * Shows named bar series on a DevExpress chart and lets callers add, replace, remove or clear
 * them. Each series is held in a name-keyed dictionary and also in the diagram's Series
 * collection, and every method changes both together. Changes to the diagram are wrapped in
 * BeginInit/EndInit so the chart updates once per change. Whether bar labels are shown is a stored
 * flag that the settings registry edits; new series get it when created, and existing series only
 * when RefreshChart runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Charts;
using PortfolioManager.ObjectSetting;
using PortfolioManager.Util.Binding;

public sealed class ChartPanel : SimpleBindableObject, IChartPresenter, IChartHost
{
	private readonly ChartControl _chartControl;
	private readonly XYDiagram2D _xyDiagram;
	/// <summary>
	/// Holds the same series objects as the diagram's Series collection, keyed by data series name,
	/// so series can be found and removed by name.
	/// </summary>
	private readonly Dictionary<string, BarSeries2D> _barSeries;
	private bool _seriesLabelsVisible;

	public ChartPanel()
	{
		_barSeries = new Dictionary<string, BarSeries2D>();

		XYDiagram2D xyDiagram = new XYDiagram2D();
		xyDiagram.EnableAxisXNavigation = true;

		ChartControl chartControl = new ChartControl();
		chartControl.Diagram = _xyDiagram = xyDiagram;

		_chartControl = chartControl;

		_xyDiagram.AxisX = new AxisX2D();
		_xyDiagram.AxisX.Label = new AxisLabel();
		// Staggered labels alternate between rows so long category names on the X axis overlap
		// less.
		_xyDiagram.AxisX.Label.Staggered = true;

		_xyDiagram.AxisY = new AxisY2D();

		_xyDiagram.AxisY.VisualRange = new Range();
		_xyDiagram.AxisY.WholeRange = new Range();
		// Not forcing the zero level lets the Y range fit the data, so bars with values far from
		// zero keep their detail.
		AxisY2D.SetAlwaysShowZeroLevel(_xyDiagram.AxisY.VisualRange, false);
		AxisY2D.SetAlwaysShowZeroLevel(_xyDiagram.AxisY.WholeRange, false);

		SeriesLabelsVisible = false;
		// The dictionary is still empty here, so this touches no series; labels get their state
		// when GetSeriesFromCache creates each series.
		SetSeriesLabelsVisible(SeriesLabelsVisible);
	}

	public UIElement Chart => _chartControl;

	public bool SeriesLabelsVisible
	{
		get { return _seriesLabelsVisible; }
		private set { _seriesLabelsVisible = value; }
	}

	public OptionalValue<Failure> RemoveSeries(string dataSeriesName)
	{
		// An unknown name changes nothing and returns a Failure whose message says only a series
		// created earlier can be removed.
		if (_barSeries.ContainsKey(dataSeriesName))
		{
			_chartControl.BeginInit();
			Series series = _barSeries[dataSeriesName];
			_chartControl.Diagram.Series.Remove(series);
			_chartControl.EndInit();

			_barSeries.Remove(dataSeriesName);

			return ResultFactory.Empty();
		}

		return new Failure(String.Format("Можно удалить только ранее созданную серию: '{0}'",
			dataSeriesName));
	}

	public OptionalValue<Failure> ClearSeries()
	{
		_chartControl.BeginInit();

		try
		{
			// ToList takes a snapshot because the loop removes entries, and changing a Dictionary
			// while enumerating it throws.
			foreach (KeyValuePair<string, BarSeries2D> keyValuePair in _barSeries.ToList())
			{
				// If the diagram does not hold a series, the method returns at once; series
				// removed before that stay removed, and finally still calls EndInit.
				if (!_chartControl.Diagram.Series.Remove(keyValuePair.Value))
				{
					OptionalValue<Failure> result = new Failure(String.Format("Можно удалить только ранее созданную серию: '{0}'",
						keyValuePair.Key));
					return result;
				}
				_barSeries.Remove(keyValuePair.Key);
			}
		}
		finally
		{
			_chartControl.EndInit();
		}

		return ResultFactory.Empty();
	}

	public OptionalValue<Failure> AddSeries(string dataSeriesName,
		IEnumerable<CategorizedValue<double>> data)
	{
		// Reuses the series for a known name, so calling again with the same name replaces its
		// data instead of adding a second series.
		var series = GetSeriesFromCache(dataSeriesName);
		_chartControl.BeginInit();
		series.DataSource = data;
		// Each item's Index property becomes the bar's argument and its Value property the bar's
		// height.
		series.ArgumentDataMember = "Index";
		series.ValueDataMember = "Value";
		_chartControl.EndInit();

		return ResultFactory.Empty();
	}

	private BarSeries2D GetSeriesFromCache(string dataSeriesName)
	{
		if (!_barSeries.ContainsKey(dataSeriesName))
		{
			var barSeries = new BarSideBySideSeries2D();
			barSeries.Model = new FlatBar2DModel();
			// Qualitative scale treats arguments as separate categories, not as numbers on a
			// continuous axis.
			barSeries.ArgumentScaleType = ScaleType.Qualitative;
			SetBarSeriesLabelsVisibility(barSeries, SeriesLabelsVisible);
			_barSeries.Add(dataSeriesName, barSeries);
			_chartControl.Diagram.Series.Add(barSeries);
			return barSeries;
		}
		return _barSeries[dataSeriesName];
	}

	private void SetSeriesLabelsVisible(bool value)
	{
		foreach (var keyValuePair in _barSeries)
		{
			BarSeries2D barSeries = keyValuePair.Value;
			SetBarSeriesLabelsVisibility(barSeries, value);
		}
	}

	private static void SetBarSeriesLabelsVisibility(BarSeries2D barSeries, bool labelsVisible)
	{
		if (barSeries.Label == null)
		{
			barSeries.Label = new SeriesLabel();
			// HideOverlapped hides labels that would cover one another.
			barSeries.Label.ResolveOverlappingMode = ResolveOverlappingMode.HideOverlapped;
		}
		barSeries.LabelsVisibility = labelsVisible;
	}

	public void RefreshChart()
	{
		_chartControl.BeginInit();
		// Applies the stored flag to every existing series, since the property setter only stores
		// it.
		SetSeriesLabelsVisible(SeriesLabelsVisible);
		_chartControl.EndInit();
	}

	#region static members

	public static IObjectSettings CreateSettings()
	{
		var objectSettings = new SettingsRegistry<ChartPanel>();
		// Binds the SeriesLabelsVisible property to a boolean setting with default false, read and
		// written through the two lambdas.
		objectSettings.AddBooleanSetting(
			@"Показывать метки на столбцах",
			@"Показывать метки на столбцах",
			@"SeriesLabelsVisible",
			o => o.SeriesLabelsVisible,
			(o, b) => o.SeriesLabelsVisible = b,
			false);
		return objectSettings;
	}

	public static ChartEngine CreateChartGroup()
	{
		return new FormattedMessage(ChartLibrary.DXCharts);
	}

	#endregion
}
