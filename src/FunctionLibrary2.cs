/*
 * Builds a formula object and registers three functions on it. Create sets the object's prototype
 * to the engine's object prototype, writes a zero detail value and stores the options under
 * "Expression". RegisterFunctions then adds "Remover", "Negated" and "ToText". All three functions
 * read amounts through ReadDetail.
 */
using System;
using System.Globalization;

internal sealed partial class FunctionLibrary2 : DetailedItemEntry
{
    public FunctionLibrary2(FormulaEngine engine)
        : base(engine)
    {
    }

	public static FunctionLibrary2 Create(FormulaEngine engine, FormulaOptions options)
	{
		var express = new FunctionLibrary2(engine);
		express.SetPrototype(engine.GetObjectConstructor().GetPrototypeObject());
		express.WriteDetail(decimal.Zero);
		express.SetExtensible(true);
		express.SetValue("Expression", options, true, false, true);

		return express;
	}

	public void RegisterFunctions()
	{
		SetValue("Remover", new DelegateFormulaFunction(GetEngine(), new Func<FormulaValue, FormulaValue[], FormulaValue>(RemoveCurrency)), true, false, true);

		SetValue("Negated", new DelegateFormulaFunction(GetEngine(), new Func<FormulaValue, FormulaValue[], FormulaValue>((term, _) =>
		{
			if (!term.IsEmpty() && !term.Is<DetailedItemEntry>())
			{
				throw new ValidationFailedException(GetEngine().CreateError());
			}

			// Zero gives an empty string. A negative amount gives a minus sign plus the invariant
			// four-decimal text of its magnitude, so -1234.5 becomes "-1234.5000". A positive
			// amount uses grouped two-decimal text in the engine's number format.
			var value = ValueConverter2.ToDecimal(term);
			if (value.Equals(decimal.Zero))
			{
				return string.Empty;
			}

			if (value < decimal.Zero)
			{
				return "-" + ToInvariantString(-value);
			}

			return value.ToString("#,##0.00", GetEngine().GetFunctionConstructor().GetNumberFormat());
		})), true, false, true);

		SetValue("ToText", new DelegateFormulaFunction(GetEngine(), new Func<FormulaValue, FormulaValue[], FormulaValue>(ValueToString)), true, false, true);
	}

	private FormulaValue RemoveCurrency(FormulaValue argument, FormulaValue[] parameters)
	{
		return ToInvariantString(ValueToString(argument, ArrayExtensions.Empty).ToDecimal());
	}

	private FormulaValue ValueToString(FormulaValue argument, FormulaValue[] parameters)
	{
		if (argument.IsEmpty())
		{
			return argument;
		}

		// A non-empty argument is read as a DetailedItemEntry, with DontAllowParameter as the
		// handler, which throws a validation error.
		return argument.As<DetailedItemEntry>(DontAllowParameter).ReadDetail();
	}

	/// <summary>
	/// Gives four fixed decimals with a dot separator, for example 2.5 becomes "2.5000".
	/// </summary>
	public static string ToInvariantString(decimal value) => value.ToString("f4", CultureInfo.InvariantCulture.NumberFormat);

	private void DontAllowParameter(FormulaValue _)
	{
		throw new ValidationFailedException(GetEngine().CreateError());
	}
}
