/*
 * Exposes the trade expense formulas of one brokerage formula as a lazily built, sorted
 * repository. TradeExpenseSource builds that repository by filtering on the formula's Oid,
 * attaching a factory for new expenses and applying an ascending sort. The accessors and move
 * operations all reach it through GetExpenses, and DeferredValue holds off the query until one of
 * them first reads it. OnRelevantChange refreshes only a repository that already exists, then
 * raises Changed.
 */
using System;
using System.ComponentModel;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;

public sealed partial class TradeExpenseCollection : DataSourceBase
{
	private readonly DeferredValue<IObjectRepository<TradeExpenseFormulaObject>> expenses;

	public TradeExpenseCollection(IUnitOfWorkProvider provider, bool subscribeToMessages, BrokerageFormulaObject brokerageFormula) : base(provider, subscribeToMessages)
	{
		expenses = CreateExpenses(provider, brokerageFormula);
	}

	private static ObjectFactory<TradeExpenseFormulaObject> CreateFactory(BrokerageFormulaObject brokerageFormula)
	{
		// A new expense is built in the supplied unit of work. It is linked to the brokerage
		// formula as fetched into that same unit of work, and given the next order value computed
		// from the existing items.
		return new ObjectFactory<TradeExpenseFormulaObject>((unitOfWork, items, args) =>
		{
			TradeExpenseFormulaObject expense = new TradeExpenseFormulaObject(unitOfWork);
			expense.BrokerageFormulaObject = GetModelObject<BrokerageFormulaObject>(unitOfWork, brokerageFormula);
			expense.Order = OrderingHelper.GetNextOrder<TradeExpenseFormulaObject>(items);
			return expense;
		});
	}

	private DeferredValue<IObjectRepository<TradeExpenseFormulaObject>> CreateExpenses(IUnitOfWorkProvider provider, BrokerageFormulaObject brokerageFormula)
	{
		TradeExpenseSource source = new TradeExpenseSource();
		source.BrokerageFormula = brokerageFormula;
		source.Source = provider;
		// The delegate captures source, so CreateSortedSource does not run until Value is first
		// read.
		return new DeferredValue<IObjectRepository<TradeExpenseFormulaObject>>(new Func<IObjectRepository<TradeExpenseFormulaObject>>(source.CreateSortedSource));
	}

	public IObjectRepository<TradeExpenseFormulaObject> GetExpenses()
	{
		return expenses.Value;
	}

	public IModelHolder<TradeExpenseFormulaObject> GetExpenseObjectSet()
	{
		return GetUnitOfWorkProvider().GetObjectSet<TradeExpenseFormulaObject>(GetExpenses());
	}

	public IModelCollection<TradeExpenseFormulaObject, TradeExpenseFormulaObject> GetNestedExpenseCollection(TradeExpenseFormulaObject item)
	{
		return GetUnitOfWorkProvider().GetNestedCollection<TradeExpenseFormulaObject, TradeExpenseFormulaObject>(GetExpenses(), item);
	}

	public IObjectCollection<TradeExpenseFormulaObject, TradeExpenseFormulaObject> GetChildExpenseCollection(TradeExpenseFormulaObject item)
	{
		return GetUnitOfWorkProvider().GetChildCollection<TradeExpenseFormulaObject, TradeExpenseFormulaObject>(GetExpenses(), item);
	}

	public void MoveUp(TradeExpenseFormulaObject item)
	{
		// Shifts the item up in the stored order; the order values drive the ascending sort.
		OrderingHelper.MoveUp<TradeExpenseFormulaObject>(GetExpenses(), item);
	}

	public void MoveDown(TradeExpenseFormulaObject item)
	{
		// Mirror of MoveUp, shifting the item the other way in the stored order.
		OrderingHelper.MoveDown<TradeExpenseFormulaObject>(GetExpenses(), item);
	}

	public override void OnRelevantChange()
	{
		// Skips refreshing when the repository was never built, so a change notification never
		// forces the lazy query to run.
		if (expenses.HasValue())
		{
			GetExpenses().Refresh();
		}
		// Changed is raised even when no refresh happened, so listeners hear about every relevant
		// change.
		RaiseChanged(this, EventArgs.Empty);
	}

	private sealed partial class TradeExpenseSource
	{
		public BrokerageFormulaObject BrokerageFormula;

		public IUnitOfWorkProvider Source;

		/// <summary>
		/// The unit of work argument is ignored, and the filter matches expenses whose linked
		/// formula has the same Oid.
		/// </summary>
		private CriteriaOperator CreateCriteria(UnitOfWork unitOfWork) =>
			new BinaryOperator("BrokerageFormulaObject.Oid", BrokerageFormula.Oid);

		internal IObjectRepository<TradeExpenseFormulaObject> CreateSortedSource()
		{
			Func<UnitOfWork, CriteriaOperator> criteria = new Func<UnitOfWork, CriteriaOperator>(CreateCriteria);
			IObjectRepository<TradeExpenseFormulaObject> repository = Source.GetObjectsByCriteria<TradeExpenseFormulaObject>(criteria);
			// With the factory mapped here, expenses created through this repository get the
			// formula link and an order value.
			repository.AddMapping(typeof(TradeExpenseFormulaObject), CreateFactory(BrokerageFormula));
			repository.ApplySort(StringResolver.GetString(-997517824), ListSortDirection.Ascending);
			return repository;
		}
	}
}
