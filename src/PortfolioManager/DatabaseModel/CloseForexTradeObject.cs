/*
 * Closing side of a forex trade. It adds a typed view of the first linked open trade and reports
 * Forex as its instrument type.
 */
using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel
{
    public sealed class CloseForexTradeObject : CloseMarginTradeBaseObject
    {
        public CloseForexTradeObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<CloseForexTradeObject> _typeSafeCloseForexTradeObjectId;
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        #region Clones System

        [NonPersistent]
        public ModelKey<CloseForexTradeObject> TypeSafeCloseForexTradeObjectID
        {
            get
            {
                if (_typeSafeCloseForexTradeObjectId == null)
                    _typeSafeCloseForexTradeObjectId = this;

                return _typeSafeCloseForexTradeObjectId;
            }
        }

        #endregion Clones System

        public OpenForexTradeObject FirstOpenForexTradeObject
        {
            // This is a direct cast: null passes through as null, but a first open trade of
            // another type throws InvalidCastException.
            get { return (OpenForexTradeObject)FirstOpenTradeBaseObject; }
        }

        /// <summary>
        /// The value is fixed per subclass, so callers can tell close-trade kinds apart without
        /// type checks.
        /// </summary>
        public override InstrumentType InstrumentType
        {
            get { return InstrumentType.Forex; }
        }
    }
}
