/*
 * Exposes the payouts of one income object and loads them from the unit-of-work provider through a
 * deferred loader. The loader filters by the income's Oid and registers a factory that links new
 * payouts to that income with a conversion rate of 1. It also hooks insert and change events so a
 * rate whose source and target currency are the same object goes back to 1. The object-set, nested
 * and child accessors all go through GetPayouts, so each of them reaches the loaded repository.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

using PortfolioManager.DatabaseModel;

public sealed partial class PayoutCollection : DataSourceBase
{
	private readonly DeferredValue<IObjectRepository<PayoutObject>> payouts;

	public PayoutCollection(IUnitOfWorkProvider provider, bool subscribeToMessages, IncomeBaseObject income)
		: base(provider, subscribeToMessages)
	{
		this.payouts = this.CreatePayoutsLoader(provider, income);
	}

	/// <summary>
	/// A small context object captures the owner and the income so the deferred delegate can use
	/// both when LoadPayouts finally runs.
	/// </summary>
	private DeferredValue<IObjectRepository<PayoutObject>> CreatePayoutsLoader(IUnitOfWorkProvider provider, IncomeBaseObject income)
	{
		PayoutLoadContext context = new PayoutLoadContext();
		context.Owner = this;
		context.Income = income;
		return new DeferredValue<IObjectRepository<PayoutObject>>(new Func<IObjectRepository<PayoutObject>>(context.LoadPayouts));
	}

	/// <summary>
	/// Static and captures only the income. Every payout the repository creates through this
	/// factory is tied to that one income.
	/// </summary>
	private static ModelObjectFactory<PayoutObject> CreatePayoutFactory(IncomeBaseObject income)
	{
		PayoutFactoryContext context = new PayoutFactoryContext();
		context.Income = income;
		return new ModelObjectFactory<PayoutObject>(context.CreatePayout);
	}

	/// <summary>
	/// Runs when a payout is changed or inserted. When the source and target currency are the same
	/// object, the rate is forced to 1, so 100 in stays 100 out.
	/// </summary>
	private void OnPayoutChanged(object sender, ValueEventArgs<PayoutObject> e)
	{
		if (e.GetValue().CurrencyConversionRateObject.SourceCurrencyObject == e.GetValue().CurrencyConversionRateObject.TargetCurrencyObject)
		{
			e.GetValue().CurrencyConversionRateObject.ConversionRate = decimal.One;
		}
	}

	/// <summary>
	/// Returns the deferred value's Value, which comes from LoadPayouts.
	/// </summary>
	public IObjectRepository<PayoutObject> GetPayouts()
	{
		return this.payouts.Value;
	}

	public IModelHolder<PayoutObject> GetPayoutObjectSet()
	{
		return this.GetUnitOfWorkProvider().GetObjectSet<PayoutObject>(this.GetPayouts());
	}

	public IModelCollection<PayoutObject, PayoutObject> GetNestedPayoutCollection(PayoutObject payout)
	{
		return this.GetUnitOfWorkProvider().GetNestedCollection<PayoutObject, PayoutObject>(this.GetPayouts(), payout);
	}

	public IObjectCollection<PayoutObject, PayoutObject> GetChildPayoutCollection(PayoutObject payout)
	{
		return this.GetUnitOfWorkProvider().GetChildCollection<PayoutObject, PayoutObject>(this.GetPayouts(), payout);
	}

	public static ChangeLogWriter<PayoutObject> CreateChangeLogWriter(UserObject user, IObjectEvents<PayoutObject> events)
	{
		return new ChangeLogWriter<PayoutObject>(user, false, "Payouts", events);
	}

	/// <summary>
	/// The list is refreshed only if the payouts were already loaded, so a change never forces the
	/// load. Listeners are told in either case.
	/// </summary>
	public override void OnRelevantChange()
	{
		if (this.payouts.HasValue())
		{
			this.GetPayouts().Refresh();
		}
		this.RaiseChanged(this, EventArgs.Empty);
	}

	private sealed partial class PayoutLoadContext
	{
		public IncomeBaseObject Income;
		public PayoutCollection Owner;

		/// <summary>
		/// Matches payouts whose IncomeBaseObject has the same Oid as the captured income.
		/// </summary>
		private CriteriaOperator CreateCriteria(UnitOfWork unitOfWork) =>
			new BinaryOperator("IncomeBaseObject.Oid", Income.Oid);

		internal IObjectRepository<PayoutObject> LoadPayouts()
		{
			Func<UnitOfWork, CriteriaOperator> criteria = new Func<UnitOfWork, CriteriaOperator>(this.CreateCriteria);
			IObjectRepository<PayoutObject> repository = this.Owner.GetUnitOfWorkProvider().GetObjectsByCriteria<PayoutObject>(criteria);
			// New PayoutObjects created through the repository are built by CreatePayout.
			repository.AddMapping(typeof(PayoutObject), PayoutCollection.CreatePayoutFactory(this.Income));
			// One handler serves both inserts and changes, so the same-currency check runs in both
			// cases.
			repository.AddItemInsertedHandler(new EventHandler<ValueEventArgs<PayoutObject>>(this.Owner.OnPayoutChanged));
			repository.AddItemChangedHandler(new EventHandler<ValueEventArgs<PayoutObject>>(this.Owner.OnPayoutChanged));
			return repository;
		}
	}

	private sealed class PayoutFactoryContext
	{
		public IncomeBaseObject Income;

		internal PayoutObject CreatePayout(UnitOfWork unitOfWork, object[] args)
		{
			PayoutObject payout = new PayoutObject(unitOfWork);
			// The income is passed through GetModelObject with this unit of work before it is
			// linked to the new payout.
			IncomeBaseObject income = DataSourceBase.GetModelObject<IncomeBaseObject>(unitOfWork, this.Income);
			payout.IncomeBaseObject = income;
			payout.CurrencyConversionRateObject = new CurrencyConversionRateObject(unitOfWork);
			// The source currency comes from the income's ticker and the rate starts at 1. The
			// target currency is not set here.
			payout.CurrencyConversionRateObject.SourceCurrencyObject = income.StockTickerObject.CurrencyObject;
			payout.CurrencyConversionRateObject.ConversionRate = decimal.One;
			return payout;
		}
	}

	private sealed class PayoutEventContext
	{
		public UnitOfWork WorkUnit;
		public PayoutLoadContext LoadContext;
	}

	private sealed class PayoutLookupContext
	{
		public AccountObject Account;
		public ITimeValidator Source;
	}
}
