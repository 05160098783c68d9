/*
 * Persists one message produced for an alert, linked both to the AlertObject that produced it and
 * to the owning UserObject through the matching association names.
 */
using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel
{
    public class AlertResultObject : ModelObjectBase
    {
        public AlertResultObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<AlertResultObject> _typeSafeAlertResultObjectId;
        private bool _markForDeletion;
        private UserObject _userObject;
        private AlertObject _alertObject;
        private string _message;

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        #region Clones System

        [NonPersistent]
        public ModelKey<AlertResultObject> TypeSafeAlertResultObjectID
        {
            get
            {
                // The key is created from this object on first access and cached for later reads.
                if (_typeSafeAlertResultObjectId == null)
                    _typeSafeAlertResultObjectId = this;

                return _typeSafeAlertResultObjectId;
            }
        }

        #endregion Clones System

        /// <summary>
        /// The flag still raises change notifications through SetPropertyValue, but it is never
        /// written to the database, so it resets once the object is reloaded.
        /// </summary>
        [NonPersistent]
        public bool MarkForDeletion
        {
            get { return _markForDeletion; }
            set { SetPropertyValue("MarkForDeletion", ref _markForDeletion, value); }
        }

        [Association("UserObject-AlertResultObjects")]
        public UserObject UserObject
        {
            get { return _userObject; }
            set { SetPropertyValue("UserObject", ref _userObject, value); }
        }

        [Association("AlertObject-AlertResultObjects")]
        public AlertObject AlertObject
        {
            get { return _alertObject; }
            set { SetPropertyValue("AlertObject", ref _alertObject, value); }
        }

        /// <summary>
        /// The column holds up to 2048 characters, the same limit as the alert's Description.
        /// </summary>
        [Size(2048)]
        public string Message
        {
            get { return _message; }
            set { SetPropertyValue("Message", ref _message, value); }
        }
    }
}
