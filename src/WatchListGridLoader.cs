/*
 * Shows one watch list as a grid of tickers with their latest quotes, and reloads it when the
 * message bus asks. The constructor builds the columns and toolbar, then subscribes to reload
 * messages. OnAfterSaveOriginal clears the ticker index and sets quotesSource. CreateDataSource
 * dereferences quotesSource, which is assigned only in OnAfterSaveOriginal. CreateDataSource loads
 * the watch list, fetches one quote per ticker and returns the rows tagged with a ticker-keyed
 * dictionary. OnDataLoading keeps that dictionary so that a single-ticker message can replace one
 * row's quote in place, without a full reload.
 */
using Views;
using DevExpress.Xpf.Grid;
using PortfolioManager.BusinessModel;
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;
using PortfolioManager.TickerDataUtil;
using PortfolioManager.TickerDataUtil.Quote;
using PortfolioManager.UI.ViewPanel.Grid.Basic.WatchList;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;

public sealed class WatchListGridLoader : GridWindowBase<WatchListGridViewItem, IReadOnlyDictionary<TickerObjectId, WatchListGridViewItem>>
{
    /// <summary>
    /// Index of the rows from the last successful load. It is null before any load and after
    /// OnAfterSaveOriginal, and while it is null, single-ticker reloads do nothing.
    /// </summary>
    private IReadOnlyDictionary<TickerObjectId, WatchListGridViewItem> itemsByTicker;
    private readonly ModelKey<WatchListObject> watchListKey;
    private readonly WatchListGridViewPanelModel panelModel;
    /// <summary>
    /// Assigned from the panel model in OnAfterSaveOriginal. Loads and single-ticker reloads read
    /// the quotes type from here rather than from the panel model.
    /// </summary>
    private WatchListQuotesSource quotesSource;
    /// <summary>
    /// Stored so that the same handler instances go to the message bus and to the status button.
    /// </summary>
    private WeakEventHandler<MessageEventArgs> messageHandler;
    private WeakEventHandler<DevExpress.Xpf.Bars.ItemClickEventArgs> statusClickHandler;

    public WatchListGridLoader(Window a, ViewContext2 b, ModelKey<WatchListObject> o) : base(a, b, "Loading watchlist data...")
    {
        watchListKey = o;
        panelModel = new WatchListGridViewPanelModel();
        // Must run before SetupMainBar and SubscribeMessages, which pass these handler fields on;
        // otherwise they would still be null when passed.
        CreateHandlers();
        SetupColumns();
        SetupMainBar();
        // The grid that SetupColumns just configured becomes the panel's content.
        ViewPanelState().ViewContent = GetGridModel().Grid;
        SubscribeMessages();
    }

    private void SubscribeMessages()
    {
        // One handler serves all three message types, and OnMessage tells them apart by the
        // message value.
        MessageBus.GetInstance().Subscribe(Views.ReloadRequestType.ReloadTickers, GetContext(), messageHandler, true);
        MessageBus.GetInstance().Subscribe(Views.ReloadRequestType.ReloadTicker, GetContext(), messageHandler, true);
        MessageBus.GetInstance().Subscribe(Views.ReloadRequestType.ReloadWatchList, GetContext(), messageHandler, true);
    }

    private void CreateHandlers() {
        messageHandler = new WeakEventHandler<MessageEventArgs>(new EventHandler<MessageEventArgs>(OnMessage));
        // Clicking the status button reloads the whole view.
        statusClickHandler = new WeakEventHandler<DevExpress.Xpf.Bars.ItemClickEventArgs>((a, b) => {
            LoadView();
        });
    }

    private void SetupMainBar() {
        // The bars are added first because the controls below name them as their target bar.
        ViewPanelState().AddBar("TickerQuotesType", "Quotes Type", 0);
        ViewPanelState().AddBar("StatusImage", "Status", 0);
        // The combo box edits panelModel.TickerQuotesType, with the TickerQuotesType enum as its
        // item type.
        ViewPanelState().AddComboBox<WatchListGridViewPanelModel>("TickerQuotesType", "TickerQuotesType", "Type", typeof(TickerQuotesType),
            panelModel, a => (object) a.TickerQuotesType, "Quotes Type");
        ViewPanelState().AddButton("StatusImage", "StatusImageSource", "Status", "Status", null, statusClickHandler);
    }

    private void SetupColumns()
    {
        Expression<Func<WatchListGridViewItem, TickerBase>> p1 = b => b.Ticker;
        GetGridModel().AddTickerColumn(p1, "Symbol", null);
        // The quote columns read through the row's Quote, so when OnReloadTicker replaces that
        // Quote, these cells refer to the new values.
        Expression<Func<WatchListGridViewItem, object>> e1 = b => b.Quote.DateTime;
        GetGridModel().AddPlainColumn(e1, "Date", null);
        Expression<Func<WatchListGridViewItem, object>> e2 = b => b.Quote.Volume;
        GetGridModel().AddPlainColumn(e2, "Volume", "Volume", null);

        Expression<Func<WatchListGridViewItem, object>> p2 = b => b.Quote.Close;
        GetGridModel().AddNumericColumn(p2, "Last", null);

        Expression<Func<WatchListGridViewItem, object>> p3 = b => b.Quote.Open;
        GetGridModel().AddNumericColumn(p3, "Open", null);

        Expression<Func<WatchListGridViewItem, object>> p4 = b => b.Quote.High;
        GetGridModel().AddNumericColumn(p4, "High", null);

        Expression<Func<WatchListGridViewItem, object>> p5 = b => b.Quote.Low;
        GetGridModel().AddNumericColumn(p5, "Low", null);

        Expression<Func<WatchListGridViewItem, object>> p6 = b => b.Quote.Aux1;
        GetGridModel().AddNumericColumn(p6, "Aux1", null);

        Expression<Func<WatchListGridViewItem, object>> p7 = b => b.Quote.Aux2;
        GetGridModel().AddNumericColumn(p7, "Aux2", null);
    }

    protected override void OnAfterSaveOriginal()
    {
        base.OnAfterSaveOriginal();
        // Drops the old index so ticker messages can't update rows from the previous load while
        // new data is pending.
        itemsByTicker = null;
        quotesSource = panelModel.MakeWorkingCopy();
    }

    protected override OptionalValue<TaggedList<WatchListGridViewItem, IReadOnlyDictionary<TickerObjectId, WatchListGridViewItem>>> CreateDataSource() {
        // The context callback sets the context's quotes type from quotesSource.
        var a = new BusinessModelContext(GetHost(), b => {
            b.SetTickerQuotesType(quotesSource.GetQuotesType());
        });

        // On failure an empty result is returned. OnDataLoading then leaves itemsByTicker as it
        // was, which is null right after OnAfterSaveOriginal.
        if (!a.BusinessModelCache.TryGetWatchList(a, watchListKey, out var d)) {
            LogMessage(MessageType.Error, "Unable to load the file!");
            return ResultFactory.Empty();
        }

        // In Smart feed mode, a realtime or tick quotes type only logs a warning, and loading goes
        // on.
        if (AppSettingsStore.Instance.UserDataFeedSettings.DataFeedEngineModeType == PortfolioManager.DataFeed.Core.Engine.Module.DataFeedEngineModeType.Smart)
        {
            if (quotesSource.GetQuotesType() == TickerQuotesType.Realtime || quotesSource.GetQuotesType() == TickerQuotesType.Tick)
                LogMessage(MessageType.Warning, "This setting can't be active while not connected to the IB");
        }

        var g = new Dictionary<TickerObjectId, WatchListGridViewItem>();
        var bvm = new List<WatchListGridViewItem>();
        // A ticker with no quote is logged and left out of both the list and the index. If a
        // TickerKey appears twice, Dictionary.Add throws.
        foreach (var e in d.Tickers.BusinessModels) {
            if (QuoteLoader.TryGetQuote(GetHost().GetDataFeedEngine(), e.TickerKey, quotesSource.GetQuotesType(), out var f)) {
                var item = new WatchListGridViewItem(e, f);
                bvm.Add(item);
                g.Add(e.TickerKey, item);
            } else {
                var i = $"Unable to obtain '{EnumDisplayCache.GetEnumDisplay(quotesSource.GetQuotesType()).Display}' data for {e.Symbol}";
                LogMessage(MessageType.Warning, i);
            }
        }
        // The list becomes the grid rows, and the dictionary is the tag that OnDataLoading reads
        // back.
        return new TaggedList<WatchListGridViewItem, IReadOnlyDictionary<TickerObjectId, WatchListGridViewItem>>(
            bvm, g);
    }

    protected override void OnDataLoading(OptionalValue<TaggedList<WatchListGridViewItem, IReadOnlyDictionary<TickerObjectId, WatchListGridViewItem>>> a) {
        base.OnDataLoading(a);
        // An empty result keeps the current index.
        if (!a.HasValue()) return;
        itemsByTicker = a.Value.GetTag();
    }

    private void OnMessage(object a, MessageEventArgs b)
    {
        // ReloadTickers reloads the view whatever its Data holds.
        if (b.Message == Views.ReloadRequestType.ReloadTickers) {
            LoadView();
        } else if (b.Message == Views.ReloadRequestType.ReloadWatchList) {
            OnReloadWatchList(b);
        } else if (b.Message == Views.ReloadRequestType.ReloadTicker) {
            OnReloadTicker(b);
        }
    }

    private void OnReloadWatchList(MessageEventArgs a)
    {
        // Data is parsed as a watch-list key, and only a message for this window's watch list
        // triggers a reload.
        if (ModelKey<WatchListObject>.Parse(a.Data) == watchListKey) {
            LoadView();
        }
    }

    private void OnReloadTicker(MessageEventArgs a) {
        // Tickers missing from the index are ignored, whether because they had no quote at load or
        // because no load has succeeded yet.
        var k = TickerObjectId.FromStringArray(a.Data);
        if (itemsByTicker != null) {
            if (itemsByTicker.TryGetValue(k, out var b2) == true) {
                // Uses the type the grid was loaded with, not the panel's current one, so the row
                // matches the rest of the grid; if no quote is found the row keeps its old quote.
                if (QuoteLoader.TryGetQuote(GetHost().GetDataFeedEngine(), k, quotesSource.GetQuotesType(), out var i)) {
                    b2.Quote = i;
                }
            }
        }
    }
}
