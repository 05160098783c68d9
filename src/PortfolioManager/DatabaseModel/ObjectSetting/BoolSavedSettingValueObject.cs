/*
 * Stores a saved setting whose value is a bool, which starts as false because AfterConstruction
 * sets no default.
 */
using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel.ObjectSetting
{
    public sealed class BoolSavedSettingValueObject : SavedSettingValueBaseObject
    {
        public BoolSavedSettingValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<BoolSavedSettingValueObject> _typeSafeBoolSavedSettingValueObjectID;

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        [NonPersistent]
        public ModelKey<BoolSavedSettingValueObject> TypeSafeBoolSavedSettingValueObjectID {
            get {
                if (ReferenceEquals(_typeSafeBoolSavedSettingValueObjectID, null)) {
                    // The key is built on first read from this object and cached, so every later
                    // read returns the same instance.
                    _typeSafeBoolSavedSettingValueObjectID = this;
                }
                return _typeSafeBoolSavedSettingValueObjectID;
            }
        }

        /// <summary>
        /// The change goes through SetPropertyValue, so the object is marked modified and
        /// dependents are notified only when the value differs.
        /// </summary>
        public bool Value {
            get => _Value;
            set => SetPropertyValue(nameof(Value), ref _Value, value);
        }
        private bool _Value;
    }
}
