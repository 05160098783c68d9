/*
 * Persists a currency: a unique name and code, a culture name and a display precision, set to
 * empty strings and 2 when a new object is created. Every other property is the collection side of
 * an XPO association. Each is read through GetList with the property's own name and paired with a
 * reference on the other class through the association name string. All these collections are
 * marked Aggregated, so XPO deletes their members together with the currency. Conversion maps,
 * conversion rates and currency pair tickers each refer to a currency through two separate
 * associations, so one currency can sit on either side of them.
 */
using DevExpress.Xpo;
using System.Collections.Generic;

namespace PortfolioManager.DatabaseModel
{
    public class CurrencyObject : ModelObjectBase
    {
        public CurrencyObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Cache behind TypeSafeCurrencyObjectID, filled on first read and not persisted.
        /// </summary>
        private ModelKey<CurrencyObject> typeSafeCurrencyObjectID;

        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // Text fields start as empty strings rather than null. Name and Code carry unique
            // indexes, so two new currencies committed with these defaults still in place would
            // clash.
            Name = string.Empty;
            Code = string.Empty;
            CultureName = string.Empty;
            // A new currency shows two decimal places until DisplayPrecision is changed.
            DisplayPrecision = 2;
        }

        [NonPersistent()]
        public ModelKey<CurrencyObject> TypeSafeCurrencyObjectID
        {
            get
            {
                // The key is built once by converting this object to ModelKey<CurrencyObject>;
                // later reads return the cached instance.
                if (typeSafeCurrencyObjectID == null)
                {
                    typeSafeCurrencyObjectID = this;
                }

                return typeSafeCurrencyObjectID;
            }
        }

        /// <summary>
        /// The string given to GetList must equal the property name, and the association name must
        /// equal the one on the matching reference of CurrencyConversionMapObject; renaming only
        /// one side breaks the link.
        /// </summary>
        [Association("SourceCurrencyObject-SourceCurrencyConversionMapObjects")]
        [Aggregated()]
        public IList<CurrencyConversionMapObject> SourceCurrencyConversionMapObjects
        {
            get
            {
                return GetList<CurrencyConversionMapObject>("SourceCurrencyConversionMapObjects");
            }
        }

        /// <summary>
        /// A conversion map is listed under its source currency in the list above and under its
        /// target currency here.
        /// </summary>
        [Association("TargetCurrencyObject-TargetCurrencyConversionMapObjects")]
        [Aggregated()]
        public IList<CurrencyConversionMapObject> TargetCurrencyConversionMapObjects
        {
            get
            {
                return GetList<CurrencyConversionMapObject>("TargetCurrencyConversionMapObjects");
            }
        }

        [Association("CurrencyObject-UserObjects")]
        [Aggregated()]
        public IList<UserObject> UserObjects
        {
            get
            {
                return GetList<UserObject>("UserObjects");
            }
        }

        [Association("CurrencyObject-AccountObjects")]
        [Aggregated()]
        public IList<AccountObject> AccountObjects
        {
            get
            {
                return GetList<AccountObject>("AccountObjects");
            }
        }

        [Association("CurrencyObject-TradeGroupObjects")]
        [Aggregated()]
        public IList<TradeGroupObject> TradeGroupObjects
        {
            get
            {
                return GetList<TradeGroupObject>("TradeGroupObjects");
            }
        }

        [Association("CurrencyObject-TradeGroupUnionObjects")]
        [Aggregated()]
        public IList<TradeGroupUnionObject> TradeGroupUnionObjects
        {
            get
            {
                return GetList<TradeGroupUnionObject>("TradeGroupUnionObjects");
            }
        }

        [Association("CurrencyObject-TradeExpenseObjects")]
        [Aggregated()]
        public IList<TradeExpenseObject> TradeExpenseObjects
        {
            get
            {
                return GetList<TradeExpenseObject>("TradeExpenseObjects");
            }
        }

        [Association("CurrencyObject-TradeExpenseFormulaObjects")]
        [Aggregated()]
        public IList<TradeExpenseFormulaObject> TradeExpenseFormulaObjects
        {
            get
            {
                return GetList<TradeExpenseFormulaObject>("TradeExpenseFormulaObjects");
            }
        }

        /// <summary>
        /// Holds the rates whose SourceCurrencyObject is this currency; the same association string
        /// is declared on CurrencyConversionRateObject.SourceCurrencyObject.
        /// </summary>
        [Association("SourceCurrencyObject-SourceCurrencyConversionRateObjects")]
        [Aggregated()]
        public IList<CurrencyConversionRateObject> SourceCurrencyConversionRateObjects
        {
            get
            {
                return GetList<CurrencyConversionRateObject>("SourceCurrencyConversionRateObjects");
            }
        }

        /// <summary>
        /// Counterpart for rates whose TargetCurrencyObject is this currency, matched by the target
        /// association string.
        /// </summary>
        [Association("TargetCurrencyObject-TargetCurrencyConversionRateObjects")]
        [Aggregated()]
        public IList<CurrencyConversionRateObject> TargetCurrencyConversionRateObjects
        {
            get
            {
                return GetList<CurrencyConversionRateObject>("TargetCurrencyConversionRateObjects");
            }
        }

        [Association("CurrencyObject-MarketObjects")]
        [Aggregated()]
        public IList<MarketObject> MarketObjects
        {
            get
            {
                return GetList<MarketObject>("MarketObjects");
            }
        }

        /// <summary>
        /// The stock and futures ticker associations use names beginning with
        /// TheDifferentCurrencyObject, and these must match the reference attributes on those
        /// ticker classes exactly as written.
        /// </summary>
        [Association("TheDifferentCurrencyObject-StockTickerObjects")]
        [Aggregated()]
        public IList<StockTickerObject> StockTickerObjects
        {
            get
            {
                return GetList<StockTickerObject>("StockTickerObjects");
            }
        }

        [Association("TheDifferentCurrencyObject-FuturesTickerObjects")]
        [Aggregated()]
        public IList<FuturesTickerObject> FuturesTickerObjects
        {
            get
            {
                return GetList<FuturesTickerObject>("FuturesTickerObjects");
            }
        }

        /// <summary>
        /// Lists tickers whose BaseCurrencyObject is this currency, while the list below holds
        /// those whose TermCurrencyObject is this currency. A pair with base A and term B therefore
        /// appears once in A's base list and once in B's term list.
        /// </summary>
        [Association("BaseCurrencyObject-CurrencyPairTickerObjectsBase")]
        [Aggregated()]
        public IList<CurrencyPairTickerObject> CurrencyPairTickerObjectsBase
        {
            get
            {
                return GetList<CurrencyPairTickerObject>("CurrencyPairTickerObjectsBase");
            }
        }

        [Association("TermCurrencyObject-CurrencyPairTickerObjectsTerm")]
        [Aggregated()]
        public IList<CurrencyPairTickerObject> CurrencyPairTickerObjectsTerm
        {
            get
            {
                return GetList<CurrencyPairTickerObject>("CurrencyPairTickerObjectsTerm");
            }
        }

        /// <summary>
        /// Formula value objects come from the Formula sub-namespace and are named in full here and
        /// in the next collection.
        /// </summary>
        [Association("CurrencyObject-CurrencyTestingValueObjects")]
        [Aggregated()]
        public IList<PortfolioManager.DatabaseModel.Formula.CurrencyTestingValueObject> CurrencyTestingValueObjects
        {
            get
            {
                return GetList<PortfolioManager.DatabaseModel.Formula.CurrencyTestingValueObject>("CurrencyTestingValueObjects");
            }
        }

        [Association("CurrencyObject-CurrencySavedValueObjects")]
        [Aggregated()]
        public IList<PortfolioManager.DatabaseModel.Formula.CurrencySavedValueObject> CurrencySavedValueObjects
        {
            get
            {
                return GetList<PortfolioManager.DatabaseModel.Formula.CurrencySavedValueObject>("CurrencySavedValueObjects");
            }
        }

        /// <summary>
        /// Backing field for Name, whose column is limited to 64 characters and covered by a unique
        /// index, so no two stored currencies may share a name.
        /// </summary>
        private string _name;

        /// <summary>
        /// Unique
        /// </summary>
        [Indexed(Unique = true)]
        [Size(64)]
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                SetPropertyValue(nameof(Name), ref _name, value);
            }
        }

        /// <summary>
        /// Backing field for Code, limited to 12 characters and unique across stored currencies
        /// like Name.
        /// </summary>
        private string _code;

        /// <summary>
        /// Unique
        /// </summary>
        [Indexed(Unique = true)]
        [Size(12)]
        public string Code
        {
            get
            {
                return _code;
            }

            set
            {
                SetPropertyValue(nameof(Code), ref _code, value);
            }
        }

        /// <summary>
        /// Backing field for CultureName, limited to 12 characters; it has no unique index, so
        /// several currencies may share one culture.
        /// </summary>
        private string _cultureName;

        [Size(12)]
        public string CultureName
        {
            get
            {
                return _cultureName;
            }

            set
            {
                SetPropertyValue(nameof(CultureName), ref _cultureName, value);
            }
        }

        /// <summary>
        /// Backing field for DisplayPrecision, set to 2 for new objects by AfterConstruction.
        /// </summary>
        private int _displayPrecision;

        public int DisplayPrecision
        {
            get
            {
                return _displayPrecision;
            }

            set
            {
                SetPropertyValue(nameof(DisplayPrecision), ref _displayPrecision, value);
            }
        }
    }
}
