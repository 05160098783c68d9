/*
 * Stores a lot created by a share split as a subtype of the open-trade quantity lot, adding the
 * split date, the old and new quantities, a fractional remainder and how that remainder is
 * rounded. Because the base class's EffectiveDateTime alias tests for this type, a split lot is
 * dated by SplitEffectiveDateTime instead of its trade's transaction time.
 */
using DevExpress.Xpo;
using System;

namespace PortfolioManager.DatabaseModel
{
    public class OpenTradeSplitQuantityObject : OpenTradeQuantityObject
    {
        public OpenTradeSplitQuantityObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // Newly created split lots round down unless a caller chooses otherwise.
            this.RoundingType = RoundingType.Down;
        }

        [NonPersistent]
        public ModelKey<OpenTradeSplitQuantityObject> TypeSafeOpenTradeSplitQuantityObjectID
        {
            get
            {
                if (this.typeSafeOpenTradeSplitQuantityObjectID == null) this.typeSafeOpenTradeSplitQuantityObjectID = this;
                return this.typeSafeOpenTradeSplitQuantityObjectID;
            }
        }

        private ModelKey<OpenTradeSplitQuantityObject> typeSafeOpenTradeSplitQuantityObjectID;

        public DateTime SplitEffectiveDateTime
        {
            get { return this.splitEffectiveDateTime; }
            set { SetPropertyValue(nameof(this.SplitEffectiveDateTime), ref this.splitEffectiveDateTime, value); }
        }

        /// <summary>
        /// With scale equal to precision the column holds no whole digits, so only values below one
        /// in magnitude fit.
        /// </summary>
        [DbType("decimal(18, 18)")]
        public decimal FractionalQuantity
        {
            get { return this.fractionalQuantity; }
            set { SetPropertyValue(nameof(this.FractionalQuantity), ref this.fractionalQuantity, value); }
        }

        [DbType("decimal(18, 6)")]
        public decimal OriginalQuantity
        {
            get { return this.originalQuantity; }
            set { SetPropertyValue(nameof(this.OriginalQuantity), ref this.originalQuantity, value); }
        }

        [DbType("decimal(18, 6)")]
        public decimal NewQuantity
        {
            get { return this.newQuantity; }
            set { SetPropertyValue(nameof(this.NewQuantity), ref this.newQuantity, value); }
        }

        /// <summary>
        /// Worked out on every read and never stored, e.g. OriginalQuantity 100 and NewQuantity 300
        /// give 3; an OriginalQuantity of zero makes the decimal division throw
        /// DivideByZeroException.
        /// </summary>
        [NonPersistent]
        public decimal SplitRatio
        {
            get { return this.NewQuantity / this.OriginalQuantity; }
        }

        public RoundingType RoundingType
        {
            get { return this.roundingType; }
            set { SetPropertyValue(nameof(this.RoundingType), ref this.roundingType, value); }
        }

        private DateTime splitEffectiveDateTime;
        private decimal fractionalQuantity;
        private decimal originalQuantity;
        private decimal newQuantity;
        private RoundingType roundingType;
    }
}
