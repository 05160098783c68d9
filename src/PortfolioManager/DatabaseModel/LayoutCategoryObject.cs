/*
 * Persistent XPO class for a category that groups saved layouts. A category belongs to a
 * UserObject, owns its LayoutObject children through an aggregated association, and records a
 * layout type, a string identifier and a byte array of layout data.
 */
#pragma warning disable 1591

namespace PortfolioManager.DatabaseModel
{
	using DevExpress.Xpo;
	using DevExpress.Data.Filtering;
	using System.Collections.Generic;

	public class LayoutCategoryObject  : ModelObjectBase  {
	    public LayoutCategoryObject(UnitOfWork unitOfWork) : base(unitOfWork)
	    {
	    }

		
		/// <summary>
		/// Cache for TypeSafeLayoutCategoryObjectID; it stays null until that property is first
		/// read.
		/// </summary>
		private ModelKey<LayoutCategoryObject> typeSafeLayoutCategoryObjectId;
		
		public override void AfterConstruction() {
			base.AfterConstruction();
			// Identifier starts as an empty string rather than null, so a new category is never
			// stored without a value.
			Identifier = string.Empty;
		}
		
		[NonPersistent]
		public ModelKey<LayoutCategoryObject> TypeSafeLayoutCategoryObjectID { get { if ( typeSafeLayoutCategoryObjectId == null )  typeSafeLayoutCategoryObjectId = (ModelKey<LayoutCategoryObject>)this;  return typeSafeLayoutCategoryObjectId; } }
		/// <summary>
		/// Aggregated means the child layouts are deleted together with the category, and the
		/// association name must match the one on LayoutObject.LayoutCategoryObject.
		/// </summary>
		[Aggregated, Association(@"LayoutCategoryObject-LayoutObjects")]
		public IList<LayoutObject> LayoutObjects { get { return GetList<LayoutObject>("LayoutObjects"); } }
		
		private UserObject userObject;
		[Association(@"UserObject-LayoutCategoryObjects")]
		public UserObject UserObject {
			get { return userObject; }
			set { SetPropertyValue<UserObject>("UserObject", ref userObject, value); }
		}
		
		private bool markedForDeletion;
		[Indexed]
		public bool MarkedForDeletion {
			get { return markedForDeletion; }
			set { SetPropertyValue<bool>("MarkedForDeletion", ref markedForDeletion, value); }
		}
		
		private string identifier;
		public string Identifier {
			get { return identifier; }
			set { SetPropertyValue<string>("Identifier", ref identifier, value); }
		}
		
		private LayoutType layoutType;
		public LayoutType LayoutType {
			get { return layoutType; }
			set { SetPropertyValue<LayoutType>("LayoutType", ref layoutType, value); }
		}
		
		private byte[] originalLayoutData;
		public byte[] OriginalLayoutData {
			get { return originalLayoutData; }
			set { SetPropertyValue<byte[]>("OriginalLayoutData", ref originalLayoutData, value); }
		}
	}

}

#pragma warning restore 1591
