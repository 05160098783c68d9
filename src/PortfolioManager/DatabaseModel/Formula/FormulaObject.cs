namespace PortfolioManager.DatabaseModel.Formula
{
    using System;
    using System.Collections.Generic;

    using DevExpress.Xpo;

    using PortfolioManager.Formula.Parameter;

    /// <summary>
    /// The formula object.
    /// </summary>
    public class FormulaObject : ModelObjectBase
    {
        public FormulaObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Built lazily on first read of TypeSafeFormulaObjectID and then reused for the life of
        /// this instance.
        /// </summary>
        private ModelKey<FormulaObject> typeSafeFormulaObjectId;

        private string name;

        private int domainKey;

        private string description;

        private string code;

        /// <summary>
        /// The after construction.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();

            // Name and Code start empty rather than null, so a new formula reads as blank text
            // before anything is assigned.
            this.Name = string.Empty;
            this.Code = string.Empty;
        }

        #region Public properties

        /// <summary>
        /// Gets the type safe formula object id.
        /// </summary>
        [NonPersistent]
        public ModelKey<FormulaObject> TypeSafeFormulaObjectID
        {
            get
            {
                // ReferenceEquals avoids any == overload TypeSafeId may define, so this is a plain
                // reference null test.
                if (ReferenceEquals(this.typeSafeFormulaObjectId, null))
                {
                    // The conversion from this object runs once; later reads return the cached id
                    // without converting again.
                    this.typeSafeFormulaObjectId = (ModelKey<FormulaObject>)this;
                }

                return this.typeSafeFormulaObjectId;
            }
        }

        #region Associated collections

        /// <summary>
        /// Gets the currency conversion map objects.
        /// </summary>
        [Association("FormulaObject-CurrencyConversionMapObjects"), Aggregated]
        public IList<CurrencyConversionMapObject> CurrencyConversionMapObjects
        {
            get
            {
                return GetList<CurrencyConversionMapObject>("CurrencyConversionMapObjects");
            }
        }

        /// <summary>
        /// Gets the condition alert objects.
        /// </summary>
        [Association("ConditionFormulaObject-ConditionAlertObjects"), Aggregated]
        public IList<AlertObject> ConditionAlertObjects
        {
            get
            {
                return GetList<AlertObject>("ConditionAlertObjects");
            }
        }

        /// <summary>
        /// Gets the message alert objects.
        /// </summary>
        [Association("MessageFormulaObject-MessageAlertObjects"), Aggregated]
        public IList<AlertObject> MessageAlertObjects
        {
            get
            {
                return GetList<AlertObject>("MessageAlertObjects");
            }
        }

        /// <summary>
        /// Gets the output field formula objects.
        /// </summary>
        [Association("FormulaObject-OutputFieldFormulaObjects"), Aggregated]
        public IList<OutputFieldFormulaObject> OutputFieldFormulaObjects
        {
            get
            {
                return GetList<OutputFieldFormulaObject>("OutputFieldFormulaObjects");
            }
        }

        /// <summary>
        /// Gets the parameter objects.
        /// </summary>
        [Association("FormulaObject-ParameterObjects"), Aggregated, ExplicitLoading]
        public IList<ParameterObject> ParameterObjects
        {
            get
            {
                return GetList<ParameterObject>("ParameterObjects");
            }
        }

        /// <summary>
        /// Gets the include objects.
        /// </summary>
        [Association("FormulaObject-IncludeObjects"), Aggregated, ExplicitLoading]
        public IList<IncludeObject> IncludeObjects
        {
            get
            {
                return GetList<IncludeObject>("IncludeObjects");
            }
        }

        /// <summary>
        /// Gets the custom grid column objects.
        /// </summary>
        [Association("FormulaObject-CustomGridColumnObjects"), Aggregated]
        public IList<CustomGridColumnObject> CustomGridColumnObjects
        {
            get
            {
                return GetList<CustomGridColumnObject>("CustomGridColumnObjects");
            }
        }

        /// <summary>
        /// Gets the trade expense formula objects.
        /// </summary>
        [Association("FormulaObject-TradeExpenseFormulaObjects"), Aggregated]
        public IList<TradeExpenseFormulaObject> TradeExpenseFormulaObjects
        {
            get
            {
                return GetList<TradeExpenseFormulaObject>("TradeExpenseFormulaObjects");
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [Size(64), Indexed(Unique = true)]
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.SetPropertyValue("Name", ref this.name, value);
            }
        }

        /// <summary>
        /// Gets the base domain entry.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// Throws if the referenced key cannot be found.
        /// </exception>
        /// <returns>
        /// The <see cref="BaseDomainEntry"/> object.
        /// </returns>
        [NonPersistent, Label("DomainKey")]
        public BaseDomainEntry BaseDomainEntry
        {
            // Resolved from DomainCatalog on every read and never cached, so a key missing from
            // the catalog throws each time.
            get
            {
                BaseDomainEntry result;
                // A DomainKey of zero is looked up like any other key; if the catalog holds no
                // entry for it, the getter throws.
                if (DomainCatalog.GetInstance().TryGetEntryById(this.DomainKey, out result))
                {
                    return result;
                }

                throw new InvalidOperationException("Referenced domain key cannot be found");
            }
        }

        /// <summary>
        /// Gets or sets the domain key.
        /// </summary>
        public int DomainKey
        {
            get
            {
                return this.domainKey;
            }

            set
            {
                this.SetPropertyValue("DomainKey", ref this.domainKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        [Size(2048)]
        public string Description
        {
            get
            {
                return this.description;
            }

            set
            {
                this.SetPropertyValue("Description", ref this.description, value);
            }
        }

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        [Size(65536)]
        public string Code
        {
            get
            {
                return this.code;
            }

            set
            {
                this.SetPropertyValue("Code", ref this.code, value);
            }
        }
        #endregion
    }
}
