/*
 * Holds a single decimal result as an XPO object, with no parameter reference. Its Value is stored
 * as decimal(18, 6), and ValueAsObject exposes it boxed to code written against
 * TestingValueObject.
 */
namespace PortfolioManager.DatabaseModel.Formula
{
    using DevExpress.Xpo;

    /// <summary>
    /// Represents a resulting value of DecimalParameter.
    /// </summary>
    public sealed class DecimalTestingValueObject : TestingValueObject
    {
        public DecimalTestingValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<DecimalTestingValueObject> id;
        private decimal _Value;

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        [NonPersistent]
        public ModelKey<DecimalTestingValueObject> TypeSafeDecimalTestingValueObjectID
        {
            get
            {
                // The object cast keeps this a reference null test, and the converted key is
                // cached after the first read.
                if ((object)id == null)
                {
                    id = (ModelKey<DecimalTestingValueObject>)this;
                }
                return id;
            }
        }

        /// <summary>
        /// returns parameter value
        /// </summary>
        public override object ValueAsObject
        {
            get
            {
                // Boxes the decimal on each call.
                return Value;
            }
        }

        /// <summary>
        /// Result of the computation.
        /// </summary>
        [DbType("decimal(18, 6)")]
        public decimal Value
        {
            // Limited to 12 integer digits and 6 fractional digits by the column type.
            get { return _Value; }
            set { base.SetPropertyValue(nameof(Value), ref _Value, value); }
        }
    }
}
