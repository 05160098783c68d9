/*
 * Records one market chosen for a MarketParameterObject through two references. One points back to
 * the parameter and pairs with its MarketSavedValueObjects collection. The other points to the
 * chosen MarketObject through the association named MarketObject-MarketSavedValueObjects. Setting
 * either reference through SetPropertyValue lets XPO update the matching collection on the other
 * end.
 */
namespace PortfolioManager.DatabaseModel.Formula
{
    using DevExpress.Xpo;

    /// <summary>
    /// The market saved value object.
    /// </summary>
    public sealed class MarketSavedValueObject : SavedValueObject
    {
        public MarketSavedValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<MarketSavedValueObject> typeSafeMarketSavedValueObjectId;

        private MarketParameterObject marketParameterObject;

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
        /// Gets the type safe market saved value object id.
        /// </summary>
        [NonPersistent]
        public ModelKey<MarketSavedValueObject> TypeSafeMarketSavedValueObjectID
        {
            get
            {
                // Converted from this object on first read and then cached; ReferenceEquals avoids
                // any overloaded equality on ModelKey.
                if (ReferenceEquals(this.typeSafeMarketSavedValueObjectId, null))
                {
                    this.typeSafeMarketSavedValueObjectId = (ModelKey<MarketSavedValueObject>)this;
                }

                return this.typeSafeMarketSavedValueObjectId;
            }
        }

        #region Associations

        /// <summary>
        /// Gets or sets the market parameter object.
        /// </summary>
        [Association("MarketParameterObject-MarketSavedValueObjects"), ExplicitLoading]
        public MarketParameterObject MarketParameterObject
        {
            // ExplicitLoading on this reference tells XPO to load the parameter together with this
            // object rather than on first access.
            get
            {
                return this.marketParameterObject;
            }

            set
            {
                this.SetPropertyValue("MarketParameterObject", ref this.marketParameterObject, value);
            }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        [Association("MarketObject-MarketSavedValueObjects")]
        public MarketObject Value
        {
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
                // Returns the MarketObject entity itself, or null when no market is set, whereas
                // MarketTestingValueObject returns the market's typed key instead.
                return this.Value;
            }
        }
        #endregion
    }
}
