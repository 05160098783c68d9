using System;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel.Formula;
using System.Collections.Generic;

namespace PortfolioManager.DatabaseModel
{
    public class TradeExpenseFormulaObject : ModelObjectBase, IOrderable
    {
        public TradeExpenseFormulaObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<TradeExpenseFormulaObject> typeSafeID;
        private BrokerageFormulaObject brokerageFormulaObject;
        private string name;
        private string description;
        private TradeExpenseType tradeExpenseType;
        private bool isCurrencyDifferent;
        private CurrencyObject currencyObject;
        private FormulaObject formulaObject;
        private bool isEnabled;
        private int order;

        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // New formulas are enabled by default; Order starts at 0 and TradeExpenseType starts
            // at the enum's zero value.
            IsEnabled = true;
            // Name starts empty rather than null. Only one formula per brokerage can hold any
            // given name, so a second unnamed formula under the same brokerage breaks the unique
            // index when saved.
            Name = String.Empty;
        }


        /// <summary>
        /// This property is type safe for a trade expense formula object
        /// </summary>
        [NonPersistent]
        public ModelKey<TradeExpenseFormulaObject> TypeSafeTradeExpenseFormulaObjectID
        {
            get
            {
                // Reference null check on the cached id, so the conversion from this object runs
                // only once.
                if ((object)typeSafeID == null)
                {
                    typeSafeID = (ModelKey<TradeExpenseFormulaObject>)this;
                }
                return typeSafeID;
            }
        }
        /// <summary>
        /// All the data saved for all the formula objects
        /// </summary>
        [Association("TradeExpenseFormulaObject-SavedValueObjects"), Aggregated]
        public IList<SavedValueObject> SavedValueObjects
        {
            get { return GetList<SavedValueObject>(nameof(TradeExpenseFormulaObject.SavedValueObjects)); }
        }

        /// <summary>
        /// The brokerage formula that this object belongs to
        /// </summary>
        [Association("BrokerageFormulaObject-TradeExpenseFormulaObjects")]
        public BrokerageFormulaObject BrokerageFormulaObject
        {
            get { return brokerageFormulaObject; }
            set { SetPropertyValue(nameof(BrokerageFormulaObject), ref brokerageFormulaObject, value); }
        }

        /// <summary>
        /// What is the name of this object
        /// </summary>
        [Size(64), Indexed(nameof(BrokerageFormulaObject), Unique = true)]
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                SetPropertyValue(nameof(Name), ref name, value);
            }
        }

        /// <summary>
        /// What is the description of this object
        /// </summary>
        [Size(2048)]
        public string Description
        {
            get { return description; }
            set { SetPropertyValue(nameof(Description), ref description, value); }
        }

        /// <summary>
        /// If this is set to TradeExpenseType.NonTransactional then it will be considered a non-transactional formula,
        /// else it is considered an transaction formula 
        /// </summary>
        public TradeExpenseType TradeExpenseType
        {
            get { return tradeExpenseType; }
            set { SetPropertyValue(nameof(TradeExpenseType), ref tradeExpenseType, value); }
        }

        public bool IsCurrencyDifferent
        {
            get { return isCurrencyDifferent; }
            set { SetPropertyValue(nameof(IsCurrencyDifferent), ref isCurrencyDifferent, value); }

        }


        /// <summary>
        /// The currency that will be used to save this value
        /// </summary>
        [Association("CurrencyObject-TradeExpenseFormulaObjects")]
        public CurrencyObject CurrencyObject
        {
            get { return currencyObject; }
            set { SetPropertyValue(nameof(CurrencyObject), ref currencyObject, value); }
        }

        /// <summary>
        /// The formula that is used to calculate the trade expenses
        /// </summary>
        [Association("FormulaObject-TradeExpenseFormulaObjects")]
        public FormulaObject FormulaObject
        {
            get { return formulaObject;}
            set { SetPropertyValue(nameof(FormulaObject), ref formulaObject, value); }
        }

        /// <summary>
        /// If this object is enabled or not
        /// </summary>
        public bool IsEnabled
        {
            get { return isEnabled; }
            set { SetPropertyValue(nameof(IsEnabled), ref isEnabled, value); }
        }

        /// <summary>
        /// The order that this item will be performed in, within the formula
        /// </summary>
        public int Order
        {
            get { return order; }
            set { SetPropertyValue(nameof(Order), ref order, value); }
        }
    }
}
