/*
 * Holds a trade-group selection used as a testing value, linked through its own join entity like
 * the saved-value variant. ValueAsObject turns the selection into an array of typed trade-group
 * keys, which has the same shape as the parameter's default value.
 */
using DevExpress.Xpo;
using System.Collections.Generic;
using System.Linq;

namespace PortfolioManager.DatabaseModel.Formula
{
    public sealed class TradeGroupsTestingValueObject : TestingValueObject
    {
        public TradeGroupsTestingValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Typed key computed on first read and cached.
        /// </summary>
        private ModelKey<TradeGroupsTestingValueObject> _TypeSafeTradeGroupsTestingValueObjectID;

        [NonPersistent()]
        public ModelKey<TradeGroupsTestingValueObject> TypeSafeTradeGroupsTestingValueObjectID
        {
            get
            {
                if (this._TypeSafeTradeGroupsTestingValueObjectID == null)
                {
                    this._TypeSafeTradeGroupsTestingValueObjectID = (ModelKey<TradeGroupsTestingValueObject>)this;
                }

                return this._TypeSafeTradeGroupsTestingValueObjectID;
            }
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        public override object ValueAsObject
        {
            // Projects each linked trade group to its typed key and materialises the result as an
            // array, so an empty selection yields a zero-length ModelKey<TradeGroupObject>[] just
            // like TradeGroupsParameterObject.DefaultValue.
            get { return this.Value.Select(unit => unit.TypeSafeTradeGroupObjectID).ToArray(); }
        }

        /// <summary>
        /// Aggregated links are deleted together with this testing value.
        /// </summary>
        [Aggregated(), Association("TradeGroupsTestingValueObject-TradeGroupToTradeGroupsTestingValueLinkObjects")]
        public IList<TradeGroupToTradeGroupsTestingValueLinkObject> TradeGroupToTradeGroupsTestingValueLinkObjects
        {
            get
            {
                return GetList<TradeGroupToTradeGroupsTestingValueLinkObject>("TradeGroupToTradeGroupsTestingValueLinkObjects");
            }
        }

        /// <summary>
        /// The many-to-many view is built from the TradeGroupObject side of each link object.
        /// </summary>
        [ExplicitLoading()]
        [ManyToManyAlias("TradeGroupToTradeGroupsTestingValueLinkObjects", "TradeGroupObject")]
        public IList<TradeGroupObject> Value
        {
            get
            {
                return GetList<TradeGroupObject>("Value");
            }

            set
            {
                // Merges into the live collection returned by the getter rather than replacing it.
                ListExtensions.SyncByOid(this.Value, value);
            }
        }
    }
}
