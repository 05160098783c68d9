/*
 * Shared base for the forex, futures and share-margin close trades, giving them a cast of the
 * first open trade to the margin open-trade base type.
 */
using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel
{
    /// <summary>
    /// On a class, NonPersistent keeps XPO from creating a table for it; its persistent members are
    /// stored with each concrete subclass.
    /// </summary>
    [NonPersistent]
    public abstract class CloseMarginTradeBaseObject : CloseTradeBaseObject
    {
        protected CloseMarginTradeBaseObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<CloseMarginTradeBaseObject> _typeSafeCloseMarginTradeBaseObjectId;
       
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        #region Clones System

        [NonPersistent]
        public ModelKey<CloseMarginTradeBaseObject> TypeSafeCloseMarginTradeBaseObjectID
        {
            get
            {
                if (_typeSafeCloseMarginTradeBaseObjectId == null)
                    _typeSafeCloseMarginTradeBaseObjectId = this;

                return _typeSafeCloseMarginTradeBaseObjectId;
            }
        }

        #endregion Clones System

        /// <summary>
        /// This throws InvalidCastException if the first open trade is not a margin trade; null is
        /// returned as null.
        /// </summary>
        public OpenMarginTradeBaseObject FirstOpenMarginTradeBaseObject
        {
            get { return (OpenMarginTradeBaseObject)FirstOpenTradeBaseObject; }
        }
    }
}
