/*
 * Closing side of a plain share trade. It derives directly from CloseTradeBaseObject rather than
 * the margin base, types the first open trade and reports Share.
 */
using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel
{
    public sealed class CloseShareTradeObject : CloseTradeBaseObject
    {
        public CloseShareTradeObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<CloseShareTradeObject> _typeSafeCloseShareTradeObjectId;
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        #region Clones System

        [NonPersistent]
        public ModelKey<CloseShareTradeObject> TypeSafeCloseShareTradeObjectID
        {
            get
            {
                if (_typeSafeCloseShareTradeObjectId == null)
                    _typeSafeCloseShareTradeObjectId = this;

                return _typeSafeCloseShareTradeObjectId;
            }
        }

        #endregion Clones System

        /// <summary>
        /// The cast throws InvalidCastException if the first open trade is not an
        /// OpenShareTradeObject; null is passed through.
        /// </summary>
        public OpenShareTradeObject FirstOpenShareTradeObject
        {
            get { return (OpenShareTradeObject)FirstOpenTradeBaseObject; }
        }

        /// <summary>
        /// This constant separates plain share closes from share margin closes.
        /// </summary>
        public override InstrumentType InstrumentType
        {
            get { return InstrumentType.Share; }
        }
    }
}
