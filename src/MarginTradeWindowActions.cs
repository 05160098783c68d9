/*
 * Static helpers for a margin trade entry window: one picks the user's default market, one
 * rebuilds the stock ticker source when the selected market changes, and one lets the user create
 * a stock ticker from text typed into the ticker editor. New tickers are built in a nested session
 * and mapped back into the window's session.
 */
using System.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.Window.Trade.Entry.Common;
using PortfolioManager.Util.PropertyChangedLinker;
using Views;

public sealed class MarginTradeWindowActions
{
    public static void SetDefaultMarketObject(IOpenShareMarginTradeWindow window)
    {
        window.SelectedMarketObject = window.This.Session.UserObject.DefaultOrdinaryMarketObject;
    }

    public static void BindSelectedMarketObject(PropertyChangedLinks links, IOpenShareMarginTradeWindow window)
    {
        // The ticker controller is replaced only when the selection is non-null, giving a ticker
        // list scoped to that market.
        links.WatchShallow<IOpenShareMarginTradeWindow, MarketObject>(
            window,
            w => w.SelectedMarketObject,
            () => window.SelectedMarketObject != null,
            () =>
            {
                window.StockTickerAsTickerController = new TickerCollection<StockTickerObject, TickerBaseObject>(
                    window.This.Session.GetSessionProvider(),
                    false,
                    window.SelectedMarketObject,
                    TickerRepository.CreateStockTicker);
            });
    }

    public static void ConfirmTickerChange(IOpenShareMarginTradeWindow window, ProcessNewValueEventArgs valueArgs)
    {
        if (DXMessageBox.Show((FrameworkElement)window.This, StringResolver.GetString(-997615594), StringResolver.GetString(-997615404), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
        {
            // The new ticker is built in a nested session and data context, separate from the
            // window's own session.
            INestedSession nestedSession = window.This.Session.GetSessionProvider().CreateNestedSession();
            LazyDataContext dataContext = new LazyDataContext(window.This.PortfolioManagerState.GetUserKey(), nestedSession, false);

            NewStockTicker dialog;
            DialogHelper.TryShowDialog<NewStockTicker>(() =>
            {
                NewStockTicker tickerWindow = new NewStockTicker(window.This.PortfolioManagerState, dataContext.GetTickerRepository().GetTickers(), valueArgs.DisplayText);
                if (window.SelectedMarketObject != null)
                {
                    // The market is fetched through the nested unit of work so the new ticker
                    // refers to an object of the same session.
                    MarketObject marketObject = nestedSession.CurrentUnitOfWork.GetNestedObject<MarketObject>(window.SelectedMarketObject);
                    tickerWindow.StockTickerObject.MarketObject = marketObject;
                }
                return tickerWindow;
            }, out dialog, window.This);

            if (!dialog.CancelClicked)
            {
                // Maps the saved ticker back to the parent unit of work before adding it to the
                // list and assigning it to the trade.
                StockTickerObject ticker = nestedSession.CurrentUnitOfWork.GetParentObject<StockTickerObject>(dialog.StockTickerObject);
                window.StockTickerAsTickerController.GetTickers().AddToList(ticker);
                window.OpenTradeBaseObject.TickerBaseObject = ticker;
            }

            // Marked handled whenever the user answered Yes, even if the dialog was cancelled; on
            // No the args are left alone.
            valueArgs.Handled = true;
        }
    }
}
