/*
 * Persists one named output field of a formula, linked to both a FormulaObject and an
 * InstrumentFormulaObject and ordered among its siblings through the IOrderable Order value. It
 * owns a list of saved values, and a new instance starts enabled with an empty name while Category
 * and Description are left null.
 */
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel.Formula;
using System.Collections.Generic;

namespace PortfolioManager.DatabaseModel
{
    public class OutputFieldFormulaObject : ModelObjectBase, IOrderable
    {
        public OutputFieldFormulaObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // Newly created fields are switched on by default.
            this.IsEnabled = true;
            // Name starts as an empty string rather than null, unlike Category and Description.
            this.Name = string.Empty;
        }

        [NonPersistent]
        public ModelKey<OutputFieldFormulaObject> TypeSafeOutputFieldFormulaObjectID
        {
            get
            {
                if (this.typeSafeOutputFieldFormulaObjectID == null) this.typeSafeOutputFieldFormulaObjectID = this;
                return this.typeSafeOutputFieldFormulaObjectID;
            }
        }

        private ModelKey<OutputFieldFormulaObject> typeSafeOutputFieldFormulaObjectID;

        /// <summary>
        /// Aggregated, so XPO treats these saved values as owned by this field and deletes them
        /// along with it.
        /// </summary>
        [Association("OutputFieldFormulaObject-SavedValueObjects"), Aggregated]
        public IList<SavedValueObject> SavedValueObjects
        {
            get { return GetList<SavedValueObject>(nameof(this.SavedValueObjects)); }
        }

        /// <summary>
        /// A field can be tied to a formula and to an instrument formula at once, each through its
        /// own association, and neither link is set here.
        /// </summary>
        [Association("FormulaObject-OutputFieldFormulaObjects")]
        public FormulaObject FormulaObject
        {
            get { return this.formulaObject; }
            set { SetPropertyValue(nameof(this.FormulaObject), ref this.formulaObject, value); }
        }

        [Association("InstrumentFormulaObject-OutputFieldFormulaObjects")]
        public InstrumentFormulaObject InstrumentFormulaObject
        {
            get { return this.instrumentFormulaObject; }
            set { SetPropertyValue(nameof(this.InstrumentFormulaObject), ref this.instrumentFormulaObject, value); }
        }

        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set { SetPropertyValue(nameof(this.IsEnabled), ref this.isEnabled, value); }
        }

        public int Order
        {
            get { return this.order; }
            set { SetPropertyValue(nameof(this.Order), ref this.order, value); }
        }

        /// <summary>
        /// Both Category and Name are limited to 64-character columns, and Description to 2048.
        /// </summary>
        [Size(64)]
        public string Category
        {
            get { return this.category; }
            set { SetPropertyValue(nameof(this.Category), ref this.category, value); }
        }

        [Size(64)]
        public string Name
        {
            get { return this.name; }
            set { SetPropertyValue(nameof(this.Name), ref this.name, value); }
        }

        [Size(2048)]
        public string Description
        {
            get { return this.description; }
            set { SetPropertyValue(nameof(this.Description), ref this.description, value); }
        }

        private FormulaObject formulaObject;
        private InstrumentFormulaObject instrumentFormulaObject;
        private bool isEnabled;
        private int order;
        private string category;
        private string name;
        private string description;
    }
}
