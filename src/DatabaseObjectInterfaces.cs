/*
 * Interfaces over database model objects. ICurrencyRateBinding exposes a settable source currency,
 * rate and target currency. ISavedValueSource and ITestingValueSource each give a type-safe key,
 * the objects they are tied to, and their value returned as object, so a caller can read it
 * without knowing its type.
 */
using PortfolioManager.DatabaseModel;

public interface ICurrencyRateBinding {
	CurrencyObject SourceCurrencyObject {
		get;
		set;
	}

	decimal ConversionRate {
		get;
		set;
	}

	CurrencyObject TargetCurrencyObject {
		get;
		set;
	}
}

public interface ISavedValueSource {
	ModelKey<PortfolioManager.DatabaseModel.Formula.SavedValueObject> TypeSafeSavedValueObjectID {
		get;
	}

	UserObject UserObject {
		get;
		set;
	}

	OutputFieldFormulaObject OutputFieldFormulaObject {
		get;
		set;
	}

	CustomGridColumnObject CustomGridColumnObject {
		get;
		set;
	}

	TradeExpenseFormulaObject TradeExpenseFormulaObject {
		get;
		set;
	}

	PortfolioManager.DatabaseModel.Formula.SavedValueOwnerType SavedValueOwnerType {
		get;
		set;
	}

	object ValueAsObject {
		get;
	}
}

internal interface ITestingValueSource {
	ModelKey<PortfolioManager.DatabaseModel.Formula.TestingValueObject> TypeSafeTestingValueObjectID {
		get;
	}

	PortfolioManager.DatabaseModel.Formula.TestingDataObject TestingDataObject {
		get;
		set;
	}

	string Name {
		get;
		set;
	}

	object ValueAsObject {
		get;
	}
}
