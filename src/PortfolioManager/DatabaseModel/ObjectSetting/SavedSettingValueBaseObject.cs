using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel.ObjectSetting {
	/// <summary>
	/// The base class for all saved value base objects.
	/// </summary>
	public abstract class SavedSettingValueBaseObject : ModelObjectBase {
	    protected SavedSettingValueBaseObject(UnitOfWork unitOfWork) : base(unitOfWork)
	    {
	    }

		private ModelKey<SavedSettingValueBaseObject> database_typeSafeSavedSettingValueBaseObjectID;
		private ObjectSettingObject objectSetting;
		private string settingPropertyName;

		/// <summary>
		/// The type safe object id.
		/// </summary>
		[NonPersistent]
		public ModelKey<SavedSettingValueBaseObject> TypeSafeSavedSettingValueBaseObjectID {
			get {
				// The id is created on first read from this object and kept. The object cast skips
				// any == overload.
				if ((object)this.database_typeSafeSavedSettingValueBaseObjectID == null) {
					this.database_typeSafeSavedSettingValueBaseObjectID = (ModelKey<SavedSettingValueBaseObject>)this;
				}
				return this.database_typeSafeSavedSettingValueBaseObjectID;
			}
		}

		/// <summary>
		/// The object setting.
		/// </summary>
		[Association("ObjectSettingObject-SavedSettingValueBaseObjects")]
		public ObjectSettingObject ObjectSettingObject {
			get {
				return this.objectSetting;
			}
			set {
				base.SetPropertyValue("ObjectSettingObject", ref this.objectSetting, value);
			}
		}

		/// <summary>
		/// The name of the setting property.
		/// </summary>
		public string SettingPropertyName {
			get {
				return this.settingPropertyName;
			}
			set {
				base.SetPropertyValue("SettingPropertyName", ref this.settingPropertyName, value);
			}
		}

		public override void AfterConstruction() {
			base.AfterConstruction();
		}
	}
}
