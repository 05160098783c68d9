using System;
using System.Linq;
using FluentValidation;

public static class StaWindowHelper
{
    public static OptionalValue<TWindow> ShowDialogOnStaThread<TParameter, TWindow>( Func<TParameter, TWindow> a, TParameter b ) where TWindow : System.Windows.Window
    {
        // STA is required for WPF
        var o = new DialogWorker<TParameter, TWindow>{Factory = a, Window = ResultFactory.Empty()};
        var t = new System.Threading.Thread(
            o.CreateAndShow )
            {
                IsBackground = false,
            };
        t.SetApartmentState(System.Threading.ApartmentState.STA);
        t.Start(b);
        // Join blocks the calling thread until the dialog closes, so every call waits for the
        // user.
        t.Join(); // We don't want to show the window as non-modal, so wait until it is closed
        var @ref = o.Window;
        return @ref;
    }

    public static void ShowErrorDialog( Exception a )
    {
        var @out = ShowDialogOnStaThread(CreateErrorDialog, a);
    }

    private static System.Windows.Window CreateErrorDialog( Exception a ) => new Views.ErrorDialog(new ErrorReportModel(a), null);

    public static bool TryGetLookupName( Type a, out string b )
    {
        // Inherited attributes are included, and the first ViewNameAttribute found wins.
        var c = a.GetCustomAttributes(true);
        // The name stays empty whenever false is returned.
        b = string.Empty;
        foreach (var attribute in c)
        {
            if (attribute is ViewNameAttribute @as)
            {
                b = @as.Name;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Input is trimmed and runs of spaces are collapsed to one. A null string throws here.
    /// </summary>
    public static string[] ParseList( string a ) => ParseDelimitedValues(System.Text.RegularExpressions.Regex.Replace(a.Trim(), @" +", " "));

    public static string[] ParseDelimitedValues( string a )
    {
        // Every space is removed, so "a, b" and "a,b" give the same items.
        string b = System.Text.RegularExpressions.Regex.Replace(a, "[ ]", string.Empty);
        var c = new System.Text.RegularExpressions.Regex(@"^([^,]+)(\,([^,]+))*$");
        if (c.Match(b).Length == b.Length)
        {
            if (b.Length > 0)
            {
                var @string = b.Split(',');
                // Duplicates are dropped, and the first occurrence keeps its position.
                var @out = @string.Distinct().ToArray();
                return @out;
            }
        }

        if (b.Length > 0)
        {
            throw new FormatException("[{b}] is not an appropriate for comma separated strings");
        }

        // Empty or all-space input gives an empty array rather than an error.
        return new string[0];
    }
    
    public static bool ArgumentsMatch( bool a, object[] b, Type[] c )
    {
        // A count mismatch fails at once. Two empty arrays match.
        if (b.Length != c.Length)
        {
            return false;
        }

        for (int i = 0; i < b.Length; i++)
        {
            if (b[i] == null)
            {
                // A null argument fits only when nulls are allowed and the parameter is not a
                // value type.
                if (a)
                {
                    if (c[i].IsValueType)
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
                var type = b[i].GetType();
                // Numeric and non-numeric must agree both ways. A numeric argument is rejected for
                // a non-numeric parameter even when the assignment would succeed.
                if (TypeNumericChecks.IsNumericType(c[i]) != TypeNumericChecks.IsNumeric(b[i]))
                {
                    return false;
                }

                if (!c[i].IsAssignableFrom(type))
                {
                    return false;
                }
            }
        }

        return true;
    }

    private sealed class DialogWorker<T0, T1> where T1 : System.Windows.Window
    {
        public Func<T0, T1> Factory;
        public OptionalValue<T1> Window;

        internal void CreateAndShow( object i )
        {
            var t = Factory((T0)i);
            t.ShowDialog();
            // This is set only after ShowDialog returns. Until then the result holds the empty
            // value it started with.
            Window = t;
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
    public TrustDistributionValidator( ) => base.RuleSet("OtherIncome", new System.Action(AddOtherIncomeRules));

    private void AddOtherIncomeRules( )
    {
        // These rules belong only to the "OtherIncome" rule set, so validating without naming that
        // set runs none of them.
        base.RuleFor(i => i.StockTickerObject).NotNull().WithName("Stock");
        base.RuleFor(i => i.ExIncomeDate).InclusiveBetween(DateBounds.MinDate, DateBounds.MaxDate).WithName("Ex-Income Date");
        base.RuleFor(i => i.IncomePaymentDate).InclusiveBetween(DateBounds.MinDate, DateBounds.MaxDate).WithName("Payment Date");
        // Equal dates pass. A payment on the ex-income date is accepted.
        base.RuleFor(i => i.IncomePaymentDate).GreaterThanOrEqualTo(i => i.ExIncomeDate).WithMessage("Payment date should be on or after the Ex-Income Date");
        base.RuleFor(i => i.Quantity).GreaterThan(decimal.Zero).WithName("Quantity");
        base.RuleFor(i => i.RatePerUnit).GreaterThan(decimal.Zero).WithName("Rate/unit");
        base.RuleFor(i => i.TotalGrossDistribution).GreaterThan(decimal.Zero).WithName("Gross Distribution");
        base.RuleFor(i => i.TotalNetDistribution).GreaterThan(decimal.Zero).WithName("Net Distribution");
        // Gross may equal net, for example 100 gross and 100 net with nothing withheld.
        var @out = base.RuleFor(i => i.TotalGrossDistribution);
        @out.GreaterThanOrEqualTo(i => i.TotalNetDistribution).WithMessage("The net distribution cannot be greater than the gross distribution");
        // The tax components may be zero, unlike the amounts above, which must be strictly
        // positive.
        base.RuleFor(i => i.TaxAssessableIncome).GreaterThanOrEqualTo(decimal.Zero).WithName("Taxable");
        base.RuleFor(i => i.TaxDeferredIncome).GreaterThanOrEqualTo(decimal.Zero).WithName("Non-Taxable");
        base.RuleFor(i => i.CGTConcession).GreaterThanOrEqualTo(decimal.Zero).WithName("Concession");
        base.RuleFor(i => i.TotalTaxDeducted).GreaterThanOrEqualTo(decimal.Zero).WithName("Withheld");
        base.RuleFor(i => i.WithholdingTax).GreaterThanOrEqualTo(decimal.Zero).WithName("Withholding Tax");
    }
}

internal sealed class TimeZoneSelection<T0>
{
    [System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never )]
    private readonly T0 selectedTimeZoneInfo;

    [System.Diagnostics.DebuggerHidden]
    public TimeZoneSelection( T0 a ) => selectedTimeZoneInfo = a;

    public T0 SelectedTimeZoneInfo => selectedTimeZoneInfo;

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals( object a )
    {
        // The other object must be exactly this generic type with the same type argument. Anything
        // else, including null, is not equal.
        var b = a as TimeZoneSelection<T0>;
        if (b == null)
        {
            return false;
        }

        return System.Collections.Generic.EqualityComparer<T0>.Default.Equals(selectedTimeZoneInfo, b.selectedTimeZoneInfo);
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode( ) => -2013592995 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(selectedTimeZoneInfo);

    [System.Diagnostics.DebuggerHidden]
    public override string ToString( ) => string.Format(null, "SelectedTimeZoneInfo = {0}", new object[] { selectedTimeZoneInfo == null
        ? null
        : selectedTimeZoneInfo.ToString() });
}

internal sealed class SingleValueHolder<T0>
{
    [System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never )]
    private readonly T0 value;

    [System.Diagnostics.DebuggerHidden]
    public SingleValueHolder( T0 a ) => value = a;

    public T0 Value => value;

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals( object a )
    {
        // Equality depends only on the held value, compared with the default comparer for that
        // type.
        var b = a as SingleValueHolder<T0>;
        if (b == null)
        {
            return false;
        }

        return System.Collections.Generic.EqualityComparer<T0>.Default.Equals(value, b.value);
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode( ) => -719400954 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(value);

    [System.Diagnostics.DebuggerHidden]
    public override string ToString( ) => string.Format(null, "currentNode = {0}", new object[] { value == null
        ? null
        : value.ToString() });
}
