/*
 * Defines a double parameter with default, minimum and maximum values. It owns an aggregated list
 * of DoubleSavedValueObject results, which XPO pairs with their DoubleParameterObject reference
 * through a shared association name. Unlike the decimal variant, no DbType is set, so XPO maps the
 * double columns with its default mapping.
 */
namespace PortfolioManager.DatabaseModel.Formula
{
    using System.Collections.Generic;

    using DevExpress.Xpo;

    /// <summary>
    /// Defines Double parameter
    /// </summary>
    public sealed class DoubleParameterObject : ParameterObject
    {
        public DoubleParameterObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<DoubleParameterObject> id;
        private double _DefaultValue;
        private double _MaxValue;
        private double _MinValue;

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        [NonPersistent]
        public ModelKey<DoubleParameterObject> TypeSafeDoubleParameterObjectID
        {
            get
            {
                if ((object)id == null)
                {
                    id = (ModelKey<DoubleParameterObject>)this;
                }
                return id;
            }
        }

        /// <summary>
        /// Aggregated makes XPO delete these saved values when the parameter is deleted.
        /// </summary>
        [Aggregated]
        [Association("DoubleParameterObject-DoubleSavedValueObjects")]
        public IList<DoubleSavedValueObject> DoubleSavedValueObjects
        {
            // GetList returns the XPO-managed association collection for the member name that
            // StringResolver supplies; membership stays in sync with each child's
            // DoubleParameterObject reference.
            get { return GetList<DoubleSavedValueObject>(StringResolver.GetString(-997505975)); }
        }

        /// <summary>
        /// returns parameter default value
        /// </summary>
        public override object DefaultValueAsObject
        {
            get
            {
                // Returns the double boxed for code that reads it through ParameterObject.
                return DefaultValue;
            }
        }

        /// <summary>
        /// Default Value
        /// </summary>
        public double DefaultValue
        {
            // SetPropertyValue records the change with the unit of work, so the new value is
            // persisted.
            get { return _DefaultValue; }
            set { base.SetPropertyValue(nameof(DefaultValue), ref _DefaultValue, value); }
        }

        /// <summary>
        /// Maximum value
        /// </summary>
        public double MaxValue
        {
            // The setter accepts any double; this class does not check it against MinValue or
            // DefaultValue.
            get { return _MaxValue; }
            set { base.SetPropertyValue(nameof(MaxValue), ref _MaxValue, value); }
        }

        /// <summary>
        /// Minimum value
        /// </summary>
        public double MinValue
        {
            // No DbType is set here, so the column uses XPO's default mapping for double.
            get { return _MinValue; }
            set { base.SetPropertyValue(nameof(MinValue), ref _MinValue, value); }
        }
    }
}
