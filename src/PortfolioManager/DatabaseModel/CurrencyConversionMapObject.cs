/*
 * Describes how to convert from one currency to another: a source currency, a target currency, a
 * formula that performs the conversion, and a currency-pair ticker that can supply a rate. Each
 * reference is a two-way XPO association, so assigning it also lists this map in the referenced
 * object's collection. Saved formula values belong to the map through an aggregated list, so XPO
 * deletes them together with it. The source and target columns are indexed, which speeds up
 * lookups by currency pair.
 */
namespace PortfolioManager.DatabaseModel {
    using System.Collections.Generic;
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo.Metadata;
    using DevExpress.Xpo.DB;
    
    
    public class CurrencyConversionMapObject : ModelObjectBase {
        public CurrencyConversionMapObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        
        private ModelKey<CurrencyConversionMapObject> typeSafeId;
        
        private CurrencyObject sourceCurrencyObject;
        
        private CurrencyObject targetCurrencyObject;
        
        private PortfolioManager.DatabaseModel.Formula.FormulaObject currencyConversionFormulaObject;
        
        private CurrencyPairTickerObject currencyPairTickerObject;
        
        /// <summary>
        /// Sets no defaults, so every reference starts as null until it is assigned explicitly.
        /// </summary>
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        
        [NonPersistentAttribute()]
        public ModelKey<CurrencyConversionMapObject> TypeSafeCurrencyConversionMapObjectID {
            get {
                // Created once on first access by converting this object to a ModelKey, then
                // reused on every later read.
                if (((object)this.typeSafeId == null)) {
                    this.typeSafeId = ((ModelKey<CurrencyConversionMapObject>)(this));
                }
                return this.typeSafeId;
            }
        }
        
        /// <summary>
        /// XPO builds the list lazily from the association. Because it is Aggregated, deleting this
        /// map also deletes the saved values.
        /// </summary>
        [AssociationAttribute("CurrencyConversionMapObject-SavedValueObjects")]
        [AggregatedAttribute()]
        public System.Collections.Generic.IList<PortfolioManager.DatabaseModel.Formula.SavedValueObject> SavedValueObjects {
            get {
                return base.GetList<PortfolioManager.DatabaseModel.Formula.SavedValueObject>("SavedValueObjects");
            }
        }
        
        /// <summary>
        /// The association name is distinct from the target's name, so one CurrencyObject keeps
        /// separate collections of maps where it is the source and maps where it is the target.
        /// </summary>
        [AssociationAttribute("SourceCurrencyObject-SourceCurrencyConversionMapObjects")]
        [IndexedAttribute()]
        public CurrencyObject SourceCurrencyObject {
            get {
                return this.sourceCurrencyObject;
            }
            set {
                base.SetPropertyValue<CurrencyObject>("SourceCurrencyObject", ref this.sourceCurrencyObject, value);
            }
        }
        
        [AssociationAttribute("TargetCurrencyObject-TargetCurrencyConversionMapObjects")]
        [IndexedAttribute()]
        public CurrencyObject TargetCurrencyObject {
            get {
                return this.targetCurrencyObject;
            }
            set {
                base.SetPropertyValue<CurrencyObject>("TargetCurrencyObject", ref this.targetCurrencyObject, value);
            }
        }
        
        /// <summary>
        /// Association links the formula to every map that uses it; the formula is not aggregated,
        /// so it survives deletion of this map.
        /// </summary>
        [AssociationAttribute("FormulaObject-CurrencyConversionMapObjects")]
        public PortfolioManager.DatabaseModel.Formula.FormulaObject CurrencyConversionFormulaObject {
            get {
                return this.currencyConversionFormulaObject;
            }
            set {
                base.SetPropertyValue<PortfolioManager.DatabaseModel.Formula.FormulaObject>("CurrencyConversionFormulaObject", ref this.currencyConversionFormulaObject, value);
            }
        }
        
        [AssociationAttribute("CurrencyPairTickerObject-CurrencyConversionMapObjects")]
        public CurrencyPairTickerObject CurrencyPairTickerObject {
            get {
                return this.currencyPairTickerObject;
            }
            set {
                base.SetPropertyValue<CurrencyPairTickerObject>("CurrencyPairTickerObject", ref this.currencyPairTickerObject, value);
            }
        }
    }
}
