/*
 * Holds the market used as a testing value, referenced through the association named
 * MarketObject-MarketTestingValueObjects. Value gives the MarketObject entity, but ValueAsObject
 * gives only its typed key, so generic testing code receives a ModelKey rather than the entity.
 */
namespace PortfolioManager.DatabaseModel.Formula
{
    using DevExpress.Xpo;

    /// <summary>
    /// The market testing value object.
    /// </summary>
    public sealed class MarketTestingValueObject : TestingValueObject
    {
        public MarketTestingValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<MarketTestingValueObject> typeSafeMarketTestingValueObjectId;

        private MarketObject value;

        /// <summary>
        /// The after construction.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        #region Public properties

        /// <summary>
        /// Gets the type safe market testing value object id.
        /// </summary>
        [NonPersistent]
        public ModelKey<MarketTestingValueObject> TypeSafeMarketTestingValueObjectID
        {
            get
            {
                // Converted from this object on first read and then cached; ReferenceEquals avoids
                // any overloaded equality on ModelKey.
                if (ReferenceEquals(this.typeSafeMarketTestingValueObjectId, null))
                {
                    this.typeSafeMarketTestingValueObjectId = (ModelKey<MarketTestingValueObject>)this;
                }

                return this.typeSafeMarketTestingValueObjectId;
            }
        }

        #region Associations

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        [Association("MarketObject-MarketTestingValueObjects"), ExplicitLoading]
        public MarketObject Value
        {
            // ExplicitLoading asks XPO to load the market together with this object, and
            // ValueAsObject depends on that market being present.
            get
            {
                return this.value;
            }

            set
            {
                this.SetPropertyValue("Value", ref this.value, value);
            }
        }

        #endregion

        /// <inheritdoc />
        public override object ValueAsObject
        {
            get
            {
                // Value is read without a null check, so when no market is assigned this throws
                // NullReferenceException instead of returning null.
                return this.Value.TypeSafeMarketObjectID;
            }
        }

        #endregion
    }
}
