/*
 * Shared persistent base for income records, linking each one to a user and a stock ticker and
 * holding its dates, rate, quantity and kind. Child records for assigned quantities, payouts and
 * reinvesting trades are aggregated, so XPO deletes them along with the income. Two read-only
 * flags are computed in the database from whether payouts or reinvesting trades exist. IsPending
 * has a companion in-memory flag that is raised when its value changes. Derived classes supply
 * NetIncomeAmount.
 */
using System;
using System.Collections.Generic;

using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel
{
    public abstract class IncomeBaseObject : ModelObjectBase
    {
        protected IncomeBaseObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();

            // Both dates start at the local time of creation, so an income created without
            // explicit dates has identical ex and payment dates.
            ExIncomeDate = DateTime.Now;
            IncomePaymentDate = DateTime.Now;
        }

        #region NonPersisted Properties
        [NonPersistent]
        public ModelKey<IncomeBaseObject> TypeSafeIncomeBaseObjectID => _typeSafeIncomeBaseObjectID ?? (_typeSafeIncomeBaseObjectID = (ModelKey<IncomeBaseObject>)this);
        private ModelKey<IncomeBaseObject> _typeSafeIncomeBaseObjectID;
        #endregion

        #region Persisted Properties
        [Association("IncomeBaseObject-AssignedIncomeQuantityObjects")]
        [Aggregated]
        public IList<AssignedIncomeQuantityObject> AssignedIncomeQuantityObjects => GetList<AssignedIncomeQuantityObject>(nameof(AssignedIncomeQuantityObjects));

        [Association("IncomeBaseObject-PayoutObjects")]
        [Aggregated]
        public IList<PayoutObject> PayoutObjects => GetList<PayoutObject>(nameof(PayoutObjects));

        [Association("IncomeBaseObject-OpenShareTradeObjects")]
        [Aggregated]
        public IList<OpenShareTradeObject> OpenShareTradeObjects => GetList<OpenShareTradeObject>(nameof(OpenShareTradeObjects));
        #endregion

        #region Persisted Associated Properties
        [Association("UserObject-IncomeBaseObjects")]
        public UserObject UserObject
        {
            get => _userObject;
            set => SetPropertyValue(nameof(UserObject), ref _userObject, value);
        }
        private UserObject _userObject;

        [Association("StockTickerObject-IncomeBaseObjects")]
        [ExplicitLoading]
        public StockTickerObject StockTickerObject
        {
            get => _stockTickerObject;
            set => SetPropertyValue(nameof(StockTickerObject), ref _stockTickerObject, value);
        }
        private StockTickerObject _stockTickerObject;
        #endregion

        #region Persisted Properties
        /// <summary>
        /// Evaluated from the criteria string: true when at least one payout is attached, and false
        /// for an empty collection.
        /// </summary>
        [PersistentAlias("PayoutObjects.Exists")]
        public bool IsPayedOut => (bool)EvaluateAlias(nameof(IsPayedOut));

        [PersistentAlias("OpenShareTradeObjects.Exists")]
        public bool IsReinvested => (bool)EvaluateAlias(nameof(IsReinvested));

        [Indexed]
        public bool IsPending
        {
            get => _isPending;
            set
            {
                // SetPropertyValue returns true only when the value actually differs, so assigning
                // the current value leaves the flag alone. The flag is never cleared here, and
                // because it is non-persistent it starts false again whenever the object is
                // loaded.
                if(SetPropertyValue(nameof(IsPending), ref _isPending, value))
                    HasIsPendingChanged = true;
            }
        }
        private bool _isPending;

        [NonPersistent]
        public bool HasIsPendingChanged
        {
            get => _hasIsPendingChanged;
            set => SetPropertyValue(nameof(HasIsPendingChanged), ref _hasIsPendingChanged, value);
        }
        private bool _hasIsPendingChanged;

        [Indexed]
        [ValueConverter(typeof(DateTimeStorageConverter))]
        public DateTime ExIncomeDate
        {
            get => _exIncomeDate;
            set => SetPropertyValue(nameof(ExIncomeDate), ref _exIncomeDate, value);
        }
        private DateTime _exIncomeDate;

        [Indexed]
        [ValueConverter(typeof(DateTimeStorageConverter))]
        public DateTime IncomePaymentDate
        {
            get => _incomePaymentDate;
            set => SetPropertyValue(nameof(IncomePaymentDate), ref _incomePaymentDate, value);
        }
        private DateTime _incomePaymentDate;

        public IncomeType IncomeType
        {
            get => _incomeType;
            set => SetPropertyValue(nameof(IncomeType), ref _incomeType, value);
        }
        private IncomeType _incomeType;

        /// <summary>
        /// decimal(18, 10) leaves eight integer digits and ten fractional ones, so a rate of
        /// 0.0123456789 per unit fits, while 123456789 does not.
        /// </summary>
        [DbType("decimal(18, 10)")]
        public decimal RatePerUnit
        {
            get => _ratePerUnit;
            set => SetPropertyValue(nameof(RatePerUnit), ref _ratePerUnit, value);
        }
        private decimal _ratePerUnit;

        /// <summary>
        /// decimal(18, 6) allows twelve integer digits and six decimal places, so a quantity such
        /// as 1234.5678901 cannot be stored exactly.
        /// </summary>
        [DbType("decimal(18, 6)")]
        public decimal Quantity
        {
            get => _quantity;
            set => SetPropertyValue(nameof(Quantity), ref _quantity, value);
        }
        private decimal _quantity;
        #endregion

        /// <summary>
        /// Not stored; each concrete subclass must provide its value.
        /// </summary>
        [NonPersistent]
        public abstract decimal NetIncomeAmount { get; }
    }
}
