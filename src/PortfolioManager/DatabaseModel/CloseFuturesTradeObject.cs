/*
 * Closing side of a futures trade. It exposes the first linked open trade as an
 * OpenFuturesTradeObject and reports Futures as its instrument type.
 */
using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel
{
    public sealed class CloseFuturesTradeObject : CloseMarginTradeBaseObject
    {
        public CloseFuturesTradeObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<CloseFuturesTradeObject> _typeSafeCloseFuturesTradeObjectId;

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        #region Clones System

        [NonPersistent]
        public ModelKey<CloseFuturesTradeObject> TypeSafeCloseFuturesTradeObjectID
        {
            get
            {
                if (_typeSafeCloseFuturesTradeObjectId == null)
                    _typeSafeCloseFuturesTradeObjectId = this;

                return _typeSafeCloseFuturesTradeObjectId;
            }
        }

        #endregion Clones System

        public OpenFuturesTradeObject FirstOpenFuturesTradeObject
        {
            // A null first open trade comes back as null; any open trade that is not a futures
            // trade makes the cast throw InvalidCastException.
            get { return (OpenFuturesTradeObject)FirstOpenTradeBaseObject; }
        }

        /// <summary>
        /// Each concrete close trade returns its own constant here.
        /// </summary>
        public override InstrumentType InstrumentType
        {
            get { return InstrumentType.Futures; }
        }
    }
}
