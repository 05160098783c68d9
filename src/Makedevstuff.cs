/*
 * Provides WPF dialog helpers, attribute and comma-list parsing, an argument-to-parameter type
 * check, a validator for trust distribution records, and two immutable value wrappers.
 * ShowDialogOnStaThread hands a window factory and its parameter to a DialogWorker and runs it on
 * a new STA thread. It then blocks on Join and returns the window the worker stored.
 * ShowErrorDialog is one caller of that path. ParseList normalises spaces and delegates to
 * ParseDelimitedValues.
 */
using System;
using System.Linq;
using FluentValidation;

public static class StaWindowHelper
{
    /// <summary>
    /// Returns only after the dialog closes. The result holds the closed window, or stays
    /// ResultFactory.Empty() if CreateAndShow never reaches its assignment.
    /// </summary>
    public static OptionalValue<TWindow> ShowDialogOnStaThread<TParameter, TWindow>( Func<TParameter, TWindow> createWindow, TParameter parameter ) where TWindow : System.Windows.Window
    {
        // STA is required for WPF
        var worker = new DialogWorker<TParameter, TWindow>{Factory = createWindow, Window = ResultFactory.Empty()};
        var thread = new System.Threading.Thread(
            worker.CreateAndShow )
            {
                IsBackground = false,
            };
        // The apartment state must be set before Start, because the runtime rejects the change
        // once the thread is running.
        thread.SetApartmentState(System.Threading.ApartmentState.STA);
        // The parameter travels as object through the thread start and is cast back to TParameter
        // in CreateAndShow.
        thread.Start(parameter);
        // Reading worker.Window after Join sees the value written on the worker thread.
        thread.Join(); // We don't want to show the window as non-modal, so wait until it is closed
        return worker.Window;
    }

    public static void ShowErrorDialog( Exception exception )
    {
        // The returned window is discarded. The call still blocks until the user closes the error
        // dialog.
        ShowDialogOnStaThread(CreateErrorDialog, exception);
    }

    private static System.Windows.Window CreateErrorDialog( Exception exception ) => new Views.ErrorDialog(new ErrorReportModel(exception), null);

    /// <summary>
    /// Inherited attributes are searched too, and the first ViewNameAttribute found wins. On false,
    /// name is left as an empty string.
    /// </summary>
    public static bool TryGetLookupName( Type type, out string name )
    {
        var attributes = type.GetCustomAttributes(true);
        name = string.Empty;
        foreach (var attribute in attributes)
        {
            if (attribute is ViewNameAttribute viewName)
            {
                name = viewName.Name;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Trims the text and collapses runs of spaces, so " a ,  b " becomes "a , b" before
    /// ParseDelimitedValues makes it "a,b".
    /// </summary>
    public static string[] ParseList( string text ) => ParseDelimitedValues(System.Text.RegularExpressions.Regex.Replace(text.Trim(), @" +", " "));

    public static string[] ParseDelimitedValues( string text )
    {
        // Only the space character is removed, so tabs survive and count as item text.
        string compact = System.Text.RegularExpressions.Regex.Replace(text, "[ ]", string.Empty);
        var pattern = new System.Text.RegularExpressions.Regex(@"^([^,]+)(\,([^,]+))*$");
        // A failed match has length 0, so empty input also enters here. It then skips both the
        // split and the throw and returns an empty array.
        if (pattern.Match(compact).Length == compact.Length)
        {
            if (compact.Length > 0)
            {
                // Distinct keeps first occurrences in order, so "a,b,a" yields ["a","b"].
                var items = compact.Split(',');
                return items.Distinct().ToArray();
            }
        }

        if (compact.Length > 0)
        {
            // Reached for a non-empty string with an empty item, such as "a,,b" or "a,".
            throw new FormatException("[{b}] is not an appropriate for comma separated strings");
        }

        return new string[0];
    }
    
    /// <summary>
    /// A null argument passes only when allowNulls is set and the parameter type is a reference
    /// type. A Nullable&lt;T&gt; parameter is a value type, so null is rejected there. A non-null
    /// argument must agree with its parameter on both TypeNumericChecks results and must also be
    /// assignable to it.
    /// </summary>
    public static bool ArgumentsMatch( bool allowNulls, object[] arguments, Type[] parameterTypes )
    {
        if (arguments.Length != parameterTypes.Length)
        {
            return false;
        }

        for (int i = 0; i < arguments.Length; i++)
        {
            if (arguments[i] == null)
            {
                if (allowNulls)
                {
                    if (parameterTypes[i].IsValueType)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                var type = arguments[i].GetType();
                if (TypeNumericChecks.IsNumericType(parameterTypes[i]) != TypeNumericChecks.IsNumeric(arguments[i]))
                {
                    return false;
                }

                if (!parameterTypes[i].IsAssignableFrom(type))
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// The worker thread writes Window, and the calling thread reads it only after Join.
    /// </summary>
    private sealed class DialogWorker<T0, T1> where T1 : System.Windows.Window
    {
        public Func<T0, T1> Factory;
        public OptionalValue<T1> Window;

        internal void CreateAndShow( object parameter )
        {
            // An argument of the wrong type throws InvalidCastException on the worker thread.
            var window = Factory((T0)parameter);
            window.ShowDialog();
            // Set only once ShowDialog has returned, that is, once the window has closed.
            Window = window;
        }
    }
}

public static class TimeDefaults
{
    /// <summary>
    /// 500 milliseconds.
    /// </summary>
    public static readonly TimeSpan DefaultDelay = new TimeSpan(0, 0, 0, 0, 500);
}

public sealed class TrustDistributionValidator : FluentValidation.AbstractValidator<PortfolioManager.DatabaseModel.TrustDistributionObject>
{
    /// <summary>
    /// These rules run only when validation selects the "OtherIncome" rule set.
    /// </summary>
    public TrustDistributionValidator( ) => base.RuleSet("OtherIncome", new System.Action(AddOtherIncomeRules));

    private void AddOtherIncomeRules( )
    {
        base.RuleFor(i => i.StockTickerObject).NotNull().WithName("Stock");
        base.RuleFor(i => i.ExIncomeDate).InclusiveBetween(DateBounds.MinDate, DateBounds.MaxDate).WithName("Ex-Income Date");
        base.RuleFor(i => i.IncomePaymentDate).InclusiveBetween(DateBounds.MinDate, DateBounds.MaxDate).WithName("Payment Date");
        // A payment on the same date as the ex-income date passes.
        base.RuleFor(i => i.IncomePaymentDate).GreaterThanOrEqualTo(i => i.ExIncomeDate).WithMessage("Payment date should be on or after the Ex-Income Date");
        base.RuleFor(i => i.Quantity).GreaterThan(decimal.Zero).WithName("Quantity");
        base.RuleFor(i => i.RatePerUnit).GreaterThan(decimal.Zero).WithName("Rate/unit");
        base.RuleFor(i => i.TotalGrossDistribution).GreaterThan(decimal.Zero).WithName("Gross Distribution");
        base.RuleFor(i => i.TotalNetDistribution).GreaterThan(decimal.Zero).WithName("Net Distribution");
        // Equal gross and net values pass, and the earlier rules already require both to be above
        // zero.
        base.RuleFor(i => i.TotalGrossDistribution).GreaterThanOrEqualTo(i => i.TotalNetDistribution).WithMessage("The net distribution cannot be greater than the gross distribution");
        // Unlike the amounts above, these tax components may be zero.
        base.RuleFor(i => i.TaxAssessableIncome).GreaterThanOrEqualTo(decimal.Zero).WithName("Taxable");
        base.RuleFor(i => i.TaxDeferredIncome).GreaterThanOrEqualTo(decimal.Zero).WithName("Non-Taxable");
        base.RuleFor(i => i.CGTConcession).GreaterThanOrEqualTo(decimal.Zero).WithName("Concession");
        base.RuleFor(i => i.TotalTaxDeducted).GreaterThanOrEqualTo(decimal.Zero).WithName("Withheld");
        base.RuleFor(i => i.WithholdingTax).GreaterThanOrEqualTo(decimal.Zero).WithName("Withholding Tax");
    }
}

/// <summary>
/// An immutable wrapper whose equality and hash depend only on the wrapped value, compared with the
/// default comparer. Two wrappers holding null are equal.
/// </summary>
internal sealed class TimeZoneSelection<T0>
{
    [System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never )]
    private readonly T0 selectedTimeZoneInfo;

    [System.Diagnostics.DebuggerHidden]
    public TimeZoneSelection( T0 selectedTimeZoneInfo ) => this.selectedTimeZoneInfo = selectedTimeZoneInfo;

    public T0 SelectedTimeZoneInfo => selectedTimeZoneInfo;

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals( object obj )
    {
        var other = obj as TimeZoneSelection<T0>;
        if (other == null)
        {
            return false;
        }

        return System.Collections.Generic.EqualityComparer<T0>.Default.Equals(selectedTimeZoneInfo, other.selectedTimeZoneInfo);
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode( ) => -2013592995 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(selectedTimeZoneInfo);

    [System.Diagnostics.DebuggerHidden]
    public override string ToString( ) => string.Format(null, "SelectedTimeZoneInfo = {0}", new object[] { selectedTimeZoneInfo == null
        ? null
        : selectedTimeZoneInfo.ToString() });
}

/// <summary>
/// Same value-equality wrapper pattern as TimeZoneSelection, with a different hash constant and
/// ToString label.
/// </summary>
internal sealed class SingleValueHolder<T0>
{
    [System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never )]
    private readonly T0 value;

    [System.Diagnostics.DebuggerHidden]
    public SingleValueHolder( T0 value ) => this.value = value;

    public T0 Value => value;

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals( object obj )
    {
        // The as cast also makes a wrapper of a different T0 unequal, even when the values match.
        var other = obj as SingleValueHolder<T0>;
        if (other == null)
        {
            return false;
        }

        return System.Collections.Generic.EqualityComparer<T0>.Default.Equals(value, other.value);
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode( ) => -719400954 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(value);

    [System.Diagnostics.DebuggerHidden]
    public override string ToString( ) => string.Format(null, "currentNode = {0}", new object[] { value == null
        ? null
        : value.ToString() });
}
