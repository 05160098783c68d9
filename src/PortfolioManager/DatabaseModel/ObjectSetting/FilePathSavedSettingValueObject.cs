/*
 * Stores one file-path setting as a string in an XPO row, with Size(260) capping its column
 * length; the base class links each row to its owning ObjectSettingObject and setting property
 * name.
 */
using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel.ObjectSetting {
	/// <summary>
	/// The saved setting object for the value type string.
	/// </summary>
	public sealed class FilePathSavedSettingValueObject : SavedSettingValueBaseObject {
	    public FilePathSavedSettingValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
	    {
	    }

		private ModelKey<FilePathSavedSettingValueObject> database_typeSafeFilePathSavedSettingValueObjectID;
		private string value;

		/// <summary>
		/// The type safe object id.
		/// </summary>
		[NonPersistent]
		public ModelKey<FilePathSavedSettingValueObject> TypeSafeFilePathSavedSettingValueObjectID {
			get {
				// The object cast forces a reference check, and the key is built once from this
				// and then cached.
				if ((object)this.database_typeSafeFilePathSavedSettingValueObjectID == null) {
					this.database_typeSafeFilePathSavedSettingValueObjectID = (ModelKey<FilePathSavedSettingValueObject>)this;
				}
				return this.database_typeSafeFilePathSavedSettingValueObjectID;
			}
		}

		/// <summary>
		/// The value.
		/// </summary>
		[Size(260)]
		public string Value {
			get {
				return this.value;
			}
			set {
				// Assigning through SetPropertyValue lets XPO track the change, so the unit of
				// work saves it.
				base.SetPropertyValue("Value", ref this.value, value);
			}
		}

		public override void AfterConstruction() {
			base.AfterConstruction();
		}
	}
}
