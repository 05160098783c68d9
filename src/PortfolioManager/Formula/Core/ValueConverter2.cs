using System;
using System.Globalization;

/// <summary>The kind a conversion to a primitive value prefers.</summary>
public enum ConversionHint
{
    None,
    Default = None,
    Number,
    String
}

/// <summary>
/// The conversions of the formula engine between its values: to boolean, number, decimal, text,
/// integer and object.
/// </summary>
internal static class ValueConverter2
{
    public static bool IsTruthy(FormulaValue value) => ToBoolean(value);

    public static bool ToBoolean(FormulaValue value)
    {
        switch (value.GetKind())
        {
            case DataKind.Boolean: return value.GetBoolean();
            case DataKind.Number:
                double number = value.GetDouble();
                return !(number.Equals(0d) || double.IsNaN(number));
            case DataKind.Decimal: return value.GetDecimal() != 0m;
            case DataKind.String: return value.GetText().Length != 0;
            case DataKind.Object: return true;
            default: return false;
        }
    }

    public static double ToNumber(FormulaValue value)
    {
        switch (value.GetKind())
        {
            case DataKind.Boolean: return value.GetBoolean() ? 1d : 0d;
            case DataKind.Number: return value.GetDouble();
            case DataKind.Decimal: return (double)value.GetDecimal();
            case DataKind.String: return ParseNumber(value.GetText());
            case DataKind.Null: return 0d;
            case DataKind.Object: return ToNumber(ToPrimitive(value, ConversionHint.Number));
            default: return double.NaN;
        }
    }

    public static double ToDouble(FormulaValue value) => ToNumber(value);

    private static double ParseNumber(string text)
    {
        string trimmed = text.Trim();
        if (trimmed.Length == 0) return 0d;
        if (trimmed.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
        {
            long hex;
            return long.TryParse(trimmed.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out hex) ? hex : double.NaN;
        }

        switch (trimmed)
        {
            case "Infinity":
            case "+Infinity": return double.PositiveInfinity;
            case "-Infinity": return double.NegativeInfinity;
        }

        double result;
        if (double.TryParse(trimmed, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out result))
        {
            return result;
        }

        return double.NaN;
    }

    /// <summary>
    /// A decimal for a value; a number that does not fit a decimal (NaN, infinity) throws
    /// OverflowException.
    /// </summary>
    public static decimal ToDecimal(FormulaValue value)
    {
        switch (value.GetKind())
        {
            case DataKind.Decimal: return value.GetDecimal();
            case DataKind.Number: return (decimal)value.GetDouble();
            case DataKind.Boolean: return value.GetBoolean() ? 1m : 0m;
            case DataKind.Null: return 0m;
            case DataKind.String:
                decimal parsed;
                if (decimal.TryParse(value.GetText().Trim(), NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out parsed))
                {
                    return parsed;
                }

                return (decimal)ToNumber(value);
            case DataKind.Object: return ToDecimal(ToPrimitive(value, ConversionHint.Number));
            default: throw new OverflowException("The value is not a number.");
        }
    }

    public static double ToInteger(FormulaValue value)
    {
        double number = ToNumber(value);
        if (double.IsNaN(number)) return 0d;
        if (number.Equals(0d) || double.IsInfinity(number)) return number;
        return Math.Truncate(number);
    }

    public static int ToInt32(FormulaValue value) => unchecked((int)ToUInt32(value));

    public static uint ToUInt32(FormulaValue value)
    {
        double number = ToNumber(value);
        if (double.IsNaN(number) || double.IsInfinity(number) || number.Equals(0d)) return 0;
        double truncated = Math.Truncate(number) % 4294967296d;
        if (truncated < 0) truncated += 4294967296d;
        return (uint)truncated;
    }

    public static uint ToUint32(FormulaValue value) => ToUInt32(value);
    public static uint ConvertToUInt32(FormulaValue value) => ToUInt32(value);
    public static ushort ToUInt16(FormulaValue value) => unchecked((ushort)ToUInt32(value));

    /// <summary>The text of a value.</summary>
    public static string ToText(FormulaValue value)
    {
        switch (value.GetKind())
        {
            case DataKind.String: return value.GetText();
            case DataKind.Boolean: return value.GetBoolean() ? "true" : "false";
            case DataKind.Number: return NumberToText(value.GetDouble());
            case DataKind.Decimal: return value.GetDecimal().ToString(CultureInfo.InvariantCulture);
            case DataKind.Null: return "null";
            case DataKind.Object: return ToText(ToPrimitive(value, ConversionHint.String));
            default: return "undefined";
        }
    }

    public static string ToStringValue(FormulaValue value) => ToText(value);
    public static string ToString(FormulaValue value) => ToText(value);
    public static string ConvertToString(FormulaValue value) => ToText(value);

    private static string NumberToText(double number)
    {
        if (double.IsNaN(number)) return "NaN";
        if (double.IsPositiveInfinity(number)) return "Infinity";
        if (double.IsNegativeInfinity(number)) return "-Infinity";
        if (number.Equals(0d)) return "0";
        return number.ToString("R", CultureInfo.InvariantCulture).Replace("E+", "e+").Replace("E-", "e-");
    }

    /// <summary>A primitive for a value: objects give their default value, others themselves.</summary>
    public static FormulaValue ToPrimitive(FormulaValue value, ConversionHint hint)
    {
        if (!value.IsObject()) return value;

        // A wrapped .NET object stands for its own text.
        IObjectProvider wrapper = value.As<IObjectProvider>();
        if (wrapper != null && wrapper.GetContext() != null)
        {
            IFormattable formattable = wrapper.GetContext() as IFormattable;
            return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : wrapper.GetContext().ToString();
        }

        return value.AsObject().GetDefaultValue(hint);
    }

    /// <summary>The kind of a value's primitive.</summary>
    public static DataKind GetPrimitiveKind(FormulaValue value)
    {
        return ToPrimitive(value, ConversionHint.None).GetKind();
    }

    /// <summary>Throws a type error for undefined and null, which have no members.</summary>
    public static void Validate(FormulaEngine engine, FormulaValue value)
    {
        if (value.IsUndefined() || value.IsNull())
        {
            throw new ValidationFailedException(engine.GetTypeError());
        }
    }

    /// <summary>The object of a value: primitives are wrapped, undefined and null throw a type error.</summary>
    public static ScriptObject ToScriptObject(FormulaEngine engine, FormulaValue value)
    {
        if (value.IsObject()) return value.AsObject();
        Validate(engine, value);
        return new PrimitiveObject(engine, value);
    }

    public static ScriptObject ToObject(FormulaEngine engine, FormulaValue value) => ToScriptObject(engine, value);
}

/// <summary>A boolean, number, decimal or string held as an object; it converts back to its value.</summary>
internal sealed class PrimitiveObject : ScriptObject
{
    private readonly FormulaValue value;

    public PrimitiveObject(FormulaEngine engine, FormulaValue value)
        : base(engine)
    {
        this.value = value;
        SetExtensible(true);
    }

    public FormulaValue GetPrimitive() => value;

    public override FormulaValue GetDefaultValue(ConversionHint hint) => value;
}
