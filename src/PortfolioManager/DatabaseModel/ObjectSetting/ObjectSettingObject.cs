using DevExpress.Xpo;
using System.Collections.Generic;

namespace PortfolioManager.DatabaseModel.ObjectSetting {
	/// <summary>
	/// Setting object for a custom object.
	/// </summary>
	public class ObjectSettingObject : ModelObjectBase {
	    public ObjectSettingObject(UnitOfWork unitOfWork) : base(unitOfWork)
	    {
	    }

		private string objectID;

		/// <summary>
		/// The id of the object.
		/// </summary>
		[Indexed(Unique = true)]
		public string ObjectID {
			get {
				return this.objectID;
			}
			set {
				base.SetPropertyValue("ObjectID", ref this.objectID, value);
			}
		}

		/// <summary>
		/// The saved setting values.
		/// </summary>
		[Association("ObjectSettingObject-SavedSettingValueBaseObjects")]
		[Aggregated]
		[ExplicitLoading]
		public IList<SavedSettingValueBaseObject> SavedSettingValueBaseObjects {
			get {
				return base.GetList<SavedSettingValueBaseObject>("SavedSettingValueBaseObjects");
			}
		}

		/// <summary>
		/// Only forwards to the base, so XPO setup still runs.
		/// </summary>
		public override void AfterConstruction() {
			base.AfterConstruction();
		}
	}
}
