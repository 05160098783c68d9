using System;
using System.Linq;

/// <summary>Dates of the formula engine count milliseconds from the Unix epoch.</summary>
internal static class DateHelper
{
    public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
}

/// <summary>The readable name of a .NET type for formula variables: generic arguments spelled out.</summary>
internal static class TypeNameMap
{
    public static string GetTypeName(Type type)
    {
        Type underlying = Nullable.GetUnderlyingType(type);
        if (underlying != null)
        {
            return GetTypeName(underlying) + "?";
        }

        if (!type.IsGenericType)
        {
            return type.Name;
        }

        string name = type.Name;
        int tick = name.IndexOf('`');
        if (tick >= 0)
        {
            name = name.Substring(0, tick);
        }

        return name + "<" + string.Join(", ", type.GetGenericArguments().Select(GetTypeName)) + ">";
    }
}

/// <summary>The global functions of the formula engine that other built-ins call.</summary>
internal static class GlobalFunctions
{
    /// <summary>Whether the first argument is a finite number.</summary>
    public static FormulaValue IsFinite(FormulaValue thisObject, FormulaValue[] arguments)
    {
        if (arguments.Length != 1)
        {
            return false;
        }

        double number = ValueConverter2.ToNumber(arguments[0]);
        return !double.IsNaN(number) && !double.IsInfinity(number);
    }
}

/// <summary>
/// A binding whose value is read and written through delegates (the arguments object mirrors the
/// named parameters with it).
/// </summary>
internal sealed class LazyBinding : BindingBase
{
    private readonly Func<FormulaValue, FormulaValue> read;
    private readonly Action<FormulaValue, FormulaValue> write;

    public LazyBinding(FormulaEngine engine, Func<FormulaValue, FormulaValue> read, Action<FormulaValue, FormulaValue> write)
    {
        this.read = read;
        this.write = write;
        SetCanWrite(true);
    }

    public override FormulaValue Value
    {
        get { return read(FormulaValue.Undefined); }
        set { write(FormulaValue.Undefined, value); }
    }
}
