using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel.ObjectSetting {
	/// <summary>
	/// The saved setting object for the value type string.
	/// </summary>
	public sealed class EnumSavedSettingValueObject : SavedSettingValueBaseObject {
	    public EnumSavedSettingValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
	    {
	    }

		private ModelKey<EnumSavedSettingValueObject> database_typeSafeEnumSavedSettingValueObjectID;
		private string value;

		/// <summary>
		/// The type safe object id.
		/// </summary>
		[NonPersistent]
		public ModelKey<EnumSavedSettingValueObject> TypeSafeEnumSavedSettingValueObjectID {
			get {
				// The id is created once from this object and reused. The object cast skips any ==
				// overload on the id type.
				if ((object)this.database_typeSafeEnumSavedSettingValueObjectID == null) {
					this.database_typeSafeEnumSavedSettingValueObjectID = (ModelKey<EnumSavedSettingValueObject>)this;
				}
				return this.database_typeSafeEnumSavedSettingValueObjectID;
			}
		}

		/// <summary>
		/// The value.
		/// </summary>
		public string Value {
			get {
				return this.value;
			}
			set {
				// The enum is stored as its name in a string, not as a number, so renaming an enum
				// member orphans saved values.
				base.SetPropertyValue("Value", ref this.value, value);
			}
		}

		/// <summary>
		/// Only the base call matters here. Removing it would skip XPO setup for new objects.
		/// </summary>
		public override void AfterConstruction() {
			base.AfterConstruction();
		}
	}
}
