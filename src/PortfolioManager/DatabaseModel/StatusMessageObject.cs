/*
 * Persistent status message that belongs to a user. It stores a message type, a public flag, a
 * short text of up to 512 characters and an unlimited data payload. It also has two values that
 * are never written to the database: a deletion mark held only in memory, and a display string
 * built from the inherited creation time and the text.
 */
using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel
{
    public class StatusMessageObject : ModelObjectBase
    {
        public StatusMessageObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// XPO calls this only for newly created objects, not for ones loaded from the database.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // The flag goes through SetPropertyValue, so setting it raises a change notification,
            // but it is non-persistent and is false again on every reload.
            IsMarkedForDeletion = false;
        }

        [NonPersistent]
        public ModelKey<StatusMessageObject> TypeSafeStatusMessageObjectID
        {
            get
            {
                if (_typeSafeStatusMessageObjectID == null)
                    _typeSafeStatusMessageObjectID = this;

                return _typeSafeStatusMessageObjectID;
            }
        }

        /// <summary>
        /// In-memory mark only; code can use it to flag messages for later removal without touching
        /// the database.
        /// </summary>
        [NonPersistent]
        public bool IsMarkedForDeletion
        {
            get
            {
                return _isMarkedForDeletion;
            }
            set
            {
                SetPropertyValue(nameof(IsMarkedForDeletion), ref _isMarkedForDeletion, value);
            }
        }

        /// <summary>
        /// Setting this also updates the user's StatusMessageObjects collection, because both ends
        /// of an XPO association are kept in sync.
        /// </summary>
        [Association("UserObject-StatusMessageObjects")]
        public UserObject UserObject
        {
            get
            {
                return _userObject;
            }
            set
            {
                SetPropertyValue(nameof(UserObject), ref _userObject, value);
            }
        }

        public bool IsPublic
        {
            get
            {
                return _isPublic;
            }
            set
            {
                SetPropertyValue(nameof(IsPublic), ref _isPublic, value);
            }
        }

        public Core.MessageType MessageType
        {
            get
            {
                return _messageType;
            }
            set
            {
                SetPropertyValue(nameof(MessageType), ref _messageType, value);
            }
        }

        /// <summary>
        /// The column is limited to 512 characters.
        /// </summary>
        [Size(512)]
        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                SetPropertyValue(nameof(Message), ref _message, value);
            }
        }

        /// <summary>
        /// Unlimited size maps to a large text column, so it can hold payloads of any length.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string Data
        {
            get
            {
                return _data;
            }
            set
            {
                SetPropertyValue(nameof(Data), ref _data, value);
            }
        }

        [NonPersistent]
        public string FormattedMessage
        {
            get
            {
                // For example, a message "Saved" gives the CreatedAt value formatted with the
                // current culture, a space, and then "Saved". A null Message yields only the date
                // followed by a trailing space.
                return string.Format("{0} {1}", CreatedAt, Message);
            }
        }

        #region Private variables...
        private ModelKey<StatusMessageObject> _typeSafeStatusMessageObjectID;

        private bool _isMarkedForDeletion;
        private UserObject _userObject;
        private bool _isPublic;
        private Core.MessageType _messageType;
        private string _message;
        private string _data;
        #endregion
    }
}
