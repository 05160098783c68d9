/*
 * Defines a persisted XPO note linked to a user and to an open or close trade record, with a kind,
 * a timestamp, a short title and long text. Each setter goes through SetPropertyValue so the
 * owning unit of work sees the change, and a new note has its timestamp set once when it is
 * constructed.
 */
using System;
using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel.TradingNote
{
    public class TradingNoteObject : ModelObjectBase
    {
        /// <summary>
        /// The note is created inside a UnitOfWork, which tracks it and its changes until they are
        /// committed.
        /// </summary>
        public TradingNoteObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Lazily filled cache for the typed key; it is never a database column.
        /// </summary>
        private ModelKey<TradingNoteObject> _TypeSafeTradingNoteObjectID;

        private UserObject fUserObject;
        private TradingNoteOwnerType fTradingNoteOwnerType;
        private OpenTradeBaseObject fOpenTradeBaseObject;
        private CloseTradeBaseObject fCloseTradeBaseObject;
        private TradingNoteType fTradingNoteType;
        private DateTime fDateTime;
        private string fTitle = null;
        private string fText;

        /// <summary>
        /// XPO runs this only for newly created objects, not for ones loaded from the database, so
        /// saved notes keep their stored timestamp while new ones take the local clock time.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            DateTime = DateTime.Now;
        }

        [NonPersistent]
        public ModelKey<TradingNoteObject> TypeSafeTradingNoteObjectID {
            get {
                // Converts this object to its typed key on first read and caches the result, so
                // later reads return the same instance.
                return this._TypeSafeTradingNoteObjectID ?? (this._TypeSafeTradingNoteObjectID = (ModelKey<TradingNoteObject>)this);
            }
        }

        /// <summary>
        /// The association name must match the paired collection on the other class for XPO to link
        /// both ends.
        /// </summary>
        [DevExpress.Xpo.Association("UserObject-TradingNoteObjects")]
        public UserObject UserObject
        {
            get { return fUserObject; }
            set { SetPropertyValue(StringResolver.GetString(-997516320), ref fUserObject, value); }
        }


        public TradingNoteOwnerType TradingNoteOwnerType
        {
            get { return fTradingNoteOwnerType; }
            set { SetPropertyValue(StringResolver.GetString(-997501637), ref fTradingNoteOwnerType, value); }
        }

        [DevExpress.Xpo.Association("OpenTradeBaseObject-TradingNoteObjects")]
        public OpenTradeBaseObject OpenTradeBaseObject
        {
            get { return fOpenTradeBaseObject; }
            set { SetPropertyValue(StringResolver.GetString(-997517233), ref fOpenTradeBaseObject, value); }
        }

        [DevExpress.Xpo.Association("CloseTradeBaseObject-TradingNoteObjects")]
        public CloseTradeBaseObject CloseTradeBaseObject
        {
            get { return fCloseTradeBaseObject; }
            set { SetPropertyValue(StringResolver.GetString(-997507923), ref fCloseTradeBaseObject, value); }
        }


        public TradingNoteType TradingNoteType
        {
            get { return fTradingNoteType; }
            set { SetPropertyValue(StringResolver.GetString(-997501660), ref fTradingNoteType, value); }
        }

        public DateTime DateTime
        {
            get { return fDateTime; }
            set { SetPropertyValue(StringResolver.GetString(-997515309), ref fDateTime, value); }
        }

        /// <summary>
        /// Caps the database column at 256 characters; Title stays null until it is set.
        /// </summary>
        [Size(256)]
        public string Title
        {
            get { return fTitle; }
            set { SetPropertyValue(StringResolver.GetString(-997501686), ref fTitle, value); }
        }

        /// <summary>
        /// Sized for long note bodies, far larger than the Title column.
        /// </summary>
        [Size(65536)]
        public string Text
        {
            get { return fText; }
            set { SetPropertyValue(StringResolver.GetString(-997501690), ref fText, value); }
        }
    }
}
