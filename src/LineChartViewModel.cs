/*
 * Builds a DevExpress 2D chart in code and keeps a name-to-series dictionary in step with the
 * diagram's series collection. AddSeries creates or reuses one line series per name and binds it
 * to the active points, while RemoveSeries and ClearSeries take series out of both places. The x
 * axis shares one scale-options object that SetDateTimeScale rewrites for each time unit. The
 * label setting reaches the series only when RefreshChart runs, inside BeginInit and EndInit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Charts;
using PortfolioManager.ObjectSetting;
using PortfolioManager.Util.Binding;
using PortfolioManager.UI.Chart.Line;

public sealed class LineChartViewModel :
	SimpleBindableObject,
	IChartLoader,
	IChartHost,
	IWindowInitializer,
	ITimeUnitHandler
{
	private readonly ChartControl                    chart;
	private readonly XYDiagram2D                     diagram;
	private readonly ManualDateTimeScaleOptions      dtScaling;
	/// <summary>
	/// Keyed by series name; each value is also in chart.Diagram.Series, and the methods below
	/// change both together.
	/// </summary>
	private readonly Dictionary<String, LineSeries2D> lines = new Dictionary<String, LineSeries2D>();
	private          Boolean                         seriesLabelsVisible;

	public LineChartViewModel()
	{
		this.dtScaling = new ManualDateTimeScaleOptions();

		this.diagram = new XYDiagram2D
		{
			EnableAxisXNavigation = true
		};

		this.chart = new ChartControl
		{
			Diagram = this.diagram
		};

		// The axis holds the same dtScaling instance, so later SetDateTimeScale calls change this
		// axis without rebuilding it.
		this.diagram.AxisX = new AxisX2D
		{
			Label = new AxisLabel
			{
				Staggered = true
			},
			DateTimeScaleOptions = this.dtScaling
		};

		this.diagram.AxisY = new AxisY2D
		{
			VisualRange                   = new Range(),
			WholeRange                    = new Range()
		};

		this.diagram.EnableAxisXNavigation = true;

		// With zero level off on both ranges, the y axis fits the data; closes between 100 and 110
		// are not drawn from 0.
		AxisY2D.SetAlwaysShowZeroLevel(this.diagram.AxisY.VisualRange, false);

		AxisY2D.SetAlwaysShowZeroLevel(this.diagram.AxisY.WholeRange, false);

		// Daily scale is the default until a caller picks another unit.
		SetDateTimeScale(TimeUnit.Day);
	}

	public Boolean SeriesLabelsVisible
	{
		get => this.seriesLabelsVisible;
		// Assigning does not touch existing series; RefreshChart applies the value.
		private set => this.seriesLabelsVisible = value;
	}

	public UIElement Chart => this.chart;

	public OptionalValue<Failure> RemoveSeries(String seriesName)
	{
		if(this.lines.ContainsKey(seriesName))
		{
			LineSeries2D series = this.lines[seriesName];

			this.chart.Diagram.Series.Remove(series);

			this.lines.Remove(seriesName);

			return ResultFactory.Empty();
		}
		return new Failure(String.Format("Line series \"{0}\" doesn't exist.", seriesName));
	}

	public OptionalValue<Failure> ClearSeries()
	{
		// Iterates a copy because entries are removed inside the loop. If a series is missing from
		// the diagram, it returns a Failure and leaves that entry and any later ones in place.
		foreach(KeyValuePair<String, LineSeries2D> line in this.lines.ToList())
		{
			if(this.chart.Diagram.Series.Remove(line.Value))
			{
				this.lines.Remove(line.Key);
				continue;
			}

			return new Failure(String.Format("Line series \"{0}\" doesn't exist.", line.Key));
		}

		return ResultFactory.Empty();
	}

	public OptionalValue<Failure> AddSeries(String seriesName, IEnumerable<TrackedValue<Double>> closeValues)
	{
		// Counts every point, inactive ones included, before filtering; 5001 points fail even if
		// only 10 are active.
		Int32 count = closeValues.Count();

		if(count > 5000)
		{
			return new Failure(String.Format("Too many data points: {0} > 5000.", count));
		}

		// Reusing a name returns the existing series and replaces its DataSource, so adding the
		// same name twice does not duplicate it.
		Series newSeries = CreateLineSeries(seriesName);

		// ToList fixes the filtered points at this moment, so later changes to the source are not
		// shown.
		newSeries.DataSource        = closeValues.Where(v => v.Status == PointStatus.Active).ToList();
		newSeries.ArgumentDataMember = "Date";
		newSeries.ValueDataMember    = "Close";

		return ResultFactory.Empty();
	}

	public IDisposable BeginLoad()
	{
		return new ChartUpdateScope(this.chart);
	}

	private Series CreateLineSeries(String seriesName)
	{
		if (!this.lines.ContainsKey(seriesName))
		{
			LineSeries2D series = new LineSeries2D
			                      {
				                      ArgumentScaleType = ScaleType.DateTime
			                      };

			ConfigureLabel(series, this.SeriesLabelsVisible);

			this.lines.Add(seriesName, series);

			this.chart.Diagram.Series.Add(series);

			return series;
		}

		return this.lines[seriesName];
	}

	public void SetDateTimeScale(TimeUnit timeUnit)
	{
		switch (timeUnit)
		{
			// Units below a minute share the minute scale, so Millisecond and Second give the same
			// axis as Minute.
			case TimeUnit.Millisecond:
			case TimeUnit.Second:
			case TimeUnit.Minute:
				this.dtScaling.MeasureUnit   = DateTimeMeasureUnit.Minute;
				this.dtScaling.GridAlignment = DateTimeGridAlignment.Minute;
				break;
			case TimeUnit.Hour:
				this.dtScaling.MeasureUnit   = DateTimeMeasureUnit.Hour;
				this.dtScaling.GridAlignment = DateTimeGridAlignment.Hour;
				break;
			case TimeUnit.Day:
				this.dtScaling.MeasureUnit   = DateTimeMeasureUnit.Day;
				this.dtScaling.GridAlignment = DateTimeGridAlignment.Day;
				break;
			case TimeUnit.Week:
				this.dtScaling.MeasureUnit   = DateTimeMeasureUnit.Week;
				this.dtScaling.GridAlignment = DateTimeGridAlignment.Week;
				break;
			case TimeUnit.Month:
				this.dtScaling.MeasureUnit   = DateTimeMeasureUnit.Month;
				this.dtScaling.GridAlignment = DateTimeGridAlignment.Month;
				break;
			case TimeUnit.Quarter:
				this.dtScaling.MeasureUnit   = DateTimeMeasureUnit.Quarter;
				this.dtScaling.GridAlignment = DateTimeGridAlignment.Quarter;
				break;
			case TimeUnit.Year:
				this.dtScaling.MeasureUnit   = DateTimeMeasureUnit.Year;
				this.dtScaling.GridAlignment = DateTimeGridAlignment.Year;
				break;
			// Any unlisted unit throws rather than keeping the previous scale.
			default:
				throw new InvalidEnumException(timeUnit, nameof(timeUnit));
		}
	}

	public void PrintChart(Window owner)
	{
		this.chart.ShowPrintPreview(windowOwner: owner, sizeMode: PrintSizeMode.Stretch);
	}

	private void SetLabelVisibilityCore(Boolean labelsVisible)
	{
		foreach (KeyValuePair<String, LineSeries2D> pair in this.lines)
		{
			ConfigureLabel(pair.Value, labelsVisible);
		}
	}

	private static void ConfigureLabel(LineSeries2D series, Boolean labelsVisible)
	{
		// A label is created once per series, with markers hidden at the same time; later calls
		// only toggle visibility.
		if (series.Label is null)
		{
			series.Label = new SeriesLabel
			               {
				               ResolveOverlappingMode = ResolveOverlappingMode.HideOverlapped
			               };

			series.MarkerVisible = false;
		}

		series.LabelsVisibility = labelsVisible;
	}

	public void RefreshChart()
	{
		// Label changes are batched between BeginInit and EndInit, so the chart updates once after
		// all series are set.
		this.chart.BeginInit();

		SetLabelVisibilityCore(this.SeriesLabelsVisible);

		this.chart.EndInit();
	}

	public static IObjectSettings CreateObjectSettings()
	{
		SettingsRegistry<LineChartViewModel> objectSettings = new SettingsRegistry<LineChartViewModel>();

		// Registers SeriesLabelsVisible under its nameof name, with a getter, a setter and a
		// default of false.
		objectSettings.AddBooleanSetting(nameof(SeriesLabelsVisible),
		                                 "Series Labels",
		                                 "Whether or not to display labels above the data points on the graph.",
		                                 d => d.SeriesLabelsVisible,
		                                 (d, v) => d.SeriesLabelsVisible = v,
		                                 false);

		return objectSettings;
	}

	public static ChartEngine CreateChartEngine() => new LineChartEngineLabel(LineChartEngineType.DXCharts);
}
