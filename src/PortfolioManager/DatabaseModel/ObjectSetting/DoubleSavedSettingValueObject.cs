using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel.ObjectSetting {
	/// <summary>
	/// The saved setting object for the value type double.
	/// </summary>
	public sealed class DoubleSavedSettingValueObject : SavedSettingValueBaseObject {
	    public DoubleSavedSettingValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
	    {
	    }

		private ModelKey<DoubleSavedSettingValueObject> database_typeSafeDoubleSavedSettingValueObjectID;
		private double value;

		/// <summary>
		/// The type safe object id.
		/// </summary>
		[NonPersistent]
		public ModelKey<DoubleSavedSettingValueObject> TypeSafeDoubleSavedSettingValueObjectID {
			get {
				// The id is built from this object on first read and cached. The cast must go
				// through object so that any == overload on the id type is not used.
				if ((object)this.database_typeSafeDoubleSavedSettingValueObjectID == null) {
					this.database_typeSafeDoubleSavedSettingValueObjectID = (ModelKey<DoubleSavedSettingValueObject>)this;
				}
				return this.database_typeSafeDoubleSavedSettingValueObjectID;
			}
		}

		/// <summary>
		/// The value.
		/// </summary>
		public double Value {
			get {
				return this.value;
			}
			set {
				// SetPropertyValue raises the XPO change notification, so the object is saved and
				// bound views update. Assigning the field directly would skip both.
				base.SetPropertyValue("Value", ref this.value, value);
			}
		}

		/// <summary>
		/// Overrides exist only to call the base. Keep the base call so XPO initialization still
		/// runs for new objects.
		/// </summary>
		public override void AfterConstruction() {
			base.AfterConstruction();
		}
	}
}
