/*
 * Describes how one CSV column maps to a field when transactions are imported, as a child of a
 * CsvDataTemplateObject. A column is identified by name or by index, is tied to a FieldType with
 * an optional parameter value, and can carry preprocessing code. A unique index lets each field
 * type appear at most once per template.
 */
using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel.ImportTransaction
{
    public class CsvDataColumnObject : ModelObjectBase
    {
        public CsvDataColumnObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Typed key cached on first read.
        /// </summary>
        private ModelKey<CsvDataColumnObject> _TypeSafeCsvDataColumnObjectID;
        private CsvDataTemplateObject csvDataTemplateObject;
        private bool useColumnName;
        private int columnIndex;
        private string columnName;
        private FieldType fieldType;
        private string parameterValue;
        private bool preprocessValues;
        private string preprocessingCode;

        [NonPersistent()]
        public ModelKey<CsvDataColumnObject> TypeSafeCsvDataColumnObjectID
        {
            get
            {
                if (this._TypeSafeCsvDataColumnObjectID == null)
                {
                    this._TypeSafeCsvDataColumnObjectID = (ModelKey<CsvDataColumnObject>)this;
                }

                return this._TypeSafeCsvDataColumnObjectID;
            }
        }

        /// <summary>
        /// XPO calls AfterConstruction only for newly created objects, so these defaults do not
        /// overwrite values loaded from the database.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // New columns start in name-based mode, with an empty name and preprocessing turned
            // off.
            this.UseColumnName = true;
            this.ColumnName = string.Empty;
            this.PreprocessValues = false;
            this.PreprocessingCode = string.Empty;
        }

        /// <summary>
        /// Owning template; the CsvDataTemplateObject-CsvDataColumnObjects association pairs this
        /// with the template's column list.
        /// </summary>
        [Association("CsvDataTemplateObject-CsvDataColumnObjects")]
        public CsvDataTemplateObject CsvDataTemplateObject
        {
            get { return this.csvDataTemplateObject; }
            set { base.SetPropertyValue("CsvDataTemplateObject", ref this.csvDataTemplateObject, value); }
        }

        public bool UseColumnName
        {
            get { return this.useColumnName; }
            set { base.SetPropertyValue("UseColumnName", ref this.useColumnName, value); }
        }

        public int ColumnIndex
        {
            get { return this.columnIndex; }
            set { base.SetPropertyValue("ColumnIndex", ref this.columnIndex, value); }
        }

        /// <summary>
        /// The database column is limited to 64 characters.
        /// </summary>
        [Size(64)]
        public string ColumnName
        {
            get { return this.columnName; }
            set { base.SetPropertyValue("ColumnName", ref this.columnName, value); }
        }

        /// <summary>
        /// The index is composite with the template reference and unique, so a second column with
        /// the same FieldType in one template is rejected when saved.
        /// </summary>
        [Indexed("CsvDataTemplateObject", Unique = true)]
        public FieldType FieldType
        {
            get { return this.fieldType; }
            set { base.SetPropertyValue("FieldType", ref this.fieldType, value); }
        }

        /// <summary>
        /// The database column is limited to 50 characters.
        /// </summary>
        [Size(50)]
        public string ParameterValue
        {
            get { return this.parameterValue; }
            set { base.SetPropertyValue("ParameterValue", ref this.parameterValue, value); }
        }

        public bool PreprocessValues
        {
            get { return this.preprocessValues; }
            set { base.SetPropertyValue("PreprocessValues", ref this.preprocessValues, value); }
        }

        /// <summary>
        /// Sized for long preprocessing code of up to 65536 characters, which is much larger than
        /// the other string fields.
        /// </summary>
        [Size(65536)]
        public string PreprocessingCode
        {
            get { return this.preprocessingCode; }
            set { base.SetPropertyValue("PreprocessingCode", ref this.preprocessingCode, value); }
        }
    }
}
