/*
 * Builds observable lists of labelled SavedValueBuilder entries for an alert, a currency
 * conversion, a custom grid, an instrument formula or a brokerage formula. Each static method
 * creates a new list on every call, so callers get independent collections. Labels come either
 * from resolved resource strings or from each child object's Name, and every builder is
 * constructed with the given user.
 */
using PortfolioManager.DatabaseModel;

public sealed class WatchItemFactory
{
	public static ObservableList<CategorizedValue<SavedValueBuilder>> CreateAlertItems(UserObject user, AlertObject alert)
	{
		ObservableList<CategorizedValue<SavedValueBuilder>> result = new ObservableList<CategorizedValue<SavedValueBuilder>>();

		// The condition entry is added first and the message entry second, so the list always
		// holds exactly these two items in that order.
		var alertCondition = new SavedValueBuilder(user, alert, ValidationIssueKind.Condition);
		CategorizedValue<SavedValueBuilder> kvp = new CategorizedValue<SavedValueBuilder>(StringResolver.GetString(-997563889), alertCondition);
		result.Add(kvp);

		var alertMessage = new SavedValueBuilder(user, alert, ValidationIssueKind.Message);
		CategorizedValue<SavedValueBuilder> kvp2 = new CategorizedValue<SavedValueBuilder>(StringResolver.GetString(-997563657), alertMessage);
		result.Add(kvp2);

		return result;
	}

	public static ObservableList<CategorizedValue<SavedValueBuilder>> CreateCurrencyConversionItems(UserObject user, CurrencyConversionMapObject currencyConversion)
	{
		ObservableList<CategorizedValue<SavedValueBuilder>> result = new ObservableList<CategorizedValue<SavedValueBuilder>>();

		var currencyConversionRateData = new SavedValueBuilder(user, currencyConversion);
		// The resolved format string gets the source currency code as argument 0 and the target
		// code as argument 1. The list holds only this single entry.
		CategorizedValue<SavedValueBuilder> kvp = new CategorizedValue<SavedValueBuilder>(string.Format(StringResolver.GetString(-997500709), currencyConversion.SourceCurrencyObject.Code, currencyConversion.TargetCurrencyObject.Code), currencyConversionRateData);
		result.Add(kvp);

		return result;
	}

	public static ObservableList<CategorizedValue<SavedValueBuilder>> CreateCustomGridItems(UserObject user, CustomGridObject customGrid)
	{
		ObservableList<CategorizedValue<SavedValueBuilder>> result = new ObservableList<CategorizedValue<SavedValueBuilder>>();

		// Adds one entry per column in collection order. A grid with no columns yields an empty
		// list rather than null.
		foreach (CustomGridColumnObject column in customGrid.CustomGridColumnObjects)
		{
			var formulaData = new SavedValueBuilder(user, column);
			CategorizedValue<SavedValueBuilder> kvp = new CategorizedValue<SavedValueBuilder>(column.Name, formulaData);
			result.Add(kvp);
		}

		return result;
	}

	public static ObservableList<CategorizedValue<SavedValueBuilder>> CreateInstrumentFormulaItems(UserObject user, InstrumentFormulaObject instrumentFormula)
	{
		ObservableList<CategorizedValue<SavedValueBuilder>> result = new ObservableList<CategorizedValue<SavedValueBuilder>>();

		// Follows the grid case: one entry per output field, labelled by its Name, with no check
		// for duplicate names.
		foreach (OutputFieldFormulaObject outputField in instrumentFormula.OutputFieldFormulaObjects)
		{
			var formulaData = new SavedValueBuilder(user, outputField);
			CategorizedValue<SavedValueBuilder> kvp = new CategorizedValue<SavedValueBuilder>(outputField.Name, formulaData);
			result.Add(kvp);
		}

		return result;
	}

	public static ObservableList<CategorizedValue<SavedValueBuilder>> CreateBrokerageFormulaItems(UserObject user, BrokerageFormulaObject brokerageFormula)
	{
		ObservableList<CategorizedValue<SavedValueBuilder>> result = new ObservableList<CategorizedValue<SavedValueBuilder>>();

		// Same pattern for trade expense formulas, so an empty collection again returns an empty
		// list.
		foreach (TradeExpenseFormulaObject brokerageField in brokerageFormula.TradeExpenseFormulaObjects)
		{
			var formulaData = new SavedValueBuilder(user, brokerageField);
			CategorizedValue<SavedValueBuilder> kvp = new CategorizedValue<SavedValueBuilder>(brokerageField.Name, formulaData);
			result.Add(kvp);
		}

		return result;
	}
}
