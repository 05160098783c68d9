using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel.ObjectSetting {
	/// <summary>
	/// The saved setting object for the value type int.
	/// </summary>
	public sealed class IntegerSavedSettingValueObject : SavedSettingValueBaseObject {
	    public IntegerSavedSettingValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
	    {
	    }

		private ModelKey<IntegerSavedSettingValueObject> database_typeSafeIntegerSavedSettingValueObjectID;
		private int value;

		/// <summary>
		/// The type safe object id.
		/// </summary>
		[NonPersistent]
		public ModelKey<IntegerSavedSettingValueObject> TypeSafeIntegerSavedSettingValueObjectID {
			get {
				// The id is cached after first use and built from this object. The object cast
				// avoids an overloaded ==.
				if ((object)this.database_typeSafeIntegerSavedSettingValueObjectID == null) {
					this.database_typeSafeIntegerSavedSettingValueObjectID = (ModelKey<IntegerSavedSettingValueObject>)this;
				}
				return this.database_typeSafeIntegerSavedSettingValueObjectID;
			}
		}

		/// <summary>
		/// The value.
		/// </summary>
		public int Value {
			get {
				return this.value;
			}
			set {
				// SetPropertyValue is what lets XPO notice the change. A direct field write would
				// be lost on save.
				base.SetPropertyValue("Value", ref this.value, value);
			}
		}

		/// <summary>
		/// Keep the base call; XPO relies on it to initialize newly created objects.
		/// </summary>
		public override void AfterConstruction() {
			base.AfterConstruction();
		}
	}
}
