/*
 * Static helpers for an open-share-trade window: choosing the user's default market, rebuilding
 * the stock ticker list when the selected market changes, and letting the user create a missing
 * ticker from text typed into the editor. Ticker creation runs in a nested session, so objects
 * cross between it and the window's session through GetNestedObject and GetParentObject.
 */
using System.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.Window.Trade.Entry.Common;
using PortfolioManager.Util.PropertyChangedLinker;
using Views;

public sealed class OpenShareTradeActions
{
    public static void SetDefaultMarketObject(IOpenShareTradeWindow window)
    {
        window.SelectedMarketObject = window.This.Session.UserObject.DefaultOrdinaryMarketObject;
    }

    public static void LinkSelectedMarketObject(PropertyChangedLinks linker, IOpenShareTradeWindow window)
    {
        // The non-null test guards the rebuild, so a ticker collection is only created for an
        // actual market; it is built from the session provider with CreateStockTicker as its
        // factory.
        linker.WatchShallow(window, _ => _.SelectedMarketObject, () =>
            {
                return window.SelectedMarketObject != null;
            },
            () => { window.StockTickerAsTickerController = new TickerCollection<StockTickerObject, TickerBaseObject>(
                window.This.Session.GetSessionProvider(), false, window.SelectedMarketObject, TickerRepository.CreateStockTicker); });
    }

    public static void ConfirmAndApplyStockTicker(IOpenShareTradeWindow window, ProcessNewValueEventArgs e)
    {
        MessageBoxResult dialogBoxResult = DXMessageBox.Show(window.This,
            StringResolver.GetString(-997615594), StringResolver.GetString(-997615404),
            MessageBoxButton.YesNo, MessageBoxImage.Question);

        // On No the event stays unhandled; on Yes it is marked handled even if the ticker dialog
        // is then cancelled.
        if (dialogBoxResult == MessageBoxResult.Yes)
        {
            // The nested session keeps the new ticker apart from the window's session until it is
            // mapped back after the dialog closes.
            INestedSession session = window.This.Session.GetSessionProvider().CreateNestedSession();
            var dataContext = new LazyDataContext(window.This.PortfolioManagerState.GetUserKey(), session, false);

            NewStockTicker tickerWindow;
            DialogHelper.TryShowDialog<NewStockTicker>(() =>
            {
                var newWindow = new NewStockTicker(window.This.PortfolioManagerState,
                    dataContext.GetTickerRepository().GetTickers(), e.DisplayText);

                if (window.SelectedMarketObject != null)
                {
                    // The selected market belongs to the outer session, so it is first mapped into
                    // the nested unit of work before being set on the new ticker.
                    MarketObject marketObject = session.CurrentUnitOfWork.GetNestedObject<MarketObject>(window.SelectedMarketObject);
                    newWindow.StockTickerObject.MarketObject = marketObject;
                }

                return newWindow;
            }, out tickerWindow, window.This);

            if (!tickerWindow.CancelClicked)
            {
                // Maps the created ticker back into the window's session so the ticker list and
                // the trade hold an object from that session rather than the nested one.
                var stockTicker = session.CurrentUnitOfWork.GetParentObject<StockTickerObject>(tickerWindow.StockTickerObject);
                window.StockTickerAsTickerController.GetTickers().AddToList(stockTicker);

                window.OpenTradeBaseObject.TickerBaseObject = stockTicker;
            }

            e.Handled = true;
        }
    }
}
