/*
 * Persists one priced quantity lot of an open trade and works out, from its linked close-trade
 * quantities, how much of the lot has been sold and how much is left. Stored columns (order,
 * price, quantity, sold limits, stop loss and target) are set through SetPropertyValue so the unit
 * of work tracks each change. Sold, unsold, status and date values are persistent aliases: the
 * expression in each attribute is evaluated by EvaluateAlias over the CloseTradeQuantityObjects
 * collection, so they always reflect the current set of closes. Several aliases build on others,
 * so renaming a property means updating every expression string that names it.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;

namespace PortfolioManager.DatabaseModel
{
    public class OpenTradeQuantityObject : ModelObjectBase
    {
        public OpenTradeQuantityObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Gives a newly built lot zeroed values; MinQuantityAllowed, HasStopLoss, StopLoss,
        /// HasTarget and Target are not set here and keep their C# type defaults of zero or false.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            this.Order = 0;
            this.Price = 0.0m;
            this.MaxSoldQuantityAllowed = 0.0m;
            this.QuantitySoldPreviouslyWithPendingExcluded = 0.0m;
            this.Quantity = 0.0m;
        }

        [NonPersistent]
        public ModelKey<OpenTradeQuantityObject> TypeSafeOpenTradeQuantityObjectID
        {
            get
            {
                // The key is built from this object on first read and then reused from the field,
                // so every later read returns the same instance.
                if (this.typeSafeOpenTradeQuantityObjectID == null) this.typeSafeOpenTradeQuantityObjectID = this;
                return this.typeSafeOpenTradeQuantityObjectID;
            }
        }

        private ModelKey<OpenTradeQuantityObject> typeSafeOpenTradeQuantityObjectID;

        /// <summary>
        /// Owning open trade; its TransactionDateTime is what EffectiveDateTime falls back to for
        /// lots that are not splits.
        /// </summary>
        [Association("OpenTradeBaseObject-OpenTradeQuantityObjects")]
        public OpenTradeBaseObject OpenTradeBaseObject
        {
            get { return this.openTradeBaseObject; }
            set { SetPropertyValue(nameof(this.OpenTradeBaseObject), ref this.openTradeBaseObject, value); }
        }

        /// <summary>
        /// A split lot reports its SplitEffectiveDateTime, while any other lot reports the owning
        /// trade's TransactionDateTime, so the IsInstanceOfType check must name the subclass
        /// exactly as written.
        /// </summary>
        [PersistentAlias("Iif(IsInstanceOfType(This, 'OpenTradeSplitQuantityObject'), <OpenTradeSplitQuantityObject>SplitEffectiveDateTime, OpenTradeBaseObject.TransactionDateTime)")]
        public DateTime EffectiveDateTime
        {
            get { return Convert.ToDateTime(EvaluateAlias(nameof(this.EffectiveDateTime))); }
        }

        public int Order
        {
            get { return this.order; }
            set { SetPropertyValue(nameof(this.Order), ref this.order, value); }
        }

        [DbType("decimal(18, 10)")]
        public decimal Price
        {
            get { return this.price; }
            set { SetPropertyValue(nameof(this.Price), ref this.price, value); }
        }

        /// <summary>
        /// Null when the lot has no closes at all; otherwise the latest close transaction time,
        /// with pending closes counted as well.
        /// </summary>
        [PersistentAlias("Iif(CloseTradeQuantityObjects.Exists, CloseTradeQuantityObjects.Max(CloseTradeBaseObject.TransactionDateTime), null)")]
        public DateTime? LastSoldDateTime
        {
            get { return (DateTime?)EvaluateAlias(nameof(this.LastSoldDateTime)); }
        }

        /// <summary>
        /// Gives 0 while any quantity is unsold, 1 when fully sold by non-pending closes only, and
        /// 2 when fully sold but some of it is still pending, e.g. Quantity 100 with 60 completed
        /// and 40 pending gives QuantitySold 100 and 60 excluded, so 2.
        /// </summary>
        [PersistentAlias("Iif(Quantity = QuantitySold, Iif(QuantitySold = QuantitySoldWithPendingExcluded, 1, 2), 0)")]
        public OpenTradeSoldStatus SoldStatus
        {
            get { return (OpenTradeSoldStatus)EvaluateAlias(nameof(this.SoldStatus)); }
        }

        [DbType("decimal(18, 6)")]
        public decimal MaxSoldQuantityAllowed
        {
            get { return this.maxSoldQuantityAllowed; }
            set { SetPropertyValue(nameof(this.MaxSoldQuantityAllowed), ref this.maxSoldQuantityAllowed, value); }
        }

        [DbType("decimal(18, 6)")]
        public decimal MinQuantityAllowed
        {
            get { return this.minSoldQuantityAllowed; }
            set { SetPropertyValue(nameof(this.MinQuantityAllowed), ref this.minSoldQuantityAllowed, value); }
        }

        [DbType("decimal(18, 6)")]
        public decimal QuantitySoldPreviouslyWithPendingExcluded
        {
            get { return this.quantitySoldPreviouslyWithPendingExcluded; }
            set { SetPropertyValue(nameof(this.QuantitySoldPreviouslyWithPendingExcluded), ref this.quantitySoldPreviouslyWithPendingExcluded, value); }
        }

        [DbType("decimal(18, 6)")]
        public decimal Quantity
        {
            get { return this.quantity; }
            set { SetPropertyValue(nameof(this.Quantity), ref this.quantity, value); }
        }

        /// <summary>
        /// Counts pending closes as sold: Quantity 100 with 60 completed and 40 pending gives 0.
        /// </summary>
        [PersistentAlias("Quantity - QuantitySold")]
        public decimal QuantityUnsold
        {
            get { return Convert.ToDecimal(EvaluateAlias(nameof(this.QuantityUnsold))); }
        }

        [PersistentAlias("CloseTradeQuantityObjects.Sum(Quantity)")]
        public decimal QuantitySold
        {
            get { return Convert.ToDecimal(EvaluateAlias(nameof(this.QuantitySold))); }
        }

        /// <summary>
        /// Treats pending closes as still unsold: the same 100 with 60 completed and 40 pending
        /// gives 40.
        /// </summary>
        [PersistentAlias("Quantity - QuantitySoldWithPendingExcluded")]
        public decimal QuantityUnsoldWithPendingIncluded
        {
            get { return Convert.ToDecimal(EvaluateAlias(nameof(this.QuantityUnsoldWithPendingIncluded))); }
        }

        /// <summary>
        /// Sums only closes whose parent close trade has IsPending false.
        /// </summary>
        [PersistentAlias("CloseTradeQuantityObjects[CloseTradeBaseObject.IsPending = false].Sum(Quantity)")]
        public decimal QuantitySoldWithPendingExcluded
        {
            get { return Convert.ToDecimal(EvaluateAlias(nameof(this.QuantitySoldWithPendingExcluded))); }
        }

        /// <summary>
        /// Every close that draws on this lot; all the sold, unsold and status aliases above are
        /// computed from this collection.
        /// </summary>
        [Association("OpenTradeQuantityObject-CloseTradeQuantityObjects")]
        public IList<CloseTradeQuantityObject> CloseTradeQuantityObjects
        {
            get { return GetList<CloseTradeQuantityObject>(nameof(this.CloseTradeQuantityObjects)); }
        }

        public bool HasStopLoss
        {
            get { return this.hasStopLoss; }
            set { SetPropertyValue(nameof(this.HasStopLoss), ref this.hasStopLoss, value); }
        }

        [DbType("decimal(18, 10)")]
        public decimal StopLoss
        {
            get { return this.stopLoss; }
            set { SetPropertyValue(nameof(this.StopLoss), ref this.stopLoss, value); }
        }

        public bool HasTarget
        {
            get { return this.hasTarget; }
            set { SetPropertyValue(nameof(this.HasTarget), ref this.hasTarget, value); }
        }

        [DbType("decimal(18, 10)")]
        public decimal Target
        {
            get { return this.target; }
            set { SetPropertyValue(nameof(this.Target), ref this.target, value); }
        }

        private OpenTradeBaseObject openTradeBaseObject;
        private int order;
        private decimal price;
        private decimal maxSoldQuantityAllowed;
        private decimal minSoldQuantityAllowed;
        private decimal quantitySoldPreviouslyWithPendingExcluded;
        private decimal quantity;
        private bool hasStopLoss;
        private decimal stopLoss;
        private bool hasTarget;
        private decimal target;
    }
}
