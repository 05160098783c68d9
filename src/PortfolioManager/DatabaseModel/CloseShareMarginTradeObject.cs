/*
 * Closing side of a share margin trade. Like the other margin close trades, it types the first
 * linked open trade and reports ShareMargin as its instrument type.
 */
using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel
{
    public sealed class CloseShareMarginTradeObject : CloseMarginTradeBaseObject
    {
        public CloseShareMarginTradeObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<CloseShareMarginTradeObject> _typeSafeCloseShareMarginTradeObjectId;
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        #region Clones System

        [NonPersistent]
        public ModelKey<CloseShareMarginTradeObject> TypeSafeCloseShareMarginTradeObjectID
        {
            get
            {
                if (_typeSafeCloseShareMarginTradeObjectId == null)
                    _typeSafeCloseShareMarginTradeObjectId = this;

                return _typeSafeCloseShareMarginTradeObjectId;
            }
        }

        #endregion Clones System

        public OpenShareMarginTradeObject FirstOpenShareMarginTradeObject
        {
            // The cast expects the first open trade to be an OpenShareMarginTradeObject; a
            // different type throws InvalidCastException, while null stays null.
            get { return (OpenShareMarginTradeObject)FirstOpenTradeBaseObject; }
        }

        /// <summary>
        /// ShareMargin is returned regardless of the object's state.
        /// </summary>
        public override InstrumentType InstrumentType
        {
            get { return InstrumentType.ShareMargin; }
        }
    }
}
