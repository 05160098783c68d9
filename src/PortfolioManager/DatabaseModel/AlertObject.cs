/*
 * Persists a user's alert definition through XPO. It belongs to one UserObject, points at a
 * condition formula and a message formula, and keeps the saved values for each formula in two
 * owned lists. It also links to the AlertResultObjects it has produced. Every setter goes through
 * SetPropertyValue, so XPO tracks each change until the owning UnitOfWork commits.
 */
using System.Collections.Generic;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel.Formula;

namespace PortfolioManager.DatabaseModel
{
    public class AlertObject : ModelObjectBase
    {
        public AlertObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<AlertObject> _typeSafeAlertObjectId;
        private UserObject _userObject;
        private AlertType _alertType;
        private bool _active;
        private string _name;
        private string _description;
        private FormulaObject _conditionFormulaObject;
        private FormulaObject _messageFormulaObject;

        /// <summary>
        /// XPO runs this only for objects newly created in code, not for ones loaded from the
        /// database, so a new alert starts inactive until Active is set.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            Active = false;
        }

        #region Clones System

        [NonPersistent]
        public ModelKey<AlertObject> TypeSafeAlertObjectID
        {
            get
            {
                // The key is built from this object on first read and then reused; being
                // non-persistent, it is rebuilt after each load.
                if (_typeSafeAlertObjectId == null)
                    _typeSafeAlertObjectId = this;

                return _typeSafeAlertObjectId;
            }
        }

        #endregion Clones System

        /// <summary>
        /// In DevExpress collections are called Lists
        /// </summary>
        [Association("ConditionFormulaAlertObject-ConditionFormulaSavedValueObjects"), Aggregated]
        public IList<SavedValueObject> ConditionFormulaSavedValueObjects
        {
            // Aggregated makes these saved values owned by the alert, so XPO deletes them with it;
            // the association name has to match the one on the SavedValueObject side.
            get { return GetList<SavedValueObject>("ConditionFormulaSavedValueObjects"); }
        }

        [Association("MessageFormulaAlertObject-MessageFormulaSavedValueObjects"), Aggregated]
        public IList<SavedValueObject> MessageFormulaSavedValueObjects
        {
            get { return GetList<SavedValueObject>("MessageFormulaSavedValueObjects"); }
        }

        /// <summary>
        /// This association is not aggregated, so deleting an alert does not by itself delete its
        /// results; the same association name appears on AlertResultObject.AlertObject.
        /// </summary>
        [Association("AlertObject-AlertResultObjects")]
        public IList<AlertResultObject> AlertResultObjects
        {
            get { return GetList<AlertResultObject>("AlertResultObjects"); }
        }

        [Association("UserObject-AlertObjects")]
        public UserObject UserObject
        {
            get { return _userObject; }
            set { SetPropertyValue("UserObject", ref _userObject, value); }
        }

        public AlertType AlertType
        {
            get { return _alertType; }
            set { SetPropertyValue("AlertType", ref _alertType, value); }
        }

        public bool Active
        {
            get { return _active; }
            set { SetPropertyValue("Active", ref _active, value); }
        }

        /// <summary>
        /// The unique index covers Name together with UserObject, so one user cannot have two
        /// alerts with the same name, while different users can.
        /// </summary>
        [Size(64), Indexed("UserObject", Unique = true)]
        public string Name
        {
            get { return _name; }
            set { SetPropertyValue("Name", ref _name, value); }
        }

        [Size(2048)]
        public string Description
        {
            get { return _description; }
            set { SetPropertyValue("Description", ref _description, value); }
        }

        [Association("ConditionFormulaObject-ConditionAlertObjects")]
        public FormulaObject ConditionFormulaObject
        {
            get { return _conditionFormulaObject; }
            set { SetPropertyValue("ConditionFormulaObject", ref _conditionFormulaObject, value); }
        }

        [Association("MessageFormulaObject-MessageAlertObjects")]
        public FormulaObject MessageFormulaObject
        {
            get { return _messageFormulaObject; }
            set { SetPropertyValue("MessageFormulaObject", ref _messageFormulaObject, value); }
        }
    }
}
