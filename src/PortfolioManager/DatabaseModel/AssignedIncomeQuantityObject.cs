/*
 * Persists how much of an income record is assigned to one open trade. Each instance joins one
 * IncomeBaseObject to one OpenTradeBaseObject and carries the assigned Quantity, so either side
 * can reach its assignments through the two associations.
 */
using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel
{
    public sealed class AssignedIncomeQuantityObject : ModelObjectBase
    {
        public AssignedIncomeQuantityObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<AssignedIncomeQuantityObject> _typeSafeAssignedIncomeQuantityObjectId;
        private OpenTradeBaseObject _openTradeBaseObject;
        private IncomeBaseObject _incomeBaseObject;
        private decimal _quantity;

        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // New assignments start at zero; loaded objects keep their stored quantity, because
            // AfterConstruction runs only on creation.
            Quantity = decimal.Zero;
        }

        #region Clones System

        [NonPersistent]
        public ModelKey<AssignedIncomeQuantityObject> TypeSafeAssignedIncomeQuantityObjectID
        {
            get
            {
                // The key is built from this object on first read and cached in the field.
                if (_typeSafeAssignedIncomeQuantityObjectId == null)
                    _typeSafeAssignedIncomeQuantityObjectId = this;

                return _typeSafeAssignedIncomeQuantityObjectId;
            }
        }

        #endregion Clones System

        [Association("OpenTradeBaseObject-AssignedIncomeQuantityObjects")]
        public OpenTradeBaseObject OpenTradeBaseObject
        {
            get { return _openTradeBaseObject; }
            set { SetPropertyValue("OpenTradeBaseObject", ref _openTradeBaseObject, value); }
        }

        [Association("IncomeBaseObject-AssignedIncomeQuantityObjects")]
        public IncomeBaseObject IncomeBaseObject
        {
            get { return _incomeBaseObject; }
            set { SetPropertyValue("IncomeBaseObject", ref _incomeBaseObject, value); }
        }

        /// <summary>
        /// decimal(18, 6) allows 12 digits before the point and 6 after, so a quantity such as
        /// 0.1234567 cannot keep its seventh fractional digit in the database.
        /// </summary>
        [DbType("decimal(18, 6)")]
        public decimal Quantity
        {
            get { return _quantity; }
            set { SetPropertyValue("Quantity", ref _quantity, value); }
        }
    }
}
