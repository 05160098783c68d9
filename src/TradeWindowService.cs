/*
 * Links a close-trade window's properties to its output field formulas and submits the close
 * trade. LinkSelectedInstrument rebuilds the formula list when the selected instrument changes.
 * LinkTradeValues pushes quantities, the conversion rate, the transaction time and the price into
 * every formula in that list. Each of its handlers checks that OutputFieldFormulas is not null, so
 * they do nothing until an instrument has produced a list. SubmitCloseTrade writes close-trade
 * rows into one dictionary and then passes that same dictionary to the expense calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PortfolioManager.BusinessModel;
using PortfolioManager.BusinessModel.UserSellQuantity;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.Window.Trade.Entry.Common;
using PortfolioManager.Util.PropertyChangedLinker;

public sealed class TradeWindowService
{
	public static void LinkSelectedInstrument(PropertyChangedLinks links, ICloseTradeWindow window)
	{
		// Because of the guard, clearing the selection keeps the previous formula list instead of
		// rebuilding it.
		links.WatchShallow(window, (ICloseTradeWindow tradeWindow) => tradeWindow.SelectedInstrumentFormulaObject, () => window.SelectedInstrumentFormulaObject != null, delegate
		{
			OutputFieldFormulasList outputFieldFormulasList = new OutputFieldFormulasList(window.BusinessModelState, window.SelectedInstrumentFormulaObject);
			// The filter must be applied before BusinessModels is read, so only enabled formulas
			// contribute parameter dictionaries.
			outputFieldFormulasList.AddWhereEnabledEqualsFilter(true);
			outputFieldFormulasList.ApplyFilters();
			IEnumerable<IDictionary<string, object>> theDictionaries = outputFieldFormulasList.BusinessModels.Select((OutputFieldFormula formula) => formula.Parameters);
			// Close-trade fields are added to the formulas' parameters before the list is assigned
			// to the window.
			TradeRecordWriter.AddCloseTradeFields(window.CloseTradeBaseObject, window.UserSellQuantitiesList, window.OpenTradeBaseObject, theDictionaries);
			window.OutputFieldFormulas = outputFieldFormulasList;
		});
	}

	public static void LinkTradeValues(PropertyChangedLinks links, ICloseTradeWindow window)
	{
		// This handler and the next one both fire on TotalQuantityToSell, and each handler writes
		// its own quantity total along with the quantity to sell.
		links.WatchShallow(window.UserSellQuantitiesList, (UserSellQuantitiesList quantities) => quantities.TotalQuantityToSell, () => window.OutputFieldFormulas != null, delegate
		{
			window.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas(StringResolver.GetString(-997502702), window.UserSellQuantitiesList.TotalQuantitySold);
			window.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas(StringResolver.GetString(-997507172), window.UserSellQuantitiesList.TotalQuantityToSell);
		});
		links.WatchShallow(window.UserSellQuantitiesList, (UserSellQuantitiesList quantities) => quantities.TotalQuantityToSell, () => window.OutputFieldFormulas != null, delegate
		{
			window.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas(StringResolver.GetString(-997497056), window.UserSellQuantitiesList.TotalQuantityAvailable);
			window.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas(StringResolver.GetString(-997507172), window.UserSellQuantitiesList.TotalQuantityToSell);
		});
		links.WatchShallow(window.CloseTradeBaseObject.CurrencyConversionRateObject, (CurrencyConversionRateObject rate) => rate.ConversionRate, () => window.OutputFieldFormulas != null, delegate
		{
			window.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas(StringResolver.GetString(-997496944), window.CloseTradeBaseObject.CurrencyConversionRateObject.ConversionRate);
		});
		links.WatchShallow(window.CloseTradeBaseObject, (CloseTradeBaseObject trade) => trade.TransactionDateTime, () => window.OutputFieldFormulas != null, delegate
		{
			window.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas(StringResolver.GetString(-997507420), window.CloseTradeBaseObject.TransactionDateTime);
		});
		links.WatchShallow(window.CloseTradeBaseObject, (CloseTradeBaseObject trade) => trade.Price, () => window.OutputFieldFormulas != null, delegate
		{
			window.OutputFieldFormulas.SetParameterInAllOutputFieldFormulas(StringResolver.GetString(-997507727), window.CloseTradeBaseObject.Price);
		});
	}

	public static void SubmitCloseTrade(ICloseTradeWindow window)
	{
		// When expense names are duplicated, a warning is shown and nothing is written or
		// calculated.
		if (TradeWindowHelper.HasDuplicateExpenseNames(window.TradeExpensesSession.DatabaseModelObjectCollection))
		{
			TradeWindowHelper.ShowWarningDialog(window.This);
			return;
		}
		// WriteCloseTradeRows fills this dictionary, and CalculateTradeExpenses then reads it, so
		// the two calls must stay in this order.
		Dictionary<string, object> theNewStatePropertiesDictionary = new Dictionary<string, object>();
		TradeExportRows.WriteCloseTradeRows(window.CloseTradeBaseObject, window.UserSellQuantitiesList, window.OpenTradeBaseObject, ChartSeriesFactory.Yield<Dictionary<string, object>>(theNewStatePropertiesDictionary));
		// The trade's conversion-rate object is passed as an extra argument in an object array.
		TradeWindowHelper.CalculateTradeExpenses(window.This, window.This.PortfolioManagerState, window.OpenTradeBaseObject.BrokerageFormulaObject.TradeExpenseFormulaObjects, window.TradeExpensesSession, theNewStatePropertiesDictionary, new object[] { window.CloseTradeBaseObject.CurrencyConversionRateObject });
	}
}
