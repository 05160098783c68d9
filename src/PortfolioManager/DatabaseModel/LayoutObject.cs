/*
 * Persistent XPO class for one named layout stored as bytes inside a LayoutCategoryObject. It
 * carries a description and a default flag, and its name is unique only within its category.
 */
#pragma warning disable 1591

namespace PortfolioManager.DatabaseModel
{
	using DevExpress.Xpo;
	using DevExpress.Data.Filtering;
	
	public class LayoutObject  : ModelObjectBase  {
	    public LayoutObject(UnitOfWork unitOfWork) : base(unitOfWork)
	    {
	    }

		
		private ModelKey<LayoutObject> typeSafeLayoutObjectId;
		
		public override void AfterConstruction() {
			base.AfterConstruction();
			// New layouts start with an empty name and are neither default nor marked for
			// deletion.
			Name = string.Empty;
			IsDefault = false;
			MarkedForDeletion = false;
		}
		
		[NonPersistent]
		public ModelKey<LayoutObject> TypeSafeLayoutObjectID { get { if ( typeSafeLayoutObjectId == null )  typeSafeLayoutObjectId = (ModelKey<LayoutObject>)this;  return typeSafeLayoutObjectId; } }
		
		private LayoutCategoryObject layoutCategoryObject;
		/// <summary>
		/// Pairs with LayoutCategoryObject.LayoutObjects through the shared association name, so
		/// setting this property also places the layout in that category's list.
		/// </summary>
		[Association(@"LayoutCategoryObject-LayoutObjects")]
		public LayoutCategoryObject LayoutCategoryObject {
			get { return layoutCategoryObject; }
			set { SetPropertyValue<LayoutCategoryObject>("LayoutCategoryObject", ref layoutCategoryObject, value); }
		}
		
		private bool markedForDeletion;
		[Indexed]
		public bool MarkedForDeletion {
			get { return markedForDeletion; }
			set { SetPropertyValue<bool>("MarkedForDeletion", ref markedForDeletion, value); }
		}
		
		private bool isDefault;
		public bool IsDefault {
			get { return isDefault; }
			set { SetPropertyValue<bool>("IsDefault", ref isDefault, value); }
		}
		
		private string name;
		/// <summary>
		/// The unique index combines Name with LayoutCategoryObject, so two layouts named "Default"
		/// may exist in different categories but not in the same one.
		/// </summary>
		[Size(64), Indexed("LayoutCategoryObject", Unique=true)]
		public string Name {
			get { return name; }
			set { SetPropertyValue<string>("Name", ref name, value); }
		}
		
		private string description;
		/// <summary>
		/// Size sets the column length, so descriptions are limited to 2048 characters.
		/// </summary>
		[Size(2048)]
		public string Description {
			get { return description; }
			set { SetPropertyValue<string>("Description", ref description, value); }
		}
		
		private byte[] layoutData;
		public byte[] LayoutData {
			get { return layoutData; }
			set { SetPropertyValue<byte[]>("LayoutData", ref layoutData, value); }
		}
	}

}

#pragma warning restore 1591
