/*
 * Stores how much of one open-trade quantity a single closing trade consumes, linking a
 * CloseTradeBaseObject to an OpenTradeQuantityObject. A sale that closes several purchases owns
 * one row per purchase, and the parent trade sums these rows in its criteria aliases. Both
 * references are two-way XPO associations, so setting either one also places the row in the
 * matching collection on the other object.
 */
namespace PortfolioManager.DatabaseModel {
    using System;
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo.Metadata;
    using DevExpress.Xpo.DB;
    
    
    public class CloseTradeQuantityObject : ModelObjectBase {
        public CloseTradeQuantityObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        
        private ModelKey<CloseTradeQuantityObject> typeSafeId;
        
        private OpenTradeQuantityObject openTradeQuantityObject;
        
        private CloseTradeBaseObject closeTradeBaseObject;
        
        private decimal quantity;
        
        /// <summary>
        /// Runs only for newly created rows; a new row therefore closes nothing until Quantity is
        /// assigned.
        /// </summary>
        public override void AfterConstruction() {
            base.AfterConstruction();
            this.Quantity = System.Decimal.Zero;
        }
        
        [NonPersistentAttribute()]
        public ModelKey<CloseTradeQuantityObject> TypeSafeCloseTradeQuantityObjectID {
            get {
                // Built once by converting this object to a ModelKey, then cached in the field.
                if (((object)this.typeSafeId == null)) {
                    this.typeSafeId = ((ModelKey<CloseTradeQuantityObject>)(this));
                }
                return this.typeSafeId;
            }
        }
        
        [AssociationAttribute("OpenTradeQuantityObject-CloseTradeQuantityObjects")]
        public OpenTradeQuantityObject OpenTradeQuantityObject {
            get {
                return this.openTradeQuantityObject;
            }
            set {
                base.SetPropertyValue<OpenTradeQuantityObject>("OpenTradeQuantityObject", ref this.openTradeQuantityObject, value);
            }
        }
        
        [AssociationAttribute("CloseTradeBaseObject-CloseTradeQuantityObjects")]
        public CloseTradeBaseObject CloseTradeBaseObject {
            get {
                return this.closeTradeBaseObject;
            }
            set {
                base.SetPropertyValue<CloseTradeBaseObject>("CloseTradeBaseObject", ref this.closeTradeBaseObject, value);
            }
        }
        
        /// <summary>
        /// decimal(18, 6) allows 6 fractional digits and 12 integer digits. Values with more
        /// decimals are rounded or rejected by the database when saved.
        /// </summary>
        [DbTypeAttribute("decimal(18, 6)")]
        public decimal Quantity {
            get {
                return this.quantity;
            }
            set {
                base.SetPropertyValue<decimal>("Quantity", ref this.quantity, value);
            }
        }
    }
}
