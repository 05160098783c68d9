/*
 * Static helpers that wire up a forex open-trade window passed in by the caller, which holds all
 * the shared state. They preset the market from the session user's default, rebuild the
 * currency-pair ticker collection whenever a market is selected, and push the trade's lot size
 * into the output field formulas. They also offer to create a new ticker when an unknown symbol is
 * typed.
 */
using System.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.PropertyChangedLinker;
using PortfolioManager.UI.Window.Trade.Entry.Common;
using Views;

public sealed class ForexTradeHelper
{
    public static void ApplyDefaultMarketObject(
        IOpenForexTradeWindow windowitem)
    {
        windowitem.SelectedMarketObject = windowitem.This.Session.UserObject.DefaultFxMarketObject;
    }

    public static void LinkSelectedMarketObject(PropertyChangedLinks propertyChangedLinker,
        IOpenForexTradeWindow windowitem)
    {
        // Runs only once a market is selected. Each change replaces the whole ticker collection
        // with a new one built for that market, so the ticker choices always belong to the current
        // market.
        propertyChangedLinker.WatchShallow(windowitem, iwin => iwin.SelectedMarketObject,
            () => windowitem.SelectedMarketObject != null, () =>
            {
                windowitem.CurrencyPairTickerAsTickerController =
                    new TickerCollection<CurrencyPairTickerObject, TickerBaseObject>(
                        windowitem.This.Session.GetSessionProvider(), false,
                        windowitem.SelectedMarketObject, TickerRepository.CreateCurrencyPairTicker);
            });
    }

    public static void ConfirmTickerChange(
        IOpenForexTradeWindow windowitem, ProcessNewValueEventArgs processValueEventArgs)
    {
        var questionWindowResult = DXMessageBox.Show(windowitem.This,
            "Do you want to add the new tickersymbol.",
            "Add new tickersymbol", MessageBoxButton.YesNo, MessageBoxImage.Question);

        // Answering No returns before Handled is touched, so the event's Handled flag stays as it
        // was.
        if (questionWindowResult != MessageBoxResult.Yes)
            return;

        // The dialog edits inside its own nested session, so the market is brought in as a nested
        // object and the result taken back as a parent object.
        var unitOfWork = windowitem.This.Session.GetSessionProvider().CreateNestedSession();
        var dataContext = new LazyDataContext(windowitem.This.PortfolioManagerState.GetUserKey(), unitOfWork, false);

        CurrencyPairTickerDialog windowResult;
        DialogHelper.TryShowDialog(() =>
        {
            var customWindow = new CurrencyPairTickerDialog(windowitem.This.PortfolioManagerState,
                dataContext.GetTickerRepository().GetTickers(), processValueEventArgs.DisplayText);

            // Without a selected market the dialog's new ticker gets no market assigned.
            if (windowitem.SelectedMarketObject != null)
            {
                var pairTickerObject =
                    unitOfWork.CurrentUnitOfWork.GetNestedObject<MarketObject>(windowitem.SelectedMarketObject);

                customWindow.CurrencyPairTickerObject.MarketObject = pairTickerObject;
            }

            return customWindow;
        }, out windowResult, windowitem.This);

        // On cancel nothing is added or selected, but the event is still marked handled below.
        if (!windowResult.CancelClicked)
        {
            // Addapt the original trade.
            var currencyPairTickerObject =
                unitOfWork.CurrentUnitOfWork.GetParentObject<CurrencyPairTickerObject>(
                    windowResult.CurrencyPairTickerObject);
            // The ticker is added to the market's ticker list before it is set on the trade, so
            // the list already contains the value being selected.
            windowitem.CurrencyPairTickerAsTickerController.GetTickers().AddToList(currencyPairTickerObject);
            windowitem.OpenTradeBaseObject.TickerBaseObject = currencyPairTickerObject;
        }

        processValueEventArgs.Handled = true;
    }

    public static void LinkLotSize(PropertyChangedLinks propertyChangedLinker,
        IOpenForexTradeWindow windowitem)
    {
        // Until OutputFieldFormulas exists, lot-size changes are ignored. After that, each change
        // is written into every formula under the parameter name "LotSize".
        propertyChangedLinker.WatchShallow(windowitem.OpenForexTradeObject, ot => ot.LotSize,
            () => windowitem.OutputFieldFormulas != null,
            () =>
            {
                windowitem.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas(
                    "LotSize", windowitem.OpenForexTradeObject.LotSize);
            });
    }
}
