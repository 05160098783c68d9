/*
 * Drives the second income wizard page. Choosing an ex-income date loads the tickers that have
 * open trades on that date. Choosing one of those tickers lists its open trades as quantity
 * models, leaving out any trades passed in as excluded. Property-change watches chain these steps:
 * a new date reloads the tickers, which clears the selection and the model cache, and the cache is
 * then refilled from the given assigned quantities. Models are cached per open trade, so a
 * quantity stays with its trade while the user moves between tickers, until the ticker list
 * reloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;
using PortfolioManager.Util.PropertyChangedLinker;

namespace PortfolioManager.UI.Window.Income.Common
{
    public class IncomeWindowPageTwoModel : SimpleBindableObject
    {
        private readonly IIncomeWizardContext _incomeWindow;
        private readonly IEnumerable<AssignedIncomeQuantityObject> _assignedIncomeQuantityObjects;
        /// <summary>
        /// Trades to hide are grouped under their ticker's id, so the selected ticker finds all of
        /// its excluded trades with one lookup.
        /// </summary>
        private readonly PropertyDependencyTree<TickerObjectId, OpenTradeBaseObject> _excludedOpenTrades;
        private readonly PropertyChangedLinks _links;
        private DateTime? _exIncomeDate;
        private IEnumerable<TickerBaseObject> _stockTickerObjects;
        private StockTickerObject _selectedStockTickerObject;
        /// <summary>
        /// Holds one model per open trade, reused for every later listing of that trade; it is
        /// cleared only when the ticker list reloads.
        /// </summary>
        private readonly Dictionary<ModelKey<OpenTradeBaseObject>, AssignedIncomeQuantityModel> _assignedIncomeQuantityModelsCache;
        /// <summary>
        /// Starts empty and is set back to empty whenever no ticker is selected or no date is set.
        /// </summary>
        private IEnumerable<AssignedIncomeQuantityModel> _assignedIncomeQuantityModels;

        public IncomeWindowPageTwoModel(IIncomeWizardContext incomeWindow, IEnumerable<AssignedIncomeQuantityObject> assignedIncomeQuantityObjects, IEnumerable<OpenTradeBaseObject> openTradeObjectsToExclude)
        {
            _incomeWindow = incomeWindow;
            _assignedIncomeQuantityObjects = assignedIncomeQuantityObjects;
            _excludedOpenTrades = BuildExclusionMap(openTradeObjectsToExclude);
            _assignedIncomeQuantityModelsCache = new Dictionary<ModelKey<OpenTradeBaseObject>, AssignedIncomeQuantityModel>();
            _assignedIncomeQuantityModels = Enumerable.Empty<AssignedIncomeQuantityModel>();

            _links = new PropertyChangedLinks(this.RaisePropertyChanged);
            LinkProperties(incomeWindow);
        }

        private static PropertyDependencyTree<TickerObjectId, OpenTradeBaseObject> BuildExclusionMap(
            IEnumerable<OpenTradeBaseObject> openTrades)
        {
            var map = new PropertyDependencyTree<TickerObjectId, OpenTradeBaseObject>();
            foreach (var openTrade in openTrades)
            {
                // Several trades of the same ticker all land under that ticker's id.
                map.Add((TickerObjectId)openTrade.TickerBaseObject, openTrade);
            }
            return map;
        }

        private void LinkProperties(IIncomeWizardContext incomeWindow)
        {
            // The HasValue guard keeps ExIncomeDate.Value from being read while the date is
            // cleared.
            _links.WatchShallow(this,
                model => model.ExIncomeDate,
                () => ExIncomeDate.HasValue,
                () => _stockTickerObjects =
                    OpenTradeQueryBuilder.GetTickersWithOpenTrades(
                        false,
                        incomeWindow.This.Session.UserObject,
                        ExIncomeDate.Value),
                () => StockTickerObjects);

            _links.WatchShallow(this,
                model => model.SelectedStockTickerObject,
                () =>
                {
                    // A null selection, including the reset made when the ticker list reloads,
                    // or a cleared date empties the shown trades instead of querying.
                    if (null != SelectedStockTickerObject && ExIncomeDate.HasValue)
                    {
                        // Asks for the selected ticker's open trades as of the chosen date.
                        IEnumerable<OpenTradeBaseObject> openTrades =
                            OpenTradeQueryBuilder.GetOpenTrades(
                                false,
                                incomeWindow.This.Session.UserObject,
                                SelectedStockTickerObject,
                                ExIncomeDate.Value,
                                false);
                        IReadOnlyCollection<OpenTradeBaseObject> excluded;
                        // Except compares trades by their own equality and also drops duplicates
                        // from the result.
                        if (_excludedOpenTrades.TryGetValue((TickerObjectId)SelectedStockTickerObject, out excluded))
                            openTrades = openTrades.Except(excluded);
                        // This is stored lazily: the query, the exclusion and the cache lookups
                        // run again on each enumeration, but the cache makes the same model
                        // instances come back each time.
                        _assignedIncomeQuantityModels = GetAssignedIncomeQuantityModels(openTrades);
                        return;
                    }

                    _assignedIncomeQuantityModels = Enumerable.Empty<AssignedIncomeQuantityModel>();
                },
                () => AssignedIncomeQuantityModels);

            _links.WatchShallow(this,
                model => model.StockTickerObjects,
                () =>
                {
                    // Order matters here. The cache is emptied first, clearing the selection then
                    // empties the shown list, and only after that are the given quantities loaded,
                    // so Add never meets a key left over from the earlier ticker list.
                    _assignedIncomeQuantityModelsCache.Clear();
                    SelectedStockTickerObject = null;
                    LoadAssignedIncomeQuantities();
                },
                () => AssignedIncomeQuantityModels);
        }

        /// <summary>
        /// Seeds the cache with the given quantities, keyed by trade, and Dictionary.Add throws if
        /// two items name the same trade. For example, an item with quantity 100 makes its trade
        /// show 100 instead of zero when its ticker is selected.
        /// </summary>
        private void LoadAssignedIncomeQuantities()
        {
            foreach (var item in _assignedIncomeQuantityObjects)
                _assignedIncomeQuantityModelsCache.Add((ModelKey<OpenTradeBaseObject>)item.OpenTradeBaseObject,
                    new AssignedIncomeQuantityModel(item.OpenTradeBaseObject, item.Quantity));
        }

        private IEnumerable<AssignedIncomeQuantityModel> GetAssignedIncomeQuantityModels(
            IEnumerable<OpenTradeBaseObject> openTrades)
        {
            AssignedIncomeQuantityModel model;
            foreach (var openTrade in openTrades)
            {
                // A trade seen before returns its existing model and keeps any quantity set on it;
                // a new trade gets a model starting at zero, which is then cached.
                if (!_assignedIncomeQuantityModelsCache.TryGetValue((ModelKey<OpenTradeBaseObject>)openTrade, out model))
                {
                    model = new AssignedIncomeQuantityModel(openTrade, decimal.Zero);
                    _assignedIncomeQuantityModelsCache.Add((ModelKey<OpenTradeBaseObject>)openTrade, model);
                }

                yield return model;
            }
        }

        public DateTime? ExIncomeDate
        {
            get { return _exIncomeDate; }

            set
            {
                this.SetProperty(
                    ref _exIncomeDate,
                    value,
                    GetExIncomeDatePropertyName,
                    new ValueHolder<DateTime?>(ExIncomeDate));
            }
        }

        public IEnumerable<TickerBaseObject> StockTickerObjects
        {
            get { return _stockTickerObjects; }
        }

        public StockTickerObject SelectedStockTickerObject
        {
            get { return _selectedStockTickerObject; }

            set
            {
                this.SetProperty(
                    ref _selectedStockTickerObject,
                    value,
                    GetSelectedStockTickerObjectPropertyName,
                    new SlotHolder<StockTickerObject>(SelectedStockTickerObject));
            }
        }

        /// <summary>
        /// Exposes the cache itself as a read-only view, including seeded trades whose tickers are
        /// not selected.
        /// </summary>
        public IReadOnlyDictionary<ModelKey<OpenTradeBaseObject>, AssignedIncomeQuantityModel>
            AssignedIncomeQuantityModelsCache
        {
            get { return _assignedIncomeQuantityModelsCache; }
        }

        public IEnumerable<AssignedIncomeQuantityModel> AssignedIncomeQuantityModels
        {
            get { return _assignedIncomeQuantityModels; }
        }

        /// <summary>
        /// Supplies the property name that SetProperty uses for change notification.
        /// </summary>
        private string GetExIncomeDatePropertyName()
        {
            return this.GetPropertyName(() => ExIncomeDate);
        }

        private string GetSelectedStockTickerObjectPropertyName()
        {
            return this.GetPropertyName(() => SelectedStockTickerObject);
        }
    }
}
