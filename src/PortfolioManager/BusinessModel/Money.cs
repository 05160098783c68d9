/*
 * Money holds an amount as a nullable decimal tagged with a currency, and a missing amount stands
 * for an unknown value that carries through every calculation. The arithmetic operators combine
 * Money with another Money or with int, long, double or decimal, and each returns a new instance,
 * so a missing operand gives a missing result. Doubles pass through NullableDecimalConverter and
 * divisions go to DecimalMath.SafeDivideNullable, so their missing results carry through the same
 * way. When two Money values meet, the result keeps the currency only if both codes match, and
 * otherwise it gets Currency.Undefined. Formatting follows the currency's display precision and
 * culture, while equality, hashing and ordering look at the currency first and the amount second,
 * treating a missing amount as distinct from zero.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.BusinessModel
{
    /// <summary>
    /// The type is sealed and both fields are readonly, so an instance never changes after
    /// construction, and every operator builds a new Money instead of altering an operand.
    /// </summary>
    public sealed class Money : IEquatable<Money>, IEqualityComparer<Money>, IComparer<Money>, IComparable<Money>
    {
        /// <summary>
        /// The currency never changes after construction, and it decides formatting, equality and
        /// ordering along with the amount.
        /// </summary>
        private readonly Currency _currency;
        /// <summary>
        /// A null amount means the value is unknown, which is different from zero; the predicates,
        /// operators, conversions and comparisons below each handle it explicitly.
        /// </summary>
        private readonly decimal? _amount;

        public Money(CurrencyObject currencyObject, decimal? value)
        {
            // The database record is wrapped in a new Currency here, so callers holding a
            // CurrencyObject need no conversion of their own.
            _currency = new Currency(currencyObject);
            _amount = value;
        }

        /// <summary>
        /// The currency is stored as given and the value may be null, which creates a missing
        /// amount.
        /// </summary>
        public Money(Currency currency, decimal? value)
        {
            _currency = currency;
            _amount = value;
        }

        /// <summary>
        /// A zero amount in the given currency, the starting point of running totals.
        /// </summary>
        public Money(Currency currency) : this(currency, decimal.Zero)
        {
        }

        /// <summary>
        /// A copy of another amount, currency and value alike.
        /// </summary>
        public Money(Money money) : this(money.Currency, money.Value)
        {
        }

        public Currency Currency
        {
            get { return _currency; }
        }

        public decimal? Value
        {
            get { return _amount; }
        }

        /// <summary>
        /// This is computed on each read through Format, so it always matches the current currency
        /// precision and culture; a missing amount gives an empty string.
        /// </summary>
        public string FormattedValue
        {
            get { return Format(); }
        }

        /// <summary>
        /// A missing amount is reported as neither positive, negative nor zero. Exactly one of
        /// IsPositive, IsNegative, IsZero and IsNaN holds for any instance.
        /// </summary>
        public bool IsPositive
        {
            get
            {
                decimal? value = Value;
                if (!value.HasValue)
                {
                    return false;
                }

                if (value > decimal.Zero)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool IsNegative
        {
            get
            {
                decimal? value = Value;
                if (!value.HasValue)
                {
                    return false;
                }

                if (value < decimal.Zero)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The comparison is numeric, so 0.00 counts as zero; a missing amount returns false, which
        /// keeps it apart from an actual zero.
        /// </summary>
        public bool IsZero
        {
            get
            {
                decimal? value = Value;
                if (!value.HasValue)
                {
                    return false;
                }

                if (value == decimal.Zero)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// This is true only when the amount is missing, not for a decimal NaN, since decimal has
        /// no such value.
        /// </summary>
        public bool IsNaN
        {
            get { return (Value.HasValue == false); }
        }

        public static bool operator >(Money m1, double m2)
        {
            decimal? d1 = m1.Value;
            decimal? d2 = NullableDecimalConverter.TryToNullableDecimal(m2);

            // Lifted comparison on nullable decimals gives false if either side is null, so a
            // missing amount, or a double the converter cannot turn into a decimal, makes both >
            // and < false.
            return (d1 > d2);
        }

        public static bool operator <(Money m1, double m2)
        {
            decimal? d1 = m1.Value;
            decimal? d2 = NullableDecimalConverter.TryToNullableDecimal(m2);

            return (d1 < d2);
        }

        /// <summary>
        /// The product of two amounts keeps the shared currency only when both currency codes
        /// match, as decided by GetCommonCurrency.
        /// </summary>
        public static Money operator *(Money m1, Money m2)
        {
            Currency localCurrency = GetCommonCurrency(m1, m2);

            decimal? d1 = m1.Value;
            decimal? d2 = m2.Value;

            decimal? d3 = null;
            // Both values must be present; if either is missing, d3 stays null and the result is a
            // missing amount in localCurrency.
            if (d1.HasValue && d2.HasValue)
            {
                d3 = d1.Value * d2.Value;
            }

            Money m3 = new Money(localCurrency, d3);
            return m3;
        }

        public static Money operator *(Money m1, int m2)
        {
            Currency localCurrency = m1.Currency;

            decimal? d1 = m1.Value;
            // The int widens to decimal exactly, so only the Money side can make the result
            // missing. Decimal multiplication can still throw OverflowException for very large
            // products.
            decimal d2 = m2;

            decimal? d3 = null;
            if (d1.HasValue)
            {
                d3 = d1.Value * d2;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        /// <summary>
        /// This mirrors the Money * int operator so the scalar can appear on either side; it takes
        /// the currency from the Money operand.
        /// </summary>
        public static Money operator *(int m1, Money m2)
        {
            Currency localCurrency = m2.Currency;

            decimal d1 = m1;
            decimal? d2 = m2.Value;

            decimal? d3 = null;
            if (d2.HasValue)
            {
                d3 = d1 * d2.Value;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        public static Money operator *(Money m1, long m2)
        {
            Currency localCurrency = m1.Currency;

            decimal? d1 = m1.Value;
            decimal d2 = m2;

            decimal? d3 = null;
            if (d1.HasValue)
            {
                d3 = d1.Value * d2;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        public static Money operator *(long m1, Money m2)
        {
            Currency localCurrency = m2.Currency;

            decimal d1 = m1;
            decimal? d2 = m2.Value;

            decimal? d3 = null;
            if (d2.HasValue)
            {
                d3 = d1 * d2.Value;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        public static Money operator *(Money m1, double m2)
        {
            Currency localCurrency = m1.Currency;

            decimal? d1 = m1.Value;
            // The double goes through the converter, and if that yields no value the product below
            // is missing rather than zero.
            decimal? d2 = NullableDecimalConverter.TryToNullableDecimal(m2);

            decimal? d3 = null;
            // For example, an amount of 10 times 0.5 gives 5.0 in the same currency, while an
            // unconvertible double leaves d3 null.
            if (d1.HasValue && d2.HasValue)
            {
                d3 = d1.Value * d2.Value;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        /// <summary>
        /// This mirrors Money * double with the operands swapped; since multiplication commutes,
        /// the result matches.
        /// </summary>
        public static Money operator *(double m1, Money m2)
        {
            Currency localCurrency = m2.Currency;

            decimal? d1 = NullableDecimalConverter.TryToNullableDecimal(m1);
            decimal? d2 = m2.Value;

            decimal? d3 = null;
            if (d1.HasValue && d2.HasValue)
            {
                d3 = d1.Value * d2.Value;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        public static Money operator *(Money m1, decimal m2)
        {
            Currency localCurrency = m1.Currency;

            decimal? d1 = m1.Value;
            decimal d2 = m2;

            decimal? d3 = null;
            if (d1.HasValue)
            {
                d3 = d1.Value * d2;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        public static Money operator *(decimal m1, Money m2)
        {
            Currency localCurrency = m2.Currency;

            decimal d1 = m1;
            decimal? d2 = m2.Value;

            decimal? d3 = null;
            if (d2.HasValue)
            {
                d3 = d1 * d2.Value;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        public static Money operator /(Money m1, Money m2)
        {
            Currency localCurrency = GetCommonCurrency(m1, m2);

            // Missing values and zero divisors are left to DecimalMath.SafeDivideNullable, and its
            // nullable result becomes the amount as returned.
            Money m3 = new Money(localCurrency, DecimalMath.SafeDivideNullable(m1.Value, m2.Value));

            return m3;
        }

        /// <summary>
        /// The int divisor goes straight to SafeDivideNullable, so any zero-divisor handling comes
        /// from that helper, not from this operator.
        /// </summary>
        public static Money operator /(Money m1, int m2)
        {
            Currency localCurrency = m1.Currency;

            Money m3 = new Money(localCurrency, DecimalMath.SafeDivideNullable(m1.Value, m2));

            return m3;
        }

        /// <summary>
        /// Here the scalar is the dividend, so 10 / Money(4) computes 10 divided by 4 and takes the
        /// currency of the Money operand.
        /// </summary>
        public static Money operator /(int m1, Money m2)
        {
            Currency localCurrency = m2.Currency;

            Money m3 = new Money(localCurrency, DecimalMath.SafeDivideNullable(m1, m2.Value));

            return m3;
        }

        public static Money operator /(Money m1, long m2)
        {
            Currency localCurrency = m1.Currency;

            Money m3 = new Money(localCurrency, DecimalMath.SafeDivideNullable(m1.Value, m2));

            return m3;
        }

        public static Money operator /(long m1, Money m2)
        {
            Currency localCurrency = m2.Currency;

            Money m3 = new Money(localCurrency, DecimalMath.SafeDivideNullable(m1, m2.Value));

            return m3;
        }

        public static Money operator /(Money m1, double m2)
        {
            Currency localCurrency = m1.Currency;

            // The double divisor is converted first, and a conversion that yields no value reaches
            // SafeDivideNullable as null.
            Money m3 = new Money(localCurrency, DecimalMath.SafeDivideNullable(m1.Value, NullableDecimalConverter.TryToNullableDecimal(m2)));

            return m3;
        }

        public static Money operator /(double m1, Money m2)
        {
            Currency localCurrency = m2.Currency;

            Money m3 = new Money(localCurrency, DecimalMath.SafeDivideNullable(NullableDecimalConverter.TryToNullableDecimal(m1), m2.Value));

            return m3;
        }

        public static Money operator /(Money m1, decimal m2)
        {
            Currency localCurrency = m1.Currency;

            Money m3 = new Money(localCurrency, DecimalMath.SafeDivideNullable(m1.Value, m2));

            return m3;
        }

        /// <summary>
        /// The decimal is the dividend and the Money amount the divisor; the currency comes from
        /// the Money operand.
        /// </summary>
        public static Money operator /(decimal m1, Money m2)
        {
            Currency localCurrency = m2.Currency;

            Money m3 = new Money(localCurrency, DecimalMath.SafeDivideNullable(m1, m2.Value));

            return m3;
        }

        /// <summary>
        /// Adding a plain number treats it as being in the Money operand's currency; no conversion
        /// between currencies takes place.
        /// </summary>
        public static Money operator +(Money m1, int m2)
        {
            Currency localCurrency = m1.Currency;

            decimal? d1 = m1.Value;
            decimal d2 = m2;

            decimal? d3 = null;
            if (d1.HasValue)
            {
                // Only the Money side can be missing here, because an int always converts to
                // decimal. For example, 7.25 + 3 gives 10.25.
                d3 = d1.Value + d2;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        public static Money operator +(int m1, Money m2)
        {
            Currency localCurrency = m2.Currency;

            decimal d1 = m1;
            decimal? d2 = m2.Value;

            decimal? d3 = null;
            if (d2.HasValue)
            {
                d3 = d1 + d2.Value;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        public static Money operator +(Money m1, long m2)
        {
            Currency localCurrency = m1.Currency;

            decimal? d1 = m1.Value;
            decimal d2 = m2;

            decimal? d3 = null;
            if (d1.HasValue)
            {
                d3 = d1.Value + d2;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        public static Money operator +(long m1, Money m2)
        {
            Currency localCurrency = m2.Currency;

            decimal d1 = m1;
            decimal? d2 = m2.Value;

            decimal? d3 = null;
            if (d2.HasValue)
            {
                d3 = d1 + d2.Value;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        /// <summary>
        /// Both the amount and the converted double must be present, or the sum is missing.
        /// </summary>
        public static Money operator +(Money m1, double m2)
        {
            Currency localCurrency = m1.Currency;

            decimal? d1 = m1.Value;
            decimal? d2 = NullableDecimalConverter.TryToNullableDecimal(m2);

            decimal? d3 = null;
            if (d1.HasValue && d2.HasValue)
            {
                d3 = d1.Value + d2.Value;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        public static Money operator +(double m1, Money m2)
        {
            Currency localCurrency = m2.Currency;

            decimal? d1 = NullableDecimalConverter.TryToNullableDecimal(m1);
            decimal? d2 = m2.Value;

            decimal? d3 = null;
            if (d1.HasValue && d2.HasValue)
            {
                d3 = d1.Value + d2.Value;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        public static Money operator +(Money m1, decimal m2)
        {
            Currency localCurrency = m1.Currency;

            decimal? d1 = m1.Value;
            decimal d2 = m2;

            decimal? d3 = null;
            if (d1.HasValue)
            {
                d3 = d1.Value + d2;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        public static Money operator +(decimal m1, Money m2)
        {
            Currency localCurrency = m2.Currency;

            decimal d1 = m1;
            decimal? d2 = m2.Value;

            decimal? d3 = null;
            if (d2.HasValue)
            {
                d3 = d1 + d2.Value;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        /// <summary>
        /// Addition checks the currency code only through GetCommonCurrency, not the amounts. For
        /// example, 5 in one currency plus 3 in another gives 8 with Currency.Undefined.
        /// </summary>
        public static Money operator +(Money m1, Money m2)
        {
            // The currency is settled before the values are looked at, so a mismatch yields
            // Undefined even when both amounts are missing.
            Currency localCurrency = GetCommonCurrency(m1, m2);

            decimal? d1 = m1.Value;
            decimal? d2 = m2.Value;

            decimal? d3 = null;
            if (d1.HasValue && d2.HasValue)
            {
                d3 = d1.Value + d2.Value;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        /// <summary>
        /// Subtraction follows the same rule as addition for currency and missing values; the right
        /// operand is taken from the left.
        /// </summary>
        public static Money operator -(Money m1, Money m2)
        {
            Currency localCurrency = GetCommonCurrency(m1, m2);

            decimal? d1 = m1.Value;
            decimal? d2 = m2.Value;

            decimal? d3 = null;
            if (d1.HasValue && d2.HasValue)
            {
                d3 = d1.Value - d2.Value;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        public static Money operator -(Money m1, int m2)
        {
            Currency localCurrency = m1.Currency;

            decimal? d1 = m1.Value;
            decimal d2 = m2;

            decimal? d3 = null;
            if (d1.HasValue)
            {
                d3 = d1.Value - d2;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        /// <summary>
        /// The scalar is the minuend, so 10 - Money(3) gives 7 and keeps the currency of the Money
        /// operand.
        /// </summary>
        public static Money operator -(int m1, Money m2)
        {
            Currency localCurrency = m2.Currency;

            decimal d1 = m1;
            decimal? d2 = m2.Value;

            decimal? d3 = null;
            if (d2.HasValue)
            {
                // The result is negated relative to Money - int, so swapping the operands changes
                // its sign.
                d3 = d1 - d2.Value;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        public static Money operator -(Money m1, long m2)
        {
            Currency localCurrency = m1.Currency;

            decimal? d1 = m1.Value;
            decimal d2 = m2;

            decimal? d3 = null;
            if (d1.HasValue)
            {
                d3 = d1.Value - d2;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        public static Money operator -(long m1, Money m2)
        {
            Currency localCurrency = m2.Currency;

            decimal d1 = m1;
            decimal? d2 = m2.Value;

            decimal? d3 = null;
            if (d2.HasValue)
            {
                d3 = d1 - d2.Value;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        public static Money operator -(Money m1, double m2)
        {
            Currency localCurrency = m1.Currency;

            decimal? d1 = m1.Value;
            decimal? d2 = NullableDecimalConverter.TryToNullableDecimal(m2);

            decimal? d3 = null;
            if (d1.HasValue && d2.HasValue)
            {
                d3 = d1.Value - d2.Value;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        /// <summary>
        /// This mirrors Money - double with the operands swapped; an unconvertible double still
        /// gives a missing result.
        /// </summary>
        public static Money operator -(double m1, Money m2)
        {
            Currency localCurrency = m2.Currency;

            decimal? d1 = NullableDecimalConverter.TryToNullableDecimal(m1);
            decimal? d2 = m2.Value;

            decimal? d3 = null;
            if (d1.HasValue && d2.HasValue)
            {
                d3 = d1.Value - d2.Value;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        public static Money operator -(Money m1, decimal m2)
        {
            Currency localCurrency = m1.Currency;

            decimal? d1 = m1.Value;
            decimal d2 = m2;

            decimal? d3 = null;
            if (d1.HasValue)
            {
                d3 = d1.Value - d2;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        public static Money operator -(decimal m1, Money m2)
        {
            Currency localCurrency = m2.Currency;

            decimal d1 = m1;
            decimal? d2 = m2.Value;

            decimal? d3 = null;
            if (d2.HasValue)
            {
                d3 = d1 - d2.Value;
            }

            Money m3 = new Money(localCurrency, d3);

            return m3;
        }

        /// <summary>
        /// This lets Money be used wherever a decimal? is expected, and it keeps a missing amount
        /// as null; a null Money reference throws instead of converting.
        /// </summary>
        public static implicit operator decimal?(Money m1)
        {
            return m1.Value;
        }

        /// <summary>
        /// Conversion to plain decimal cannot represent a missing value, so it maps one to zero.
        /// Callers that must tell missing from zero should check IsNaN or use the decimal?
        /// conversion.
        /// </summary>
        public static implicit operator decimal(Money m1)
        {
            decimal? d = m1.Value;

            if (d.HasValue == false)
            {
                return decimal.Zero;
            }

            return d.Value;
        }

        /// <summary>
        /// Two-operand Money operators call this to choose the result currency from the currency
        /// codes alone.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static Currency GetCommonCurrency(Money a, Money b)
        {
            // The two codes are compared with string equality, so the first operand's Currency
            // instance is returned when they match.
            if (a.Currency.Code == b.Currency.Code)
            {
                return a.Currency;
            }

            else
            {
                // Currency.Undefined marks a combination of different currencies; the amount is
                // still computed from the raw values.
                return Currency.Undefined;
            }
        }

        #region Formatting

        /// <summary>
        /// ToString shares Format with FormattedValue, so both always return the same text.
        /// </summary>
        public override string ToString()
        {
            return Format();
        }

        private string Format()
        {
            if (Value.HasValue)
            {
                // The doubled braces escape to literal braces, so a DisplayPrecision of 2 builds
                // the format string "{0:F2}".
                string formatting = string.Format("{{0:F{0}}}", Currency.DisplayPrecision);
                // Fixed-point formatting uses the currency's culture for the decimal separator and
                // adds no group separators. For example, 1234.5 at precision 2 becomes "1234.50",
                // or "1234,50" in a culture that uses a comma.
                return string.Format(Currency.CultureInfo, formatting, Value);
            }
            else
            {
                // A missing amount returns an empty string. Code that displays or
                // parses FormattedValue sees a blank instead of a number.
                return string.Empty;
            }
        }

        #region Classic IEquatable, IEqualityComparer, IComparer

        /// <summary>
        /// The hash combines currency and amount, matching the two things Equality compares; a
        /// missing amount hashes as null through Nullable's GetHashCode.
        /// </summary>
        public override int GetHashCode()
        {
            int c1 = Currency.GetHashCode();
            int c2 = Value.GetHashCode();

            return HashCombiner.Combine(c1, c2);
        }

        /// <summary>
        /// All the equality entry points funnel into this single method, so ==, != and both Equals
        /// overloads always agree.
        /// </summary>
        private static bool Equality(Money a, Money b)
        {
            // If both are null, or both are same instance, return true.
            if (object.ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null))
            {
                return false;
            }

            // Uses Currency's own == operator, unlike GetCommonCurrency, which compares only Code.
            // The two can disagree on when currencies count as the same.
            if (a.Currency == b.Currency)
            {
                decimal? d1 = a.Value;
                decimal? d2 = b.Value;

                // GetValueOrDefault maps a missing amount to 0 so the two values can be compared
                // without null checks. Decimal equality ignores scale, so 1.0 equals 1.00.
                if (d1.GetValueOrDefault() != d2.GetValueOrDefault())
                {
                    return false;
                }

                // Without this check, a missing amount and an actual 0 would both default to 0 and
                // pass the comparison above as equal.
                if (d1.HasValue != d2.HasValue)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        public static bool operator ==(Money a, Money b)
        {
            return Equality(a, b);
        }

        public static bool operator !=(Money a, Money b)
        {
            return !Equality(a, b);
        }

        public override bool Equals(object obj)
        {
            // GetType equality rules out other types and null. Since Money is sealed, this accepts
            // exactly Money instances.
            if (obj != null && GetType() == obj.GetType())
            {
                Money money = (Money)obj;
                return Equality(this, money);
            }

            return false;
        }

        /// <summary>
        /// IEqualityComparer
        /// </summary>
        public bool Equals(Money a, Money b)
        {
            // This lets a Money instance serve as a comparer for collections; it ignores the
            // instance itself and compares the two arguments.
            return Equality(a, b);
        }

        /// <summary>
        /// IEqualityComparer
        /// </summary>
        public int GetHashCode(Money obj)
        {
            // This delegates to the instance hash, so obj must not be null or the call throws
            // NullReferenceException.
            return obj.GetHashCode();
        }

        /// <summary>
        /// IEquatable
        /// </summary>
        public bool Equals(Money other)
        {
            // other may be null, in which case Equality returns false.
            return Equality(this, other);
        }

        /// <summary>
        /// IComparer
        /// </summary>
        public int Compare(Money a, Money b)
        {
            // Comparer<Money>.Default orders nulls before non-null values and otherwise calls
            // CompareTo below.
            return Comparer<Money>.Default.Compare(a, b);
        }

        /// <summary>
        /// IComparable
        /// </summary>
        public int CompareTo(Money other)
        {
            // Any instance sorts after a null reference.
            if (other is null)
            {
                return 1;
            }

            // Currency's own ordering decides first, so amounts are compared only within the same
            // currency; 100 in one currency can sort before 5 in another.
            int cmp = Currency.CompareTo(other.Currency);
            if (cmp == 0)
            {
                // Two missing amounts in the same currency are equal in ordering, which is
                // consistent with Equality.
                if (Value.HasValue == false)
                {
                    if (other.Value.HasValue == false)
                    {
                        return 0;
                    }
                }

                // A missing amount sorts below every present amount, including negative ones. For
                // example, null against -5 gives -1.
                if (Value.HasValue == false)
                {
                    return -1;
                }

                if (other.Value.HasValue == false)
                {
                    return 1;
                }

                // Both amounts are present here, so decimal ordering applies; for example, 3
                // against 5 gives a negative result.
                return Value.Value.CompareTo(other.Value.Value);
            }
            else
            {
                return cmp;
            }
        }

        #endregion
        #endregion
    }
}
