/*
 * Defines a decimal parameter with default, minimum and maximum values, each stored as decimal(18,
 * 6). It owns an aggregated list of DecimalSavedValueObject results, paired with their
 * DecimalParameterObject reference by a shared association name. DefaultValueAsObject lets code
 * written against ParameterObject read the default without knowing its type.
 */
namespace PortfolioManager.DatabaseModel.Formula
{
    using System.Collections.Generic;

    using DevExpress.Xpo;

    /// <summary>
    /// Defines Decimal parameter
    /// </summary>
    public sealed class DecimalParameterObject : ParameterObject
    {
        public DecimalParameterObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<DecimalParameterObject> id;
        private decimal _DefaultValue;
        private decimal _MaxValue;
        private decimal _MinValue;

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        [NonPersistent]
        public ModelKey<DecimalParameterObject> TypeSafeDecimalParameterObjectID
        {
            get
            {
                if ((object)id == null)
                {
                    id = (ModelKey<DecimalParameterObject>)this;
                }
                return id;
            }
        }

        /// <summary>
        /// Aggregated makes XPO treat the saved values as parts of this parameter, so deleting the
        /// parameter also deletes them.
        /// </summary>
        [Aggregated]
        [Association("DecimalParameterObject-DecimalSavedValueObjects")]
        public IList<DecimalSavedValueObject> DecimalSavedValueObjects
        {
            // GetList returns the XPO-managed collection for the member whose name StringResolver
            // supplies; adding a value here sets its DecimalParameterObject reference, and the
            // reverse also holds.
            get { return GetList<DecimalSavedValueObject>(StringResolver.GetString(-997505105)); }
        }

        /// <summary>
        /// returns parameter default value
        /// </summary>
        public override object DefaultValueAsObject
        {
            get
            {
                // Returns the decimal boxed.
                return DefaultValue;
            }
        }

        /// <summary>
        /// Default Value
        /// </summary>
        [DbType("decimal(18, 6)")]
        public decimal DefaultValue
        {
            // decimal(18, 6) allows 12 digits before the point and 6 after, so 1.2345678 cannot be
            // held exactly.
            get { return _DefaultValue; }
            set { base.SetPropertyValue(nameof(DefaultValue), ref _DefaultValue, value); }
        }

        /// <summary>
        /// Maximum value
        /// </summary>
        [DbType("decimal(18, 6)")]
        public decimal MaxValue
        {
            // The setter accepts any value; this class does not compare it with MinValue or
            // DefaultValue.
            get { return _MaxValue; }
            set { base.SetPropertyValue(nameof(MaxValue), ref _MaxValue, value); }
        }

        /// <summary>
        /// Minimum value
        /// </summary>
        [DbType("decimal(18, 6)")]
        public decimal MinValue
        {
            // Same column type as DefaultValue, so the same precision limits apply.
            get { return _MinValue; }
            set { base.SetPropertyValue(nameof(MinValue), ref _MinValue, value); }
        }
    }
}
