/*
 * Describes a market-typed formula parameter and the market values saved for it in the aggregated
 * MarketSavedValueObjects collection; those saved values are deleted together with the parameter.
 * It stores no default of its own: DefaultValue is computed on each read from
 * SharedInstanceHolder, and DefaultValueAsObject passes that key to code that handles parameters
 * of any type.
 */
namespace PortfolioManager.DatabaseModel.Formula
{
    using System.Collections.Generic;

    using DevExpress.Xpo;

    /// <summary>
    /// The market parameter object.
    /// </summary>
    public sealed class MarketParameterObject : ParameterObject
    {
        public MarketParameterObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<MarketParameterObject> typeSafeMarketParameterObjectId;

        /// <summary>
        /// The after construction.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        #region Public properties

        /// <summary>
        /// Gets the type safe market parameter object id.
        /// </summary>
        [NonPersistent]
        public ModelKey<MarketParameterObject> TypeSafeMarketParameterObjectID
        {
            get
            {
                // Converted from this object on first read and then cached; ReferenceEquals avoids
                // any overloaded equality on ModelKey.
                if (ReferenceEquals(this.typeSafeMarketParameterObjectId, null))
                {
                    this.typeSafeMarketParameterObjectId = (ModelKey<MarketParameterObject>)this;
                }

                return this.typeSafeMarketParameterObjectId;
            }
        }

        #region Associated collections

        /// <summary>
        /// Gets the market saved value objects.
        /// </summary>
        [Association("MarketParameterObject-MarketSavedValueObjects"), Aggregated]
        public IList<MarketSavedValueObject> MarketSavedValueObjects
        {
            get
            {
                return GetList<MarketSavedValueObject>("MarketSavedValueObjects");
            }
        }

        #endregion

        /// <inheritdoc />
        public override object DefaultValueAsObject
        {
            get
            {
                return this.DefaultValue;
            }
        }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        [NonPersistent]
        public ModelKey<MarketObject> DefaultValue
        {
            get
            {
                // The result is neither cached nor settable, so every read converts whatever
                // SharedInstanceHolder.GetInstance() currently returns; the result is the key of a
                // market, not a MarketObject entity.
                return (ModelKey<MarketObject>)SharedInstanceHolder.GetInstance();
            }
        }

        #endregion
    }
}
