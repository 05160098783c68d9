using System;

/// <summary>
/// Carries the formula result and the optional currency pair that a validation failure reports.
/// </summary>
internal sealed class ValidationFailedException : Exception
{
	private readonly FormulaValue result;

	private readonly OptionalValue<CurrencyPair2> currencyPair;

	internal ValidationFailedException(IExpressionFactory function)
		: this(function, default(OptionalValue<CurrencyPair2>))
	{
	}

	internal ValidationFailedException(IExpressionFactory function, string message)
		: this(function, default(OptionalValue<CurrencyPair2>), message)
	{
	}

	internal ValidationFailedException(IExpressionFactory function, OptionalValue<CurrencyPair2> currencyPair)
		: base(string.Empty)
	{
		// The result comes from invoking the function with no arguments, while the exception
		// message stays empty.
		this.result = (FormulaValue)function.Resolve(ArrayExtensions.Empty);
		this.currencyPair = currencyPair;
	}

	internal ValidationFailedException(IExpressionFactory function, OptionalValue<CurrencyPair2> currencyPair, string message)
		: base(message)
	{
		this.result = (FormulaValue)function.Resolve(new FormulaValue[] { (FormulaValue)message });
		this.currencyPair = currencyPair;
	}

	internal ValidationFailedException(FormulaValue result, OptionalValue<CurrencyPair2> currencyPair)
		: base(BuildMessage(result, currencyPair))
	{
		this.result = result;
		this.currencyPair = currencyPair;
	}

	private static string BuildMessage(FormulaValue result, OptionalValue<CurrencyPair2> currencyPair)
	{
		// A result that is not an error gives an empty message.
		if (!result.IsError())
			return string.Empty;

		string text = result.GetErrorList().Join(StringResolver.GetString(-997469449)).GetText();
		// When a currency pair is present, the base currency's code and name are formatted into
		// the message.
		if (currencyPair.HasValue())
		{
			return string.Format(StringResolver.GetString(-997458069), text, currencyPair.Value.BaseCurrency.Code, currencyPair.Value.BaseCurrency.Name);
		}

		return text;
	}

	public FormulaValue GetResult()
	{
		return this.result;
	}

	public OptionalValue<CurrencyPair2> GetErrors()
	{
		return this.currencyPair;
	}

	public override string ToString()
	{
		return this.result.ToString();
	}
}
