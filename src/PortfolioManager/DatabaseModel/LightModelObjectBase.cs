/*
 * Non-persistent XPO base class that gives derived classes a 64-bit key stored in the OID column,
 * plus shortcuts that save, delete or reload the object through its own Session.
 */
#pragma warning disable 1591

namespace PortfolioManager.DatabaseModel
{
	using DevExpress.Xpo;
	using DevExpress.Data.Filtering;
	
	[NonPersistent]
	public class LightModelObjectBase : DevExpress.Xpo.PersistentBase {

		/// <summary>
		/// Stays -1 until a key is assigned.
		/// </summary>
		private long oid = -1;

		public LightModelObjectBase(DevExpress.Xpo.UnitOfWork unitOfWork) : base(unitOfWork) { }

		public void SaveToSession() { Session.Save(this); }
		public void DeleteFromSession() { Session.Delete(this); }
		public void ReloadFromSession() { Session.Reload(this); }

		/// <summary>
		/// Key(true) makes XPO generate the key value.
		/// </summary>
		[Persistent("OID"), Key(true)]
		public long Oid { 
			get { return oid; }
			set { SetPropertyValue<long>("Oid", ref oid, value); }
		}
	}

}

#pragma warning restore 1591
