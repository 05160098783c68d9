/*
 * Stores a saved setting whose value is a directory path, which starts as null because
 * AfterConstruction sets no default.
 */
using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel.ObjectSetting
{
    public sealed class DirectoryPathSavedSettingValueObject : SavedSettingValueBaseObject
    {
        public DirectoryPathSavedSettingValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<DirectoryPathSavedSettingValueObject> _typeSafeDirectoryPathSavedSettingValueObjectID;

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        [NonPersistent]
        public ModelKey<DirectoryPathSavedSettingValueObject> TypeSafeDirectoryPathSavedSettingValueObjectID {
            get {
                if (ReferenceEquals(_typeSafeDirectoryPathSavedSettingValueObjectID, null)) {
                    // The key is built on first read from this object and cached, so every later
                    // read returns the same instance.
                    _typeSafeDirectoryPathSavedSettingValueObjectID = this;
                }
                return _typeSafeDirectoryPathSavedSettingValueObjectID;
            }
        }

        private string _Value;

        /// <summary>
        /// The column holds at most 260 characters, so a longer path cannot be stored in full.
        /// </summary>
        [Size(260)]
        public string Value {
            get => _Value;
            set => SetPropertyValue(nameof(Value), ref _Value, value);
        }

    }
}
