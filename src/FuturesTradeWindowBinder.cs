/*
 * Static helpers that wire an open-futures-trade window to its data. Picking a market rebuilds the
 * window's futures ticker collection, and picking a ticker copies its tick size and value onto the
 * trade. Changes to tick size or tick value are pushed into the output field formulas. A separate
 * handler lets the user build a new ticker in a nested session and adopt it as the trade's ticker.
 * The link methods register their watches on a PropertyChangedLinks passed in by the caller.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.Window.Trade.Entry.Common;
using PortfolioManager.Util.PropertyChangedLinker;

public sealed class FuturesTradeWindowBinder {
    /// <summary>
    /// Seeds the market selection from the session user's default ordinary market.
    /// </summary>
    public static void ApplyDefaultMarketObject(IOpenFuturesTradeWindow window) {
        window.SelectedMarketObject = window.This.Session.UserObject.DefaultOrdinaryMarketObject;
    }

    /// <summary>
    /// Each watch pairs a watched property with a condition lambda and an action; the conditions
    /// rule out a null market or a null ticker before the action runs.
    /// </summary>
    public static void LinkTradeWindowProperties(PropertyChangedLinks links, IOpenFuturesTradeWindow window) {
        links.WatchShallow<IOpenFuturesTradeWindow, MarketObject>(
            window,
            w => w.SelectedMarketObject,
            () => window.SelectedMarketObject != null,
            () => window.FuturesTickerAsTickerController = new TickerCollection<FuturesTickerObject, TickerBaseObject>(
                window.This.Session.GetSessionProvider(),
                false,
                window.SelectedMarketObject,
                TickerRepository.CreateFuturesTicker));

        links.WatchShallow<OpenTradeBaseObject, TickerBaseObject>(
            window.OpenTradeBaseObject,
            t => t.TickerBaseObject,
            () => window.OpenTradeBaseObject.TickerBaseObject != null,
            () => CopyTickerValuesToTrade(window));
    }

    /// <summary>
    /// Only futures tickers carry tick data, so any other ticker type is ignored. A missing
    /// TickSize or TickValue leaves the trade's current value as it is: a ticker with TickValue
    /// 12.5 and no TickSize updates only TickValue.
    /// </summary>
    private static void CopyTickerValuesToTrade(IOpenFuturesTradeWindow window) {
        FuturesTickerObject futuresTicker = window.OpenTradeBaseObject.TickerBaseObject as FuturesTickerObject;
        if (futuresTicker == null) {
            return;
        }
        if (futuresTicker.TickValue.HasValue) {
            window.OpenFuturesTradeObject.TickValue = futuresTicker.TickValue.Value;
        }
        if (futuresTicker.TickSize.HasValue) {
            window.OpenFuturesTradeObject.TickSize = futuresTicker.TickSize.Value;
        }
    }

    /// <summary>
    /// Does nothing unless the user answers Yes to the prompt; on No, editArgs.Handled is left
    /// untouched.
    /// </summary>
    public static void HandleTickerChangeRequest(IOpenFuturesTradeWindow window, ProcessNewValueEventArgs editArgs) {
        if (DXMessageBox.Show((FrameworkElement)window.This, StringResolver.GetString(-997615594), StringResolver.GetString(-997615404), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes) {
            // The new ticker is edited in a nested session. On accept, GetParentObject maps it
            // back to the window's own session before it is added to the ticker list and set on
            // the trade.
            INestedSession unitOfWork = window.This.Session.GetSessionProvider().CreateNestedSession();
            LazyDataContext dataContext = new LazyDataContext(window.This.PortfolioManagerState.GetUserKey(), unitOfWork, false);

            Func<Views.FuturesTickerWindow> buildTickerSelection = () => {
                Views.FuturesTickerWindow tickerWindow = new Views.FuturesTickerWindow(window.This.PortfolioManagerState, dataContext.GetTickerRepository().GetTickers(), editArgs.DisplayText);
                if (window.SelectedMarketObject != null) {
                    // The selected market belongs to the outer session, so it is fetched through
                    // the nested unit of work before being assigned to the new ticker.
                    MarketObject nestedMarketObject = unitOfWork.CurrentUnitOfWork.GetNestedObject<MarketObject>(window.SelectedMarketObject);
                    tickerWindow.FuturesTickerObject.MarketObject = nestedMarketObject;
                }
                return tickerWindow;
            };

            Views.FuturesTickerWindow dialog;
            DialogHelper.TryShowDialog<Views.FuturesTickerWindow>(buildTickerSelection, out dialog, window.This);
            if (!dialog.CancelClicked) {
                FuturesTickerObject futuresTicker = unitOfWork.CurrentUnitOfWork.GetParentObject<FuturesTickerObject>(dialog.FuturesTickerObject);
                window.FuturesTickerAsTickerController.GetTickers().AddToList(futuresTicker);
                window.OpenTradeBaseObject.TickerBaseObject = futuresTicker;
            }
            // Set after any Yes answer, including when the dialog was cancelled.
            editArgs.Handled = true;
        }
    }

    /// <summary>
    /// Each change to TickSize or TickValue is written into all output field formulas under its own
    /// parameter name. The write is skipped while OutputFieldFormulas is null.
    /// </summary>
    public static void LinkFuturesTickProperties(PropertyChangedLinks links, IOpenFuturesTradeWindow window) {
        links.WatchShallow<OpenFuturesTradeObject, decimal>(
            window.OpenFuturesTradeObject,
            t => t.TickSize,
            () => window.OutputFieldFormulas != null,
            () => window.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas(StringResolver.GetString(-997503439), window.OpenFuturesTradeObject.TickSize));

        links.WatchShallow<OpenFuturesTradeObject, decimal>(
            window.OpenFuturesTradeObject,
            t => t.TickValue,
            () => window.OutputFieldFormulas != null,
            () => window.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas(StringResolver.GetString(-997503423), window.OpenFuturesTradeObject.TickValue));
    }
}
