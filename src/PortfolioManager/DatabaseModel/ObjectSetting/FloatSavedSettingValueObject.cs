using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel.ObjectSetting {
	/// <summary>
	/// The saved setting object for the value type float.
	/// </summary>
	public sealed class FloatSavedSettingValueObject : SavedSettingValueBaseObject {
	    public FloatSavedSettingValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
	    {
	    }

		private ModelKey<FloatSavedSettingValueObject> database_typeSafeFloatSavedSettingValueObjectID;
		private float value;

		/// <summary>
		/// The type safe object id.
		/// </summary>
		[NonPersistent]
		public ModelKey<FloatSavedSettingValueObject> TypeSafeFloatSavedSettingValueObjectID {
			get {
				// The id is built once from this object. The object cast bypasses any == overload
				// on the id type.
				if ((object)this.database_typeSafeFloatSavedSettingValueObjectID == null) {
					this.database_typeSafeFloatSavedSettingValueObjectID = (ModelKey<FloatSavedSettingValueObject>)this;
				}
				return this.database_typeSafeFloatSavedSettingValueObjectID;
			}
		}

		/// <summary>
		/// The value.
		/// </summary>
		public float Value {
			get {
				return this.value;
			}
			set {
				// Going through SetPropertyValue marks the change for XPO. Writing the field
				// directly would not be persisted.
				base.SetPropertyValue("Value", ref this.value, value);
			}
		}

		/// <summary>
		/// This only forwards to the base. The call is needed for XPO setup of new instances.
		/// </summary>
		public override void AfterConstruction() {
			base.AfterConstruction();
		}
	}
}
