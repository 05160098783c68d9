using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Collections.Generic;
using PortfolioManager.DatabaseModel.Formula;

namespace PortfolioManager.DatabaseModel
{
    /// <summary>
    /// Contains user-generated grid columns which can be added to a user grid
    /// </summary>
    public class CustomGridColumnObject : ModelObjectBase, IOrderable
    {
        public CustomGridColumnObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        ModelKey<CustomGridColumnObject> typeSafeId;
        [NonPersistent]
        public ModelKey<CustomGridColumnObject> TypeSafeCustomGridColumnObjectID
        {
            get
            {
                // The cast result is cached in the field, so the conversion runs only on first
                // access; the property is non-persistent and never stored.
                return typeSafeId == null ? typeSafeId = (ModelKey<CustomGridColumnObject>)this : typeSafeId;
            }
        }

        /// <summary>
        /// Cached values are deleted together with the column
        /// </summary>
        [DevExpress.Xpo.Aggregated, DevExpress.Xpo.Association("CustomGridColumnObject-SavedValueObjects")]
        public IList<SavedValueObject> SavedValueObjects { get { return GetList<SavedValueObject>("SavedValueObjects"); } }

        /// <summary>
        /// Runs only when a new object is created, not when one is loaded, so these defaults never
        /// overwrite saved values.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // Name starts empty rather than null; with the unique index per grid, two unnamed
            // columns in one grid would collide on save.
            this.Name = string.Empty;
            // New columns are visible by default.
            this.IsEnabled = true;
            // Set explicitly so a new column does not depend on the enum's zero member.
            ColumnFormatType = ColumnFormatType.Standard;
        }

        private bool isEnabled;

        /// <summary>
        /// The formula generates a value which is visible in the grid or not
        /// </summary>
        public bool IsEnabled
        {
            get { return isEnabled; }
            set { SetPropertyValue("IsEnabled", ref isEnabled, value); }
        }

        /// <summary>
        /// Each custom grid columns is part of a grid
        /// </summary>
        [DevExpress.Xpo.Association("CustomGridObject-CustomGridColumnObjects")]
        public CustomGridObject CustomGridObject
        {
            get { return customGridObject; }
            set { SetPropertyValue("CustomGridObject", ref customGridObject, value); }
        }

        /// <summary>
        /// Backing field for the association above; XPO keeps both ends of the
        /// CustomGridObject-CustomGridColumnObjects link in sync through SetPropertyValue.
        /// </summary>
        private CustomGridObject customGridObject;

        private FormulaObject formulaObject;

        /// <summary>
        /// Each custom grid columns has a formula to generate a value
        /// </summary>
        [DevExpress.Xpo.Association("FormulaObject-CustomGridColumnObjects")]
        public FormulaObject FormulaObject
        {
            get { return formulaObject; }
            set { SetPropertyValue("FormulaObject", ref formulaObject, value); }
        }

        private int order;

        /// <summary>
        /// Determines the order of columns in a grid
        /// </summary>
        public int Order
        {
            get { return order; }
            // Only stored here; nothing in this class keeps values distinct or contiguous across a
            // grid's columns.
            set { SetPropertyValue("Order", ref order, value); }
        }

        private string name;

        /// <summary>
        /// Each custom grid column needs a unique name
        /// </summary>
        [Indexed("CustomGridObject", Unique = true), Size(64)]
        public string Name
        {
            get { return name; }
            set { SetPropertyValue("Name", ref name, value); }
        }

        private string description;

        /// <summary>
        /// A user-specific description
        /// </summary>
        [Size(2048)]
        public string Description
        {
            get { return description; }
            set { SetPropertyValue("Description", ref description, value); }
        }

        private ColumnFormatType columnFormatType;

        /// <summary>
        /// Determines how the cell in the grid will be formatted
        /// </summary>
        public ColumnFormatType ColumnFormatType
        {
            get { return columnFormatType; }
            set { SetPropertyValue("ColumnFormatType", ref columnFormatType, value); }
        }

        private ColumnValueType columnValueType;

        /// <summary>
        /// Determines which values will be visible in cells of the grid
        /// </summary>
        public ColumnValueType ColumnValueType
        {
            get { return columnValueType; }
            set { SetPropertyValue("ColumnValueType", ref columnValueType, value); }
        }
    }
}
