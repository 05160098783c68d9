/*
 * Stores a saved setting whose value is a DateTime, which starts as DateTime.MinValue because
 * AfterConstruction sets no default.
 */
using System;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel.ObjectSetting
{
    public sealed class DateTimeSavedSettingValueObject : SavedSettingValueBaseObject
    {
        public DateTimeSavedSettingValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<DateTimeSavedSettingValueObject> _typeSafeDateTimeSavedSettingValueObjectID;

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        [NonPersistent]
        public ModelKey<DateTimeSavedSettingValueObject> TypeSafeDateTimeSavedSettingValueObjectID {
            get {
                if (ReferenceEquals(_typeSafeDateTimeSavedSettingValueObjectID, null)) {
                    // The key is built on first read from this object and cached, so every later
                    // read returns the same instance.
                    _typeSafeDateTimeSavedSettingValueObjectID = this;
                }
                return _typeSafeDateTimeSavedSettingValueObjectID;
            }
        }

        private DateTime _Value;

        /// <summary>
        /// UtcDateTimeConverter converts the value between the form held in memory and the stored
        /// column, just as it does for the timestamps in ModelObjectBase.
        /// </summary>
        [ValueConverter(typeof(UtcDateTimeConverter))]
        public DateTime Value {
            get => _Value;
            set => SetPropertyValue(nameof(Value), ref _Value, value);
        }

    }
}
