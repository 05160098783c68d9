/*
 * Stores one saved value of a trade-groups parameter as a set of trade groups linked through a
 * join entity. The parameter it belongs to is the many side of the association that
 * TradeGroupsParameterObject aggregates. Value presents the trade groups behind the aggregated
 * link objects, and its setter merges into the existing collection rather than replacing it.
 */
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel.Formula;
using System.Collections.Generic;

namespace PortfolioManager.DatabaseModel.Formula
{
    public sealed class TradeGroupsSavedValueObject : SavedValueObject
    {
        public TradeGroupsSavedValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Typed key cached after its first computation.
        /// </summary>
        private ModelKey<TradeGroupsSavedValueObject> _TypeSafeTradeGroupsSavedValueObjectID;
        private TradeGroupsParameterObject _TradeGroupsParameterObject;

        [NonPersistent()]
        public ModelKey<TradeGroupsSavedValueObject> TypeSafeTradeGroupsSavedValueObjectID
        {
            get
            {
                if (this._TypeSafeTradeGroupsSavedValueObjectID == null)
                {
                    this._TypeSafeTradeGroupsSavedValueObjectID = (ModelKey<TradeGroupsSavedValueObject>)this;
                }

                return this._TypeSafeTradeGroupsSavedValueObjectID;
            }
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Must use the same association name as
        /// TradeGroupsParameterObject.TradeGroupsSavedValueObjects so that XPO pairs the two ends.
        /// </summary>
        [Association("TradeGroupsParameterObject-TradeGroupsSavedValueObjects")]
        [ExplicitLoading()]
        public TradeGroupsParameterObject TradeGroupsParameterObject
        {
            get { return this._TradeGroupsParameterObject; }
            set { base.SetPropertyValue("TradeGroupsParameterObject", ref this._TradeGroupsParameterObject, value); }
        }

        /// <summary>
        /// Returns the live trade-group collection itself and not copied keys, unlike the
        /// testing-value variant.
        /// </summary>
        public override object ValueAsObject
        {
            get { return this.Value; }
        }

        /// <summary>
        /// Join entities owned by this saved value; because they are aggregated, deleting the saved
        /// value also deletes its links.
        /// </summary>
        [Aggregated(), Association("TradeGroupsSavedValueObject-TradeGroupToTradeGroupsSavedValueLinkObjects")]
        public IList<TradeGroupToTradeGroupsSavedValueLinkObject> TradeGroupToTradeGroupsSavedValueLinkObjects
        {
            get
            {
                return GetList<TradeGroupToTradeGroupsSavedValueLinkObject>("TradeGroupToTradeGroupsSavedValueLinkObjects");
            }
        }

        /// <summary>
        /// Exposes the TradeGroupObject member of each link object as a plain many-to-many list.
        /// </summary>
        [ManyToManyAlias("TradeGroupToTradeGroupsSavedValueLinkObjects", "TradeGroupObject")]
        public IList<TradeGroupObject> Value
        {
            get
            {
                return GetList<TradeGroupObject>("Value");
            }

            set
            {
                // The getter always returns the XPO-managed collection, so assignment hands that
                // collection and the incoming items to SyncByOid instead of swapping the
                // reference.
                ListExtensions.SyncByOid(this.Value, value);
            }
        }
    }
}
