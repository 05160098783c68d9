/*
 * Lists stock tickers with their dividend data (market, symbol, currency, ex-dividend date, pay
 * date and rate per unit) in a grid, and lets the user open a dividend wizard for the selected
 * row. The constructor sets up the handlers, grid columns, context menu and toolbar, then
 * subscribes to ticker reload messages on the MessageBus. Before a load, OnAfterSaveOriginal
 * clears the ticker lookup and snapshots the filter model into _viewWorkingCopy. CreateDataSource
 * then reads that snapshot to pick which tickers to load, and keeps each ticker that has dividend
 * data in both a row list and a dictionary. OnDataLoading stores that dictionary in
 * _tickersToShow, so later single-ticker reload messages can update rows in place.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using PortfolioManager.BusinessModel;
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.ViewPanel.Grid.Basic.Dividend;
using Views;

public sealed class UpcomingDividendsPanel : GridWindowBase<StockTicker, IReadOnlyDictionary<TickerObjectId, StockTicker>>
{
   /// <summary>
   /// Keyed by TickerObjectId. It is null until a load delivers a value and is reset to null in
   /// OnAfterSaveOriginal; single-ticker reloads are ignored while it is null.
   /// </summary>
   private IReadOnlyDictionary<TickerObjectId, StockTicker> _tickersToShow;
   private readonly UpcomingDividendsGridViewPanelModel _gridViewPanelModel;
   /// <summary>
   /// Snapshot of the filter model taken in OnAfterSaveOriginal. CreateDataSource dereferences it
   /// without a null check, so it must be set before that method runs.
   /// </summary>
   private DividendFilterState _viewWorkingCopy;
   /// <summary>
   /// Kept in fields so the same handler instances are passed to the bus subscriptions, the context
   /// menu and the bar items.
   /// </summary>
   private WeakEventHandler<MessageEventArgs> _workspaceMessageReceivedHandler;
   private WeakEventHandler<ItemClickEventArgs> _editDividendsClickHandler;
   private WeakEventHandler<ItemClickEventArgs> _viewChangedHandler;

   public UpcomingDividendsPanel(Window parentWindow, ViewContext2 viewContext) : base(parentWindow, viewContext, StringResolver.GetString(-997581855))
   {
      _gridViewPanelModel = new UpcomingDividendsGridViewPanelModel();

      // Must come first: the context menu, bar items and subscriptions below pass these handler
      // fields, which are null until this call.
      SetUpHandlers();
      SetUpGridViewSettings();
      SetUpContextMenu();
      SetUpBarItems();

      ViewPanelState().ViewContent = GetGridModel().Grid;

      SubscribeToAggregateEvents();
   }

   /// <summary>
   /// Subscribe to the ticker reload messages of the <see cref="MessageBus"/>.
   /// </summary>
   private void SubscribeToAggregateEvents()
   {
      // Both reload types go to the same handler, which tells them apart by the message value.
      MessageBus.GetInstance().Subscribe(Views.ReloadRequestType.ReloadTickers, GetContext(), _workspaceMessageReceivedHandler, true);
      MessageBus.GetInstance().Subscribe(Views.ReloadRequestType.ReloadTicker, GetContext(), _workspaceMessageReceivedHandler, true);
   }

   private void SetUpHandlers()
   {
      _workspaceMessageReceivedHandler = new WeakEventHandler<MessageEventArgs>(OnWorkspaceMessageReceived);
      _editDividendsClickHandler = new WeakEventHandler<ItemClickEventArgs>(OnEditDividendsClickReceived);
      // Ignores the sender and arguments and reloads the whole view.
      _viewChangedHandler = new WeakEventHandler<ItemClickEventArgs>((s, a) =>
      {
         LoadView();
      });
   }

   private void SetUpContextMenu()
   {
      // The same edit handler is also attached to the first toolbar button, so both paths end in
      // EditDividend.
      GetGridModel().AddRowCellMenuItem(StringResolver.GetString(-997581893), StringResolver.GetString(-997581906), StringResolver.GetString(-997581933), _editDividendsClickHandler);
   }

   private void SetUpBarItems()
   {
      // The first argument of each button and checkbox added below repeats the first argument of
      // one of these bars, so the bars are added first.
      ViewPanelState().AddBar(StringResolver.GetString(-997582740), StringResolver.GetString(-997582762), 0);
      ViewPanelState().AddBar(StringResolver.GetString(-997582786), StringResolver.GetString(-997582818), 0);
      ViewPanelState().AddBar(StringResolver.GetString(-997585749), StringResolver.GetString(-997585766), 0);

      ViewPanelState().AddButton(StringResolver.GetString(-997582740), StringResolver.GetString(-997581893), StringResolver.GetString(-997581906), StringResolver.GetString(-997582762), StringResolver.GetString(-997581933), _editDividendsClickHandler);
      // Binds to ShowOnlyApplicable on the panel model. Loading only sees the value through the
      // working copy taken in OnAfterSaveOriginal, not the live model.
      ViewPanelState().AddCheckBox(StringResolver.GetString(-997582786), StringResolver.GetString(-997582593), StringResolver.GetString(-997582629), _gridViewPanelModel, model => model.ShowOnlyApplicable, StringResolver.GetString(-997582818));
      ViewPanelState().AddButton(StringResolver.GetString(-997585749), StringResolver.GetString(-997585536), StringResolver.GetString(-997585766), StringResolver.GetString(-997585766), StringResolver.GetString(-997584281), _viewChangedHandler);
   }

   private void SetUpGridViewSettings()
   {
      // ADD COLUMS
      GetGridModel().AddPlainColumn(ticker => ticker.Market.Name, StringResolver.GetString(-997518054), null);
      GetGridModel().AddPlainColumn(ticker => ticker.Symbol, StringResolver.GetString(-997515796), null);
      GetGridModel().AddPlainColumn(ticker => ticker.Description, StringResolver.GetString(-997507515), null);

      GetGridModel().AddPlainColumn(ticker => ticker.Currency.Code, StringResolver.GetString(-997495207), null);
      GetGridModel().AddPlainColumn(ticker => ticker.ExDividendDate, StringResolver.GetString(-997582657), StringResolver.GetString(-997583350), null);
      GetGridModel().AddPlainColumn(ticker => ticker.DividendPayDate, StringResolver.GetString(-997582684), StringResolver.GetString(-997583350), null);
      GetGridModel().AddNumericColumn(ticker => ticker.DividendRatePerUnit, StringResolver.GetString(-997582708), null);
   }

   /// <inheritdoc />
   protected override void OnAfterSaveOriginal()
   {
      base.OnAfterSaveOriginal();
      _tickersToShow = null;
      // This snapshot decides the ticker set for the next CreateDataSource call.
      _viewWorkingCopy = _gridViewPanelModel.MakeWorkingCopy();
   }

   ///<inheritdoc/>
   protected override OptionalValue<TaggedList<StockTicker, IReadOnlyDictionary<TickerObjectId, StockTicker>>> CreateDataSource()
   {
      var dbContext = new BusinessModelContext(GetHost());
      IEnumerable<StockTickerObject> tickerObjectsToLoad;

      // When the filter is on, only open tickers are loaded; otherwise the full ticker collection
      // of the session is used.
      if (_viewWorkingCopy.IsShowOnlyApplicable())
      {
         tickerObjectsToLoad = TickerRepository.GetOpenStockTickers(dbContext.Session.GetSessionProvider().GetUnitOfWork(), false);
      }
      else
      {
         tickerObjectsToLoad = dbContext.Session.GetStockTickerCollection().GetTickers().DatabaseModelObjectCollection;
      }

      var cache = new StockTickerRepository(dbContext, tickerObjectsToLoad);
      var tickerResultDictionary = new Dictionary<TickerObjectId, StockTicker>();

      var result = new List<StockTicker>();

      // The dividend filter and then the general filters are applied before BusinessModels is
      // enumerated.
      cache.ApplyDividendFilter();
      cache.ApplyFilters();

      foreach (var stockTicker in cache.BusinessModels)
      {
         // A ticker is kept only if the data feed returns data for its key and that data
         // implements IDividendStockInfo. Otherwise a warning with its symbol is logged and it
         // appears in neither the list nor the dictionary. Dictionary.Add throws if two tickers
         // share a TickerKey.
         if (QuoteLoader.TryGetTickerData(GetHost().GetDataFeedEngine(), stockTicker.TickerKey, out var stockTickerModel) && stockTickerModel is IDividendStockInfo dividendStockTickerModel)
         {
            stockTicker.Update(dividendStockTickerModel);
            result.Add(stockTicker);
            tickerResultDictionary.Add(stockTicker.TickerKey, stockTicker);
         }
         else
         {
            var message = string.Format(StringResolver.GetString(-997582485), stockTicker.Symbol);
            LogMessage(MessageType.Warning, message);
         }
      }

      // The list becomes the grid rows and the dictionary becomes the tag that OnDataLoading
      // reads.
      return new TaggedList<StockTicker, IReadOnlyDictionary<TickerObjectId, StockTicker>>(result, tickerResultDictionary);
   }

   ///<inheritdoc/>
   protected override void OnDataLoading(OptionalValue<TaggedList<StockTicker, IReadOnlyDictionary<TickerObjectId, StockTicker>>> result)
   {
      base.OnDataLoading(result);

      // An empty result leaves _tickersToShow as it was, which is null right after
      // OnAfterSaveOriginal.
      if (!result.HasValue())
      {
         return;
      }

      _tickersToShow = result.Value.GetTag();
   }

   /// <summary>
   /// Handle the messages received via the <see cref="MessageBus"/>.
   /// </summary>
   /// <param name="sender">The sender.</param>
   /// <param name="message">The <see cref="MessageEventArgs"/>.</param>
   private void OnWorkspaceMessageReceived(object sender, MessageEventArgs message)
   {
      if (message.Message == Views.ReloadRequestType.ReloadTickers)
      {
         LoadView();
      }
      else if (message.Message == Views.ReloadRequestType.ReloadTicker)
      {
         HandleMessageReloadTicker(message);
      }
   }

   /// <summary>
   /// Handle the reloading of a single ticker.
   /// </summary>
   private void HandleMessageReloadTicker(MessageEventArgs message)
   {
      // The ticker key is rebuilt from the string array carried in the message data.
      var key = TickerObjectId.FromStringArray(message.Data);

      if (_tickersToShow != null)
      {
         // Tickers not shown in the current view, or without dividend data from the feed, are
         // skipped. A match is updated in place without reloading the view.
         if (_tickersToShow.TryGetValue(key, out var stockTickerInstance) && QuoteLoader.TryGetTickerData(GetHost().GetDataFeedEngine(), key, out var stockTickerModel) && stockTickerModel is IDividendStockInfo dividendStockTickerModel)
         {
            stockTickerInstance.Update(dividendStockTickerModel);
         }
      }
   }

   /// <summary>
   /// Handle the click on the edit dividends handler.
   /// </summary>
   private void OnEditDividendsClickReceived(object sender, ItemClickEventArgs e)
   {
      EditDividend();
   }

   /// <summary>
   /// Open the edit panel for the currently selected ticker.
   /// </summary>
   private void EditDividend()
   {
      // Nothing happens if validation of the current selection fails.
      if (ValidationHelpers.ValidateObject(GetWindow(), GetGridModel().SelectedItem))
      {
         var tickerBusinessModel = GetGridModel().SelectedItem;
         // The selected ticker is looked up again by its type-safe ID in a new LazyDataContext,
         // and that context is passed on to the wizard.
         var db = new LazyDataContext(GetHost().GetUserKey(), false, false);

         if (db.TryGetObject<StockTickerObject>(tickerBusinessModel.StockTickerObject.TypeSafeStockTickerObjectID, out var stockTickerObject))
         {
            OpenDividendWindow(db, stockTickerObject, tickerBusinessModel.ExDividendDate, tickerBusinessModel.DividendPayDate, tickerBusinessModel.DividendRatePerUnit);
            return;
         }

         // Shown when the ticker's ID is not found in the new context, so no wizard opens.
         DXMessageBox.Show(GetWindow(), StringResolver.GetString(-997582540), StringResolver.GetString(-997472284), MessageBoxButton.OK, MessageBoxImage.Hand);
      }
   }

   /// <summary>
   /// Show the dividend wizard for the given ticker, prefilled with its known dividend data.
   /// </summary>
   private void OpenDividendWindow(LazyDataContext unitOfWork, StockTickerObject stockTickerObject, DateTime? exDate, DateTime? paymentDate, decimal? ratePerUnit)
   {
      DialogHelper.ShowOwnedDialog(() =>
      {
         // The initializer preselects the ticker's market on page one and assigns the ticker to
         // the dividend object.
         var dividendWindow = new DividendWizardWindow(GetHost(), unitOfWork.GetDividendQueryFactory().GetIncomes())
         {
            IncomeWindowPageOneModel =
            {
               SelectedMarketObject = stockTickerObject.MarketObject
            },
            DividendObject =
            {
               StockTickerObject = stockTickerObject
            }
         };

         // Each value falls back to the given default when absent: DateTime.Now for both dates and
         // zero for the rate. For example, a null rate gives 0, while a rate of 0.25 is copied as
         // 0.25.
         dividendWindow.DividendObject.ExIncomeDate = FunctionalExtensions.MapOrDefault(exDate, date => date.Value, DateTime.Now);
         dividendWindow.DividendObject.IncomePaymentDate = FunctionalExtensions.MapOrDefault(paymentDate, date => date.Value, DateTime.Now);
         dividendWindow.DividendObject.RatePerUnit = FunctionalExtensions.MapOrDefault(ratePerUnit, rate => rate.Value, decimal.Zero);

         return dividendWindow;
      }, GetWindow());
   }
}
