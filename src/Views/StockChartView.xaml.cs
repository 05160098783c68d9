/*
 * Hosts a chart control and lets code add, remove and clear line series by string key, with a
 * dictionary kept in step with the chart's RenderableSeries collection. AddSeries turns a sequence
 * of tracked values into a date/value line series whose anti-aliasing follows the control's
 * AntiAliasingEnabled property. Each method reports success as an empty result and a bad key as a
 * Failure. SuspendUpdates wraps the chart in a disposable scope for callers that change several
 * series at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.RenderableSeries;

namespace Views {
    public sealed partial class StockChartView : NotifyingUserControl {
        #region Public DependencyProperties

        #region ShowLegend

        /// <summary>
        ///     Gets or sets a value indicating whether the Chart shows a Legend with all SeriesNames
        /// </summary>
        public bool ShowLegend {
            get { return (bool) GetValue(ShowLegendProperty); }
            set { SetValue(ShowLegendProperty, value); }
        }

        /// <summary>
        ///     Using a DependencyProperty as the underlying storage for the ShowLegend property.
        ///     This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty ShowLegendProperty =
            DependencyProperty.Register(nameof(ShowLegend), typeof (bool), typeof (StockChartView),
                new PropertyMetadata(true));

        #endregion

        #region AntiAliasingEnabled

        /// <summary>
        ///     Gets or sets a value indicating whether AntiAliasing is Enabled, or disabled for faster performance
        /// </summary>
        public bool AntiAliasingEnabled {
            get { return (bool) GetValue(AntiAliasingEnabledProperty); }
            set { SetValue(AntiAliasingEnabledProperty, value); }
        }

        /// <summary>
        ///     Using a DependencyProperty as the underlying storage for the AntiAliasingEnabled property.
        ///     This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty AntiAliasingEnabledProperty =
            DependencyProperty.Register(nameof(AntiAliasingEnabled), typeof (bool), typeof (StockChartView),
                new PropertyMetadata(true));

        #endregion

        #endregion

        /// <summary>
        /// Maps each key to the exact series instance placed on the chart, so RemoveSeries can take
        /// that instance off again; every add or remove must touch both collections.
        /// </summary>
        private readonly Dictionary<string, IRenderableSeries> mSeriesPerKey =
            new Dictionary<string, IRenderableSeries>();

        public StockChartView() {
            InitializeComponent();
        }

        /// <summary>
        /// A key already present returns a Failure and leaves the chart unchanged.
        /// </summary>
        public OptionalValue<Failure> AddSeries(string seriesKey, IEnumerable<TrackedValue<double>> seriesData) {
            if (!mSeriesPerKey.ContainsKey(seriesKey)) {
                TrackedValue<double> lastPrice = default(TrackedValue<double>);
                var dataSeries = new XyDataSeries<DateTime, double>(0) {
                    SeriesName = seriesKey
                };
                // Points are appended in the order the sequence yields them; an empty sequence
                // still adds an empty series under the key.
                foreach (var price in seriesData) {
                    lastPrice = price;
                    dataSeries.Append(lastPrice.DateTime, lastPrice.Value);
                }

                var lineSeries = new FastLineRenderableSeries {DataSeries = dataSeries};
                // Because of this binding, toggling AntiAliasingEnabled on the control updates
                // every series added here without re-adding it.
                BindingHelper.Bind(lineSeries, BaseRenderableSeries.AntiAliasingProperty, this,
                    x => x.AntiAliasingEnabled, null);

                mSeriesPerKey.Add(seriesKey, lineSeries);
                StockChart.RenderableSeries.Add(lineSeries);
                return ResultFactory.Empty();
            }

            return new Failure("Series already exist.");
        }

        public OptionalValue<Failure> RemoveSeries(string key) {
            IRenderableSeries renderableSeries;
            // An unknown key returns a Failure without touching the chart.
            if (mSeriesPerKey.TryGetValue(key, out renderableSeries)) {
                StockChart.RenderableSeries.Remove(renderableSeries);
                mSeriesPerKey.Remove(key);
                return ResultFactory.Empty();
            }

            return new Failure("Series don't exist.");
        }

        public OptionalValue<Failure> ClearSeries() {
            // This removes every series on the chart, including any not added through AddSeries,
            // and then empties the key map.
            StockChart.RenderableSeries.Clear();
            mSeriesPerKey.Clear();
            return ResultFactory.Empty();
        }

        /// <summary>
        /// The caller disposes the returned object, usually with a using block, to end the scope.
        /// </summary>
        public IDisposable SuspendUpdates() {
            return new ChartUpdateScope2(StockChart);
        }
    }
}
