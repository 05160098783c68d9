using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel.ObjectSetting {
	/// <summary>
	/// The saved setting object for the value type string.
	/// </summary>
	public sealed class StringSavedSettingValueObject : SavedSettingValueBaseObject {
	    public StringSavedSettingValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
	    {
	    }

		private ModelKey<StringSavedSettingValueObject> database_typeSafeStringSavedSettingValueObjectID;
		private string value;

		/// <summary>
		/// The type safe object id.
		/// </summary>
		[NonPersistent]
		public ModelKey<StringSavedSettingValueObject> TypeSafeStringSavedSettingValueObjectID {
			get {
				// The id is cached on first access and built from this object. The object
				// comparison avoids an overloaded ==.
				if ((object)this.database_typeSafeStringSavedSettingValueObjectID == null) {
					this.database_typeSafeStringSavedSettingValueObjectID = (ModelKey<StringSavedSettingValueObject>)this;
				}
				return this.database_typeSafeStringSavedSettingValueObjectID;
			}
		}

		/// <summary>
		/// The value.
		/// </summary>
		[Size(256)]
		public string Value {
			get {
				return this.value;
			}
			set {
				base.SetPropertyValue("Value", ref this.value, value);
			}
		}

		/// <summary>
		/// Only forwards to the base, which XPO needs for setup.
		/// </summary>
		public override void AfterConstruction() {
			base.AfterConstruction();
		}
	}
}
