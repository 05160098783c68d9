using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// The kinds of value the formula engine works with. Adapters is the kind a number object wraps,
/// Formula the kind a boolean object wraps (see TickerSelection and ResultProvider).
/// </summary>
public enum DataKind
{
    None,
    Undefined,
    Null,
    Boolean,
    String,
    Number,
    Decimal,
    Object,
    Adapters = Number,
    Formula = Boolean
}

/// <summary>
/// One value of the formula engine: undefined, null, a boolean, a string, a double, a decimal or a
/// script object. Undefined and null are single shared instances.
/// </summary>
public sealed class FormulaValue : IEquatable<FormulaValue>
{
    public static readonly FormulaValue Undefined = new FormulaValue(DataKind.Undefined);
    public static readonly FormulaValue Default = Undefined;
    public static readonly FormulaValue Null = new FormulaValue(DataKind.Null);
    public static readonly FormulaValue True = new FormulaValue(true);
    public static readonly FormulaValue False = new FormulaValue(false);

    private readonly DataKind kind;
    private readonly bool boolean;
    private readonly double number;
    private readonly decimal dec;
    private readonly object reference;

    private FormulaValue(DataKind kind)
    {
        this.kind = kind;
    }

    public FormulaValue(bool value)
    {
        kind = DataKind.Boolean;
        boolean = value;
    }

    public FormulaValue(double value)
    {
        kind = DataKind.Number;
        number = value;
    }

    public FormulaValue(decimal value)
    {
        kind = DataKind.Decimal;
        dec = value;
    }

    public FormulaValue(string value)
    {
        if (value == null)
        {
            kind = DataKind.Null;
            return;
        }

        kind = DataKind.String;
        reference = value;
    }

    public FormulaValue(ScriptObject value)
    {
        if (value == null)
        {
            kind = DataKind.Null;
            return;
        }

        kind = DataKind.Object;
        reference = value;
    }

    public DataKind GetKind() => kind;

    public bool IsUndefined() => kind == DataKind.Undefined;
    public bool IsNull() => kind == DataKind.Null;
    public bool IsNullOrUndefined() => IsNull() || IsUndefined();
    public bool IsBoolean() => kind == DataKind.Boolean;
    public bool IsString() => kind == DataKind.String;
    public bool IsText() => kind == DataKind.String;
    public bool IsNumber() => kind == DataKind.Number;
    public bool IsDouble() => kind == DataKind.Number;
    public bool IsDecimal() => kind == DataKind.Decimal;
    public bool IsObject() => kind == DataKind.Object;
    public bool IsPrimitive() => kind != DataKind.Object && kind != DataKind.None;

    /// <summary>True only for the boolean true.</summary>
    public bool IsTrue() => kind == DataKind.Boolean && boolean;

    /// <summary>An error object made by one of the engine's error functions.</summary>
    public bool IsError() => reference is ErrorObject;

    public bool ToBoolean() => ValueConverter2.ToBoolean(this);

    public bool GetBoolean()
    {
        if (kind != DataKind.Boolean) throw new ArgumentException("The value is not a boolean");
        return boolean;
    }

    public string GetText()
    {
        if (kind != DataKind.String) throw new ArgumentException("The value is not a string");
        return (string)reference;
    }

    public string AsString() => GetText();

    public double GetDouble()
    {
        if (kind != DataKind.Number) throw new ArgumentException("The value is not a number");
        return number;
    }

    public double AsNumber() => GetDouble();

    public decimal AsDecimal() => GetDecimal();
    public double AsDouble() => GetDouble();
    public bool IsNumeric() => kind == DataKind.Number || kind == DataKind.Decimal;
    public bool AsBoolean() => GetBoolean();
    public bool IsArray() => reference is FunctionBuilder;

    public decimal GetDecimal()
    {
        if (kind != DataKind.Decimal) throw new ArgumentException("The value is not a decimal");
        return dec;
    }

    public ScriptObject AsObject()
    {
        if (kind != DataKind.Object) throw new ArgumentException("The value is not an object");
        return (ScriptObject)reference;
    }

    /// <summary>The object as a T, or null when the value is no object or no T.</summary>
    public T As<T>() where T : class => reference as T;

    /// <summary>
    /// As As&lt;T&gt;(); when the value is no T the handler is called with the value and null is
    /// returned.
    /// </summary>
    public T As<T>(Action<FormulaValue> otherwise) where T : class
    {
        T result = reference as T;
        if (result == null && otherwise != null)
        {
            otherwise(this);
        }

        return result;
    }

    public bool Is<T>() where T : class => reference is T;

    public T TryCast<T>(Action<FormulaValue> otherwise = null) where T : class => As<T>(otherwise);

    public bool IsDefined() => !IsUndefined();
    public T OnValue<T>(Action<FormulaValue> otherwise) where T : class => As<T>(otherwise);
    public bool IsEmpty() => IsUndefined();
    public decimal ToDecimal() => ValueConverter2.ToDecimal(this);

    /// <summary>The error messages of an error object (empty for other values).</summary>
    internal FormulaErrorList GetErrorList() => new FormulaErrorList(reference as ErrorObject);

    /// <summary>
    /// The plain .NET value: null, bool, string, double, decimal, the wrapped object of a CLR
    /// wrapper, or the script object itself.
    /// </summary>
    public object GetValue()
    {
        switch (kind)
        {
            case DataKind.Boolean: return boolean;
            case DataKind.String: return reference;
            case DataKind.Number: return number;
            case DataKind.Decimal: return dec;
            case DataKind.Object:
                IObjectProvider wrapper = reference as IObjectProvider;
                if (wrapper != null) return wrapper.GetContext();
                IPortfolioSource primitive = reference as IPortfolioSource;
                if (primitive != null && primitive.GetPositionSummary() != (FormulaValue)null) return primitive.GetPositionSummary().GetValue();
                FunctionBuilder array = reference as FunctionBuilder;
                if (array != null) return array.GetItems().Select(item => item.GetValue()).ToArray();
                PrimitiveObject held = reference as PrimitiveObject;
                if (held != null) return held.GetPrimitive().GetValue();
                return reference;
            default: return null;
        }
    }

    public object ToObject() => GetValue();

    /// <summary>Turns a .NET value into a formula value; other objects are wrapped for member access.</summary>
    public static FormulaValue FromObject(FormulaEngine engine, object value)
    {
        if (value is FunctionBuilder) return new FormulaValue((ScriptObject)value);
        if (value == null) return Null;
        FormulaValue formulaValue = value as FormulaValue;
        if (formulaValue != null) return formulaValue;
        ScriptObject scriptObject = value as ScriptObject;
        if (scriptObject != null) return new FormulaValue(scriptObject);

        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Boolean: return (bool)value;
            case TypeCode.String: return (string)value;
            case TypeCode.Char: return value.ToString();
            case TypeCode.Decimal: return (decimal)value;
            case TypeCode.Double: return (double)value;
            case TypeCode.Single:
            case TypeCode.Byte:
            case TypeCode.SByte:
            case TypeCode.Int16:
            case TypeCode.UInt16:
            case TypeCode.Int32:
            case TypeCode.UInt32:
            case TypeCode.Int64:
            case TypeCode.UInt64:
                // Enum values become their numbers, as ReflectedType gives enum names.
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        Delegate function = value as Delegate;
        if (function != null) return new FormulaValue(new DelegateFunction(engine, function));

        return new FormulaValue(new ListElement(engine, value));
    }

    public static FormulaValue Create(FormulaEngine engine, object value) => FromObject(engine, value);

    /// <summary>An error object for a .NET exception caught while a formula ran.</summary>
    public static FormulaValue FromException(FormulaEngine engine, Exception exception)
    {
        return new FormulaValue(new ErrorObject(engine, exception.Message));
    }

    public static implicit operator FormulaValue(bool value) => value ? True : False;
    public static implicit operator FormulaValue(double value) => new FormulaValue(value);
    public static implicit operator FormulaValue(decimal value) => new FormulaValue(value);
    public static implicit operator FormulaValue(int value) => new FormulaValue((double)value);
    public static implicit operator FormulaValue(uint value) => new FormulaValue((double)value);
    public static implicit operator FormulaValue(string value) => new FormulaValue(value);
    public static implicit operator FormulaValue(ScriptObject value) => new FormulaValue(value);

    public static bool operator ==(FormulaValue left, FormulaValue right)
    {
        if (ReferenceEquals(left, right)) return true;
        if (ReferenceEquals(left, null) || ReferenceEquals(right, null)) return false;
        return left.Equals(right);
    }

    public static bool operator !=(FormulaValue left, FormulaValue right) => !(left == right);

    public bool Equals(FormulaValue other)
    {
        if (ReferenceEquals(other, null) || other.kind != kind) return false;
        switch (kind)
        {
            case DataKind.Boolean: return boolean == other.boolean;
            case DataKind.Number: return number.Equals(other.number);
            case DataKind.Decimal: return dec == other.dec;
            case DataKind.String: return (string)reference == (string)other.reference;
            case DataKind.Object: return ReferenceEquals(reference, other.reference);
            default: return true;
        }
    }

    public override bool Equals(object obj) => Equals(obj as FormulaValue);

    public override int GetHashCode()
    {
        switch (kind)
        {
            case DataKind.Boolean: return boolean.GetHashCode();
            case DataKind.Number: return number.GetHashCode();
            case DataKind.Decimal: return dec.GetHashCode();
            case DataKind.String:
            case DataKind.Object: return reference.GetHashCode();
            default: return (int)kind;
        }
    }

    public override string ToString()
    {
        switch (kind)
        {
            case DataKind.Undefined: return "undefined";
            case DataKind.Null: return "null";
            case DataKind.Object: return reference.ToString();
            default: return ValueConverter2.ToText(this);
        }
    }
}

/// <summary>The messages of an error object, joined for a report.</summary>
internal sealed class FormulaErrorList
{
    private readonly List<string> messages = new List<string>();

    public FormulaErrorList(ErrorObject error)
    {
        if (error != null && error.GetMessage() != null)
        {
            messages.Add(error.GetMessage());
        }
    }

    public FormulaValue Join(string separator) => string.Join(separator, messages);
}
