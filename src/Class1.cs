/*
 * Holds several independent pieces of a trading program. A rules class sets which currency
 * conversion rate fields are editable from currency comparisons on trade and expense state. A
 * formula engine number object registers formatting functions that turn the receiver into a double
 * and format it, with shared helpers for radix and shortest-string conversion. An XML record reads
 * and writes an output field formula object under a version attribute. A FluentValidation rule set
 * checks forex lot sizes, an editor view model edits trade expense formula objects, and static
 * overloads compute a trade's value from price and quantity.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Xml;
using FluentValidation;
using PortfolioManager.DatabaseModel;
using PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate;

/// <summary>
/// Writes only into the passed state's two user interface state objects; the view model is read and
/// never changed.
/// </summary>
public sealed class TradeUserInterfaceRules
{	
	// Methods -------------------------------------------------------------------------------
	public static void UpdateUserInterfaceState(TradeCurrencyViewModel viewModel, TradeEntryState state)
	{
		// When the trade section is disabled or invalid, nothing is written, so every flag keeps
		// whatever value it had before the call.
		if (!((viewModel.TradeState.IsEnabled && viewModel.TradeState.IsValid)))
		{
			return;
		}
		// The trade conversion rate is editable only when the trade currency differs from the
		// account currency, with the two compared by ==.
		if (viewModel.TradeState.CurrencyObject == viewModel.TradeState.AccountCurrencyObject)
		{
			state.TradeUserInterfaceState.IsCurrencyConversionRateEnabled = false;
		}
		else
		{
			state.TradeUserInterfaceState.IsCurrencyConversionRateEnabled = true;
		}
		// The trade flag above is already set when this returns, so a disabled or invalid expense
		// section leaves the expense flags unchanged but still updates the trade flag.
		if (!((viewModel.TradeExpenseState.IsEnabled && viewModel.TradeExpenseState.IsValid)))
		{
			return;
		}
		bool sameAsTradeCurrency = viewModel.TradeExpenseState.CurrencyObject == viewModel.TradeState.CurrencyObject;
		// This compares against the expense state's own account currency, not the trade state's
		// account currency.
		bool sameAsAccountCurrency = viewModel.TradeExpenseState.CurrencyObject == viewModel.TradeExpenseState.AccountCurrencyObject;
		// Both booleans are already computed, so the non-short-circuit & gives the same result as
		// &&. The branches below split on the two comparisons, and the last case is split again on
		// the date difference.
		if (sameAsTradeCurrency & sameAsAccountCurrency)
		{
			state.TradeExpenseUserInterfaceState.IsToAccountCurrencyConversionRateAvailableEnabled = false;
			state.TradeExpenseUserInterfaceState.IsToAccountCurrencyConversionRateEnabled = false;
			state.TradeExpenseUserInterfaceState.IsToTradeCurrencyConversionRateAvailableEnabled = false;
			state.TradeExpenseUserInterfaceState.IsToTradeCurrencyConversionRateEnabled = false;
		}
		else if (sameAsTradeCurrency && !sameAsAccountCurrency)
		{
			// The inner conditions are exact opposites, so one of the two branches always runs:
			// with neither date nor account different, no expense rate is editable; otherwise only
			// the to-account pair is enabled.
			if ((!viewModel.TradeExpenseState.IsTransactionDateTimeDifferent) && (!viewModel.TradeExpenseState.IsAccountDifferent))
			{
				state.TradeExpenseUserInterfaceState.IsToAccountCurrencyConversionRateAvailableEnabled = false;
				state.TradeExpenseUserInterfaceState.IsToAccountCurrencyConversionRateEnabled = false;
				state.TradeExpenseUserInterfaceState.IsToTradeCurrencyConversionRateAvailableEnabled = false;
				state.TradeExpenseUserInterfaceState.IsToTradeCurrencyConversionRateEnabled = false;
			}
			else if (viewModel.TradeExpenseState.IsTransactionDateTimeDifferent || viewModel.TradeExpenseState.IsAccountDifferent)
			{
				state.TradeExpenseUserInterfaceState.IsToAccountCurrencyConversionRateAvailableEnabled = true;
				state.TradeExpenseUserInterfaceState.IsToAccountCurrencyConversionRateEnabled = true;
				state.TradeExpenseUserInterfaceState.IsToTradeCurrencyConversionRateAvailableEnabled = false;
				state.TradeExpenseUserInterfaceState.IsToTradeCurrencyConversionRateEnabled = false;
			}
		}
		else if (!sameAsTradeCurrency && sameAsAccountCurrency)
		{
			// Expense in the account currency but not the trade currency: only the to-trade pair
			// is enabled.
			state.TradeExpenseUserInterfaceState.IsToAccountCurrencyConversionRateAvailableEnabled = false;
			state.TradeExpenseUserInterfaceState.IsToAccountCurrencyConversionRateEnabled = false;
			state.TradeExpenseUserInterfaceState.IsToTradeCurrencyConversionRateAvailableEnabled = true;
			state.TradeExpenseUserInterfaceState.IsToTradeCurrencyConversionRateEnabled = true;
		}
		else if (!sameAsTradeCurrency && (!sameAsAccountCurrency) && (!viewModel.TradeExpenseState.IsTransactionDateTimeDifferent))
		{
			// Same transaction date: a to-trade rate marked available enables all four fields;
			// otherwise only the to-account "available" field is disabled and both rates stay
			// editable.
			if (viewModel.TradeExpenseState.IsToTradeCurrencyCurrencyConversionRateAvailable)
			{
				state.TradeExpenseUserInterfaceState.IsToAccountCurrencyConversionRateAvailableEnabled = true;
				state.TradeExpenseUserInterfaceState.IsToAccountCurrencyConversionRateEnabled = true;
				state.TradeExpenseUserInterfaceState.IsToTradeCurrencyConversionRateAvailableEnabled = true;
				state.TradeExpenseUserInterfaceState.IsToTradeCurrencyConversionRateEnabled = true;
			}
			else
			{
				state.TradeExpenseUserInterfaceState.IsToAccountCurrencyConversionRateAvailableEnabled = false;
				state.TradeExpenseUserInterfaceState.IsToAccountCurrencyConversionRateEnabled = true;
				state.TradeExpenseUserInterfaceState.IsToTradeCurrencyConversionRateAvailableEnabled = true;
				state.TradeExpenseUserInterfaceState.IsToTradeCurrencyConversionRateEnabled = true;
			}
		}
		else if (!sameAsTradeCurrency && (!sameAsAccountCurrency) && viewModel.TradeExpenseState.IsTransactionDateTimeDifferent)
		{
			// A different transaction date gives the same flags as the unavailable case above,
			// whatever the to-trade availability.
			state.TradeExpenseUserInterfaceState.IsToAccountCurrencyConversionRateAvailableEnabled = false;
			state.TradeExpenseUserInterfaceState.IsToAccountCurrencyConversionRateEnabled = true;
			state.TradeExpenseUserInterfaceState.IsToTradeCurrencyConversionRateAvailableEnabled = true;
			state.TradeExpenseUserInterfaceState.IsToTradeCurrencyConversionRateEnabled = true;
		}
	}
}

internal sealed partial class NumberObject : TickerSelection
{
	/// <summary>
	/// Hands the engine to the base class, which GetEngine reads from later.
	/// </summary>
	public NumberObject(FormulaEngine engine)
		: base(engine)
	{
	}

	// Methods -------------------------------------------------------------------------------
	public static NumberObject Create(FormulaEngine engine, DoubleConstantsProvider constants)
	{
		// Builds the instance with the engine's object prototype, a stored ticker value of 0, and
		// an extensible object that exposes the constants provider as a property.
		NumberObject number = new NumberObject(engine);
		number.SetPrototype(engine.GetObjectConstructor().GetPrototypeObject());
		number.SetTicker(0d);
		number.SetExtensible(true);
		number.DefineProperty(StringResolver.GetString(-997473005), (FormulaValue)(ScriptObject)constants, true, false, true);
		return number;
	}

	public void RegisterFunctions()
	{
		// Binds six instance methods as engine functions; only the FormatFixed wrapper receives
		// the extra constructor argument 1.
		this.DefineProperty(StringResolver.GetString(-997472990), (FormulaValue)(ScriptObject)new DelegateFormulaFunction(this.GetEngine(), new Func<FormulaValue, FormulaValue[], FormulaValue>(this.FormatRadix)), true, false, true);
		this.DefineProperty(StringResolver.GetString(-997473019), (FormulaValue)(ScriptObject)new DelegateFormulaFunction(this.GetEngine(), new Func<FormulaValue, FormulaValue[], FormulaValue>(this.FormatLocalized)), true, false, true);
		this.DefineProperty(StringResolver.GetString(-997472158), (FormulaValue)(ScriptObject)new DelegateFormulaFunction(this.GetEngine(), new Func<FormulaValue, FormulaValue[], FormulaValue>(this.GetNumberValue)), true, false, true);
		this.DefineProperty(StringResolver.GetString(-997467403), (FormulaValue)(ScriptObject)new DelegateFormulaFunction(this.GetEngine(), new Func<FormulaValue, FormulaValue[], FormulaValue>(this.FormatFixed), 1), true, false, true);
		this.DefineProperty(StringResolver.GetString(-997467421), (FormulaValue)(ScriptObject)new DelegateFormulaFunction(this.GetEngine(), new Func<FormulaValue, FormulaValue[], FormulaValue>(this.FormatExponential)), true, false, true);
		this.DefineProperty(StringResolver.GetString(-997467433), (FormulaValue)(ScriptObject)new DelegateFormulaFunction(this.GetEngine(), new Func<FormulaValue, FormulaValue[], FormulaValue>(this.FormatPrecision)), true, false, true);
	}

	private FormulaValue FormatLocalized(FormulaValue thisValue, FormulaValue[] arguments)
	{
		// The receiver must be a number or a TickerSelection; anything else raises the engine's
		// type error.
		if (!thisValue.IsNumber() && !thisValue.Is<TickerSelection>())
		{
			throw new ValidationFailedException(this.GetEngine().GetTypeError());
		}
		double value = ValueConverter2.ToNumber(thisValue);
		if (double.IsNaN(value))
		{
			return StringResolver.GetString(-997470145);
		}
		// Negative zero also takes this branch, since (-0.0).Equals(0d) is true, so it never
		// reaches the sign branch.
		if (value.Equals(0d))
		{
			return StringResolver.GetString(-997469673);
		}
		if (value < 0d)
		{
			// A negative value is formatted as a sign string plus the result for its magnitude, so
			// the checks below see only positive values.
			return string.Concat((object)StringResolver.GetString(-997469681), (object)this.FormatLocalized(-value, arguments));
		}
		// double.MaxValue itself is treated the same as positive infinity.
		if (double.IsPositiveInfinity(value) || value >= double.MaxValue)
		{
			return StringResolver.GetString(-997470167);
		}
		if (double.IsNegativeInfinity(value) || value <= double.MinValue)
		{
			return StringResolver.GetString(-997467463);
		}
		// Unlike the other formatters, this uses the culture from the engine's options rather than
		// the invariant culture.
		return value.ToString(StringResolver.GetString(-997469689), this.GetEngine().GetOptions().GetCulture());
	}

	/// <summary>
	/// Returns a number receiver as is, or the ticker value stored in a TickerSelection; any other
	/// receiver reaches ThrowTypeError through the TryCast callback.
	/// </summary>
	private FormulaValue GetNumberValue(FormulaValue thisValue, FormulaValue[] arguments)
	{
		if (thisValue.IsNumber())
		{
			return thisValue;
		}
		return thisValue.TryCast<TickerSelection>(new Action<FormulaValue>(this.ThrowTypeError)).GetTicker();
	}

	private FormulaValue FormatFixed(FormulaValue thisValue, FormulaValue[] arguments)
	{
		if (!thisValue.IsNumber() && !thisValue.Is<TickerSelection>())
		{
			throw new ValidationFailedException(this.GetEngine().GetTypeError());
		}
		// Digits default to 0 when no argument is given, and are checked before the value, so a
		// bad digit count throws even for NaN.
		int digits = (int)ValueConverter2.ToInteger(ArrayExtensions.GetOrDefault(arguments, 0, 0));
		if (digits < 0 || digits > 20)
		{
			throw new ValidationFailedException(this.GetEngine().GetRangeError(), StringResolver.GetString(-997467479));
		}
		double value = ValueConverter2.ToNumber(thisValue);
		if (double.IsNaN(value))
		{
			return StringResolver.GetString(-997470145);
		}
		// Values of 1e21 and above skip fixed formatting and use NumberToString.
		if (value >= 1e+21)
		{
			return NumberObject.NumberToString(value);
		}
		// The format is a resolved prefix followed by the digit count; for example, digits 2
		// appends "2" to the prefix, and the invariant culture is used.
		return value.ToString(StringResolver.GetString(-997467266) + digits, CultureInfo.InvariantCulture);
	}

	private FormulaValue FormatExponential(FormulaValue thisValue, FormulaValue[] arguments)
	{
		if (!thisValue.IsNumber() && !thisValue.Is<TickerSelection>())
		{
			throw new ValidationFailedException(this.GetEngine().GetTypeError());
		}
		// Digits default to 16 when no argument is given, and must be within 0 to 20.
		int digits = (int)ValueConverter2.ToInteger(ArrayExtensions.GetOrDefault(arguments, 0, 16));
		if (digits < 0 || digits > 20)
		{
			throw new ValidationFailedException(this.GetEngine().GetRangeError(), StringResolver.GetString(-997467479));
		}
		double value = ValueConverter2.ToNumber(thisValue);
		if (double.IsNaN(value))
		{
			return StringResolver.GetString(-997470145);
		}
		// Builds the format from a resolved prefix, one '0' per digit and a resolved suffix; for
		// example, digits 3 puts "000" between them.
		string format = StringResolver.GetString(-997467274) + new string('0', digits) + StringResolver.GetString(-997467295);
		return value.ToString(format, CultureInfo.InvariantCulture);
	}

	private FormulaValue FormatPrecision(FormulaValue thisValue, FormulaValue[] arguments)
	{
		if (!thisValue.IsNumber() && !thisValue.Is<TickerSelection>())
		{
			throw new ValidationFailedException(this.GetEngine().GetTypeError());
		}
		double value = ValueConverter2.ToNumber(thisValue);
		// With no precision argument, the value goes through the engine's general text conversion.
		if (ArrayExtensions.GetAt(arguments, 0) == Defaults2.Undefined)
		{
			return ValueConverter2.ToText((FormulaValue)value);
		}
		double precision = ValueConverter2.ToInteger(ArrayExtensions.GetAt(arguments, 0));
		// Infinity and NaN return before the range check, so an out-of-range precision does not
		// throw for them.
		if (double.IsInfinity(value) || double.IsNaN(value))
		{
			return ValueConverter2.ToText((FormulaValue)value);
		}
		if (precision < 1d || precision > 21d)
		{
			throw new ValidationFailedException(this.GetEngine().GetRangeError(), StringResolver.GetString(-997467301));
		}
		string text = Math.Abs(value).ToString(StringResolver.GetString(-997467342), CultureInfo.InvariantCulture);
		// Counts the characters of the absolute value before '.' or 'e' and subtracts them from
		// the precision, with a minimum of 1 decimal. Example: three leading characters and a
		// precision of 5 leave 2 decimals. Below one, zeros after the point add decimals instead.
		int integerLength = text.IndexOfAny(new char[] { '.', 'e' });
		integerLength = integerLength == -1 ? text.Length : integerLength;
		if (text.StartsWith("0.", StringComparison.Ordinal))
		{
			// Counts the zeros right after "0."; for example, "0.00123" gives 7 - 2 - 3 = 2, so
			// integerLength is -2, and a precision of 3 becomes 5 decimals.
			integerLength = -(text.Length - 2 - text.Substring(2).TrimStart(new char[] { '0' }).Length);
		}
		precision -= integerLength;
		// At least one decimal is kept; for example, a five-character integer part with precision
		// 2 gives -3, which is raised to 1.
		precision = precision < 1d ? 1d : precision;
		return value.ToString(StringResolver.GetString(-997467266) + precision, CultureInfo.InvariantCulture);
	}

	private FormulaValue FormatRadix(FormulaValue thisValue, FormulaValue[] arguments)
	{
		// Going through GetNumberValue makes non-number, non-ticker receivers raise the type
		// error.
		double value = this.GetNumberValue(thisValue, ArrayExtensions.Empty).AsNumber();
		// The radix defaults to 10 when undefined and must be within 2 to 36; it is checked before
		// NaN, so a bad radix throws even for NaN.
		int radix = ArrayExtensions.GetAt(arguments, 0) == FormulaValue.Undefined ? 10 : (int)ValueConverter2.ToInteger(ArrayExtensions.GetAt(arguments, 0));
		if (radix < 2 || radix > 36)
		{
			throw new ValidationFailedException(this.GetEngine().GetRangeError(), StringResolver.GetString(-997467348));
		}
		if (double.IsNaN(value))
		{
			return StringResolver.GetString(-997470145);
		}
		if (value.Equals(0d))
		{
			return StringResolver.GetString(-997469673);
		}
		if (double.IsPositiveInfinity(value) || value >= double.MaxValue)
		{
			return StringResolver.GetString(-997470167);
		}
		// This runs after the infinity check, so negative infinity recurses and yields the sign
		// string plus the infinity string.
		if (value < 0d)
		{
			return string.Concat((object)StringResolver.GetString(-997469681), (object)this.FormatRadix(-value, arguments));
		}
		if (radix == 10)
		{
			return NumberObject.NumberToString(value);
		}
		// Casting to long truncates toward zero. For example, 10.5 in radix 2 gives integer part
		// 10, written as "1010", and fraction 0.5, written as "1", joined by the separator string.
		long integerPart = (long)value;
		double fraction = value - integerPart;
		string result = NumberObject.IntegerToRadix(integerPart, radix);
		if (!fraction.Equals(0d))
		{
			result = result + StringResolver.GetString(-997478917) + NumberObject.FractionToRadix(fraction, radix);
		}
		return result;
	}

	/// <summary>
	/// Repeated division by the radix yields digits from least to most significant, each inserted
	/// at the front. For example, 10 in radix 2 leaves remainders 0, 1, 0, 1, which builds "1010".
	/// Digit characters are taken by index from the resolved string. FormatRadix passes only
	/// non-negative integer parts here.
	/// </summary>
	public static string IntegerToRadix(long value, int radix)
	{
		if (value == 0L)
		{
			return StringResolver.GetString(-997469673);
		}
		StringBuilder builder = new StringBuilder();
		while (value > 0L)
		{
			int digit = (int)(value % radix);
			value /= radix;
			builder.Insert(0, StringResolver.GetString(-997467389)[digit].ToString());
		}
		return builder.ToString();
	}

	/// <summary>
	/// Each step multiplies by the radix and takes the integer part as the next digit. For example,
	/// 0.625 in radix 2 gives 1 (1.25), 0 (0.5) and 1 (1.0), so "101". The 50-digit cap ends
	/// fractions whose remainder never reaches zero, such as 0.1 in radix 3.
	/// </summary>
	public static string FractionToRadix(double value, int radix)
	{
		if (value.Equals(0d))
		{
			return StringResolver.GetString(-997469673);
		}
		StringBuilder builder = new StringBuilder();
		while (value > 0d && builder.Length < 50)
		{
			double scaled = value * radix;
			int digit = (int)scaled;
			value = scaled - digit;
			builder.Append(StringResolver.GetString(-997467389)[digit].ToString());
		}
		return builder.ToString();
	}

	public static string NumberToString(double value)
	{
		if (double.IsNaN(value))
		{
			return StringResolver.GetString(-997470145);
		}
		if (value.Equals(0d))
		{
			return StringResolver.GetString(-997469673);
		}
		if (double.IsPositiveInfinity(value) || value >= double.MaxValue)
		{
			return StringResolver.GetString(-997470167);
		}
		if (value < 0d)
		{
			return StringResolver.GetString(-997469681) + NumberObject.NumberToString(-value);
		}
		// A non-null shortest string from DoubleFormatter is used directly; the manual digit and
		// exponent assembly below runs only when it returns null.
		string shortest = DoubleFormatter.ToShortestString(value);
		if (shortest != null)
		{
			return shortest;
		}
		string digits = null;
		string fixedText = value.ToString(StringResolver.GetString(-997467172), CultureInfo.InvariantCulture);
		if (fixedText.IndexOf(StringResolver.GetString(-997467180), StringComparison.OrdinalIgnoreCase) < 0)
		{
			// When the fixed text lacks the resolved marker (matched ignoring case), the separator
			// is removed and zeros are trimmed from both ends, which leaves the significant
			// digits.
			digits = fixedText.Replace(StringResolver.GetString(-997478917), string.Empty).TrimStart(new char[] { '0' }).TrimEnd(new char[] { '0' });
		}
		// Splitting on 'e' gives the mantissa and the exponent text; the mantissa supplies the
		// digits only when the fixed text could not.
		string[] parts = value.ToString(StringResolver.GetString(-997467188), CultureInfo.InvariantCulture).Split(new char[] { 'e' });
		if (digits == null)
		{
			digits = parts[0].TrimEnd(new char[] { '0' }).Replace(StringResolver.GetString(-997478917), string.Empty);
		}
		// exponent is the number of digits before the decimal point; for example, a split exponent
		// of 4 gives 5.
		int exponent = int.Parse(parts[1]) + 1;
		int length = digits.Length;
		// With digits "123" and exponent 5, this returns "12300".
		if (length <= exponent && exponent <= 21)
		{
			return digits + new string('0', exponent - length);
		}
		if (0 < exponent && exponent <= 21)
		{
			// With digits "12345" and exponent 2, the resolved format receives "12" and "345".
			return string.Format(StringResolver.GetString(-997467224), digits.Substring(0, exponent), digits.Substring(exponent));
		}
		if (-6 < exponent && exponent <= 0)
		{
			// With exponent -2, the resolved format receives "00" and the digits.
			return string.Format(StringResolver.GetString(-997467226), new string('0', -exponent), digits);
		}
		// The exponent shown is exponent - 1, with a sign string chosen by its sign and printed as
		// its magnitude. A single digit uses a format with no split mantissa.
		string sign = exponent - 1 < 0 ? StringResolver.GetString(-997469681) : StringResolver.GetString(-997467258);
		if (length == 1)
		{
			return string.Format(StringResolver.GetString(-997467241), digits, sign, Math.Abs(exponent - 1));
		}
		return string.Format(StringResolver.GetString(-997468034), new object[] { digits.Substring(0, 1), digits.Substring(1), sign, Math.Abs(exponent - 1) });
	}

	/// <summary>
	/// Serves as the TryCast callback in GetNumberValue and raises the engine's type error.
	/// </summary>
	private void ThrowTypeError(FormulaValue value)
	{
		throw new ValidationFailedException(this.GetEngine().GetTypeError());
	}
}

/// <summary>
/// Serializes one OutputFieldFormulaObject as child elements, with the class's Version written as
/// an attribute.
/// </summary>
public sealed class OutputFieldFormulaRecord : ObjectXmlSerializer
{
	// Static ---------------------------------------------------------------------------
	public static System.Version Version = new System.Version(1, 0);

	// Fields -------------------------------------------------------------------------------
	private readonly OutputFieldFormulaObject outputFieldFormulaObject;

	// Constructors -------------------------------------------------------------------------

	public OutputFieldFormulaRecord(LazyDataContext context) : base(context)
	{
		// Creates a new object bound to the context session's unit of work, which ReadXml then
		// fills.
		this.outputFieldFormulaObject = new OutputFieldFormulaObject(context.GetSessionProvider().GetUnitOfWork());
	}

	public OutputFieldFormulaRecord(LazyDataContext context, OutputFieldFormulaObject outputFieldFormulaObject) : base(context)
	{
		// Wraps an existing object, so reading into this record changes that object in place.
		this.outputFieldFormulaObject = outputFieldFormulaObject;
	}

	// Properties -------------------------------------------------------------------------------
	public OutputFieldFormulaObject OutputFieldFormulaObject
	{
		get
		{
			return this.outputFieldFormulaObject;
		}
	}

	public override void ReadXml(XmlReader reader)
	{
		// An empty element is skipped and leaves the object unchanged.
		reader.MoveToContent();
		if (!reader.IsEmptyElement)
		{
			// The version attribute is read before ReadStartElement moves past the start tag and
			// its attributes.
			ObjectXmlSerializer.ReadVersion(reader, OutputFieldFormulaRecord.Version);
			reader.ReadStartElement();
			// Child elements may come in any order; a repeated one overwrites the earlier value,
			// an absent one leaves the property unchanged, and an unknown name throws a syntax
			// exception.
			while (reader.IsStartElement())
			{
				string name = reader.Name;
				if (name == StringResolver.GetString(-997511652))
				{
					this.OutputFieldFormulaObject.Name = reader.ReadElementContentAsString();
				}
				else if (name == StringResolver.GetString(-997507515))
				{
					this.OutputFieldFormulaObject.Description = reader.ReadElementContentAsString();
				}
				else if (name == StringResolver.GetString(-997507384))
				{
					this.OutputFieldFormulaObject.Category = reader.ReadElementContentAsString();
				}
				else if (name == StringResolver.GetString(-997517824))
				{
					this.OutputFieldFormulaObject.Order = reader.ReadElementContentAsInt();
				}
				else if (name == StringResolver.GetString(-997506766))
				{
					this.OutputFieldFormulaObject.FormulaObject = this.ReadFormulaObject(reader);
				}
				else if (name == StringResolver.GetString(-997506723))
				{
					this.OutputFieldFormulaObject.IsEnabled = reader.ReadElementContentAsBoolean();
				}
				else
				{
					throw XmlHelper.CreateSyntaxException(reader);
				}
			}
			reader.ReadEndElement();
			return;
		}
		reader.Skip();
	}

	public override void WriteXml(XmlWriter writer)
	{
		// The attribute has to be written before any child element, which XmlWriter requires.
		// Element names match those in ReadXml, so the output reads back.
		writer.WriteAttributeString(StringResolver.GetString(-997511671), OutputFieldFormulaRecord.Version.ToString());
		writer.WriteElementString(StringResolver.GetString(-997511652), this.OutputFieldFormulaObject.Name);
		writer.WriteElementString(StringResolver.GetString(-997507515), this.OutputFieldFormulaObject.Description);
		writer.WriteElementString(StringResolver.GetString(-997507384), this.OutputFieldFormulaObject.Category);
		writer.WriteStartElement(StringResolver.GetString(-997517824));
		// Order and IsEnabled use typed WriteValue, matching ReadElementContentAsInt and
		// ReadElementContentAsBoolean in ReadXml.
		writer.WriteValue(this.OutputFieldFormulaObject.Order);
		writer.WriteEndElement();
		// The formula object goes through WriteFormulaObject, paired with ReadFormulaObject when
		// reading.
		this.WriteFormulaObject(writer, StringResolver.GetString(-997506766), this.OutputFieldFormulaObject.FormulaObject);
		writer.WriteStartElement(StringResolver.GetString(-997506723));
		writer.WriteValue(this.OutputFieldFormulaObject.IsEnabled);
		writer.WriteEndElement();
	}
}

public sealed class OpenForexTradeValidator2 : OpenMarginTradeRules<OpenForexTrade>
{
	// Constructors -------------------------------------------------------------------------

	public OpenForexTradeValidator2()
	{
		// Under FluentValidation, these rules run only when the named rule set is requested.
		base.RuleSet(StringResolver.GetString(-997508982), new Action(this.DefineOpenTradeRules));
	}

	// Methods -------------------------------------------------------------------------------
	private void DefineOpenTradeRules()
	{
		// A lot size of zero or below fails, and the error uses the resolved display name.
		base.RuleFor(x => x.LotSize).GreaterThan(0m).WithName(StringResolver.GetString(-997597102));
	}
}

public sealed class ForexTradeExpenseEditor : EditorViewModelBase<IComponentHost>
{
	// Fields -------------------------------------------------------------------------------
	private readonly IObjectRepository<TradeExpenseFormulaObject> repository;

	// Constructors -------------------------------------------------------------------------

	public ForexTradeExpenseEditor(IComponentHost host, ViewContext2 context, IObjectRepository<TradeExpenseFormulaObject> repository) : base(host, context, repository.GetUnitOfWorkProvider(), repository.DatabaseModelObjectCollection, ForexTradeExpenseEditor.CreateDefaultItem(repository))
	{
		this.repository = repository;
	}

	// Properties -------------------------------------------------------------------------------
	public override string Title
	{
		get
		{
			return StringResolver.GetString(-997544900);
		}
	}

	// Methods -------------------------------------------------------------------------------
	private static TradeExpenseFormulaObject CreateDefaultItem(IObjectRepository<TradeExpenseFormulaObject> repository)
	{
		// Lets the repository build a new object with no constructor arguments.
		return repository.CreateObject<TradeExpenseFormulaObject>(new object[0]);
	}
}

/// <summary>
/// The overload is chosen at compile time by the static type of the trade argument.
/// </summary>
public sealed class TradeValueCalculator
{	
	// Methods -------------------------------------------------------------------------------
	public static decimal CalculateValue(OpenFuturesTradeObject trade, decimal price, decimal quantity)
	{
		// Price divided by tick size gives a tick count, scaled by tick value and quantity. For
		// example, 100 / 0.25 = 400, and 400 × 12.5 × 2 = 10000. A zero tick size throws
		// DivideByZeroException.
		return price / trade.TickSize * trade.TickValue * quantity;
	}

	public static decimal CalculateValue(OpenForexTradeObject trade, decimal price, decimal quantity)
	{
		// For example, price 1.1, quantity 2 and lot size 100000 give 220000.
		return price * quantity * trade.LotSize;
	}

	public static decimal CalculateValue(OpenShareMarginTradeObject trade, decimal price, decimal quantity)
	{
		// Share margin trades ignore the trade object and use price times quantity.
		return price * quantity;
	}

	public static decimal CalculateValue(OpenShareTradeObject trade, decimal price, decimal quantity)
	{
		// Share trades also ignore the trade object; for example, price 50 and quantity 10 give
		// 500.
		return price * quantity;
	}
}
