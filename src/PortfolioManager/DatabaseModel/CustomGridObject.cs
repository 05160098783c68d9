using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System.Collections.Generic;

namespace PortfolioManager.DatabaseModel
{
    /// <summary>
    /// A custom grid belongs to a view and contains user-generated grid columns
    /// </summary>
    public class CustomGridObject : ModelObjectBase
    {
        public CustomGridObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        ModelKey<CustomGridObject> typeSafeId;
        [NonPersistent]
        public ModelKey<CustomGridObject> TypeSafeCustomGridObjectID
        {
            get
            {
                // Lazily cached like the column's ID; the cast happens once per instance.
                return typeSafeId == null ? typeSafeId = (ModelKey<CustomGridObject>)this : typeSafeId;
            }
        }

        /// <summary>
        /// On delete, all columns are deleted
        /// </summary>
        [DevExpress.Xpo.Aggregated, DevExpress.Xpo.Association("CustomGridObject-CustomGridColumnObjects")]
        public IList<CustomGridColumnObject> CustomGridColumnObjects { get { return GetList<CustomGridColumnObject>("CustomGridColumnObjects"); } }

        /// <summary>
        /// Called only for new instances, so a loaded grid keeps its stored name.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // Empty rather than null; because the name index is unique across all grids, a second
            // unnamed grid fails on save.
            this.Name = string.Empty;
        }

        private CustomGridTargetType customGridTargetType;

        /// <summary>
        /// To which visual element must the grid type?
        /// All columns in the grid are tied to the same type
        /// </summary>
        public CustomGridTargetType CustomGridTargetType
        {
            get { return customGridTargetType; }
            set { SetPropertyValue("CustomGridTargetType", ref customGridTargetType, value); }
        }

        private string name;

        /// <summary>
        /// Each custom grid gets a unique name to help identify it
        /// </summary>
        [Indexed(Unique = true), Size(64)]
        public string Name
        {
            get { return name; }
            set { SetPropertyValue("Name", ref name, value); }
        }

        private string description;

        /// <summary>
        /// User-specific description
        /// </summary>
        [Size(2048)]
        public string Description
        {
            get { return description; }
            set { SetPropertyValue("Description", ref description, value); }
        }
    }
}
