/*
 * Represents a currency whose identity is its Code alone: equality, both hash methods and ordering
 * all use Code, while name, culture and precision play no part. The culture is resolved lazily on
 * first access. A shared Undefined instance carries code "---".
 */
using System.Collections.Generic;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.BusinessModel
{
    public class Currency : System.IEquatable<Currency>,
                            IEqualityComparer<Currency>, System.Collections.Generic.IComparer<Currency>,
                            System.IComparable<Currency>
    {
        /// <summary>
        /// Built once in the static constructor with an empty name, code "---" and the invariant
        /// culture name. Its display precision is left at 0.
        /// </summary>
        private static readonly Currency _undefinedCurrency;

        private readonly string _code;

        private readonly string _name;

        /// <summary>
        /// Resolved on first access to CultureInfo through CultureHelper.GetCultureOrInvariant, so
        /// the culture lookup does not happen at construction.
        /// </summary>
        private readonly DeferredValue<System.Globalization.CultureInfo> _cultureInfo;

        private readonly int _displayPrecision;

        static Currency()
        {
            _undefinedCurrency = new Currency("", "---", System.Globalization.CultureInfo.InvariantCulture.Name);
        }

        private Currency(string name, string code, string cultureName)
        {
            _code = code;
            _name = name;
            _cultureInfo = new DeferredValue<System.Globalization.CultureInfo>(() => CultureHelper.GetCultureOrInvariant(cultureName));
        }

        public Currency(CurrencyObject currencyObject)
        {
            _code = currencyObject.Code;
            _name = currencyObject.Name;
            // The lambda captures currencyObject, so CultureName is read when CultureInfo is first
            // accessed, not here.
            _cultureInfo = new DeferredValue<System.Globalization.CultureInfo>(() => CultureHelper.GetCultureOrInvariant(currencyObject.CultureName));
            _displayPrecision = currencyObject.DisplayPrecision;
        }

        public static Currency Undefined => _undefinedCurrency;

        public string Code => _code;

        public string Name => _name;

        public System.Globalization.CultureInfo CultureInfo => _cultureInfo.Value;

        public int DisplayPrecision => _displayPrecision;

        /// <summary>
        /// Any currency whose code is "---" counts as undefined, not only the Undefined instance.
        /// </summary>
        public bool IsUndefined => Code == "---";

        public override int GetHashCode()
        {
            return Code.GetHashCode();
        }

        private static bool AreEqual(Currency a, Currency b)
        {
            // The casts to object force reference comparison. Using the overloaded == here would
            // call AreEqual again and recurse.
            if ((object) a == b)
            {
                return true;
            }

            // At this point they are not the same reference, so if either one is null they cannot
            // be equal.
            if ((object) a == null || (object) b == null)
            {
                return false;
            }

            return (a.Code == b.Code);
        }

        public static bool operator ==(Currency a, Currency b)
        {
            return AreEqual(a, b);
        }

        public static bool operator !=(Currency a, Currency b)
        {
            return !AreEqual(a, b);
        }

        public override bool Equals(object obj)
        {
            // The concrete types must match exactly, so an instance of a derived type never equals
            // a plain Currency.
            if (obj != null && GetType() == obj.GetType())
            {
                var other = obj as Currency;
                return AreEqual(this, other);
            }

            return false;
        }

        /// <summary>
        /// These two members let any instance serve as an IEqualityComparer&lt;Currency&gt;, using
        /// the same code-based rules as ==.
        /// </summary>
        public bool Equals(Currency a, Currency b)
        {
            return AreEqual(a, b);
        }

        public int GetHashCode(Currency obj)
        {
            return obj.GetHashCode();
        }

        public bool Equals(Currency other)
        {
            return AreEqual(this, other);
        }

        public int Compare(Currency a, Currency b)
        {
            // string.Compare with two arguments is culture-sensitive and orders a null string
            // before any other string.
            return string.Compare(a?.Code, b.Code);
        }

        public int CompareTo(Currency other)
        {
            return Compare(this, other);
        }
    }
}
