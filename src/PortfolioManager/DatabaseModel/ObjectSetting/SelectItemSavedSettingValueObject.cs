/*
 * Keeps the chosen item of a selection setting as a string in an XPO row, linked through the base
 * class to its owner and setting property name; without a Size attribute the column takes XPO's
 * default string size.
 */
using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel.ObjectSetting {
	/// <summary>
	/// The saved setting object for the value type string.
	/// </summary>
	public sealed class SelectItemSavedSettingValueObject : SavedSettingValueBaseObject {
	    public SelectItemSavedSettingValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
	    {
	    }

		private ModelKey<SelectItemSavedSettingValueObject> database_typeSafeSelectItemSavedSettingValueObjectID;
		private string value;

		/// <summary>
		/// The type safe object id.
		/// </summary>
		[NonPersistent]
		public ModelKey<SelectItemSavedSettingValueObject> TypeSafeSelectItemSavedSettingValueObjectID {
			get {
				// The object cast skips any == overload on ModelKey, so a new key is made only on
				// first access.
				if ((object)this.database_typeSafeSelectItemSavedSettingValueObjectID == null) {
					this.database_typeSafeSelectItemSavedSettingValueObjectID = (ModelKey<SelectItemSavedSettingValueObject>)this;
				}
				return this.database_typeSafeSelectItemSavedSettingValueObjectID;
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
				// SetPropertyValue records the change, so the new value is saved when the unit of
				// work commits.
				base.SetPropertyValue("Value", ref this.value, value);
			}
		}

		public override void AfterConstruction() {
			base.AfterConstruction();
		}
	}
}
