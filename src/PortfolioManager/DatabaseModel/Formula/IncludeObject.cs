/*
 * Persists a named block of code that belongs to one formula, plus an Order value that satisfies
 * IOrderable so the includes can be ranked among their siblings. The FormulaObject reference pairs
 * with the formula's IncludeObjects collection through the shared association name, and because
 * that collection is aggregated, the includes are deleted along with their formula. Each setter
 * goes through SetPropertyValue so that XPO tracks the change for the unit of work.
 */
namespace PortfolioManager.DatabaseModel.Formula
{
    using DevExpress.Xpo;

    /// <summary>
    /// The include object.
    /// </summary>
    public class IncludeObject : ModelObjectBase, IOrderable
    {
        public IncludeObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<IncludeObject> typeSafeIncludeObjectId;

        private FormulaObject formulaObject;

        private string name;

        private int order;

        private string code;

        /// <summary>
        /// The after construction.
        /// </summary>
        public override void AfterConstruction()
        {
            // Unlike the formula, this class does not set Name or Code, so a new include starts
            // with both as null until they are assigned.
            base.AfterConstruction();
        }

        #region Public properties

        /// <summary>
        /// Gets the type safe include object id.
        /// </summary>
        [NonPersistent]
        public ModelKey<IncludeObject> TypeSafeIncludeObjectID
        {
            get
            {
                // ReferenceEquals bypasses any overloaded equality on ModelKey; the explicit
                // conversion runs once, and every later read returns the same cached key.
                if (ReferenceEquals(this.typeSafeIncludeObjectId, null))
                {
                    this.typeSafeIncludeObjectId = (ModelKey<IncludeObject>)this;
                }

                return this.typeSafeIncludeObjectId;
            }
        }

        #region Associations

        /// <summary>
        /// Gets or sets the formula object.
        /// </summary>
        [Association("FormulaObject-IncludeObjects")]
        public FormulaObject FormulaObject
        {
            get
            {
                return this.formulaObject;
            }

            set
            {
                this.SetPropertyValue("FormulaObject", ref this.formulaObject, value);
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [Indexed("FormulaObject", Unique = true)]
        [Size(64)]
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                // The index covers Name together with FormulaObject, so a name only has to be
                // unique within one formula; two different formulas may each have an include named
                // "Common".
                this.SetPropertyValue("Name", ref this.name, value);
            }
        }

        /// <summary>
        /// Gets or sets the order.
        /// </summary>
        public int Order
        {
            get
            {
                return this.order;
            }

            set
            {
                this.SetPropertyValue("Order", ref this.order, value);
            }
        }

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        [Size(65536)]
        public string Code
        {
            get
            {
                return this.code;
            }

            set
            {
                this.SetPropertyValue("Code", ref this.code, value);
            }
        }
        #endregion
    }
}
