/*
 * Keeps a sortable list of business models behind a bindable wrapper, tracks a membership count on
 * each model, and lets callers narrow the list with predicate filters inside transactions that can
 * be undone. Subclasses add models through Add or AddRange, which raise each model's count before
 * the list changes. AddFilter only queues a predicate; ApplyFilters keeps the models that pass
 * every queued predicate, lowers the counts of the rest and empties the queue. BeginTransaction
 * pushes a snapshot of the current models and pending filters, and Rollback pops the newest one,
 * rebalancing counts and restoring both lists.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using PortfolioManager.BusinessModel;
using PortfolioManager.Util.Binding;

public abstract class BusinessModelCollection<T> : BindableObject where T : IBusinessModelMember
{
	/// <summary>
	/// Predicates queued by AddFilter; they stay pending until ApplyFilters runs them and clears
	/// the list.
	/// </summary>
	private readonly List<FilterRule> mFilterPredicates;
	/// <summary>
	/// Snapshots from BeginTransaction, newest on top; each Rollback restores and discards the top
	/// one.
	/// </summary>
	private readonly Stack<Snapshot> mStates;
	private readonly IBusinessModelState mBusinessModelState;
	private readonly SortableBindingList<T> mBusinessModels;
	private readonly BindableList<T> mObservableBusinessModels;
	
	protected BusinessModelCollection(IBusinessModelState businessModelState)
	{
		this.mBusinessModelState = businessModelState;
		this.mStates = new Stack<Snapshot>();
		this.mBusinessModels = new SortableBindingList<T>();
		// Every change in this class goes to mBusinessModels; outside code sees it only through
		// this wrapper.
		this.mObservableBusinessModels = new BindableList<T>(this.mBusinessModels);
		this.mFilterPredicates = new List<FilterRule>();
	}

	public IBusinessModelState BusinessModelState
	{
		get
		{
			return mBusinessModelState;
		}
	}

	public BindableList<T> BusinessModels
	{
		get { return this.mObservableBusinessModels; }
	}

	/// <summary>
	/// Raises each model's count by one; Add, AddRange and Rollback call it for models that enter
	/// the list.
	/// </summary>
	private static void IncrementMembershipCounts(IEnumerable<T> models)
	{
		foreach (T model in models)
		{
			T member = model;
			member.BusinessModelListMembershipCount++;
		}
	}

	/// <summary>
	/// Lowers each model's count by one; ApplyFilters calls it for dropped models and Rollback for
	/// the whole current list.
	/// </summary>
	private static void DecrementMembershipCounts(IEnumerable<T> models)
	{
		foreach (T model in models)
		{
			T member = model;
			member.BusinessModelListMembershipCount--;
		}
	}

	protected void AddRange(IEnumerable<T> models)
	{
		// Counts are raised before the list grows, and models is enumerated twice, once by each
		// call.
		IncrementMembershipCounts(models);
		mBusinessModels.AddRange(models);
	}

	protected void Add(T model)
	{
		IncrementMembershipCounts(new[] { model });
		mBusinessModels.Add(model);
	}

	public void AddFilter(Func<T, bool> predicate)
	{
		var filterPredicate = new FilterRule(predicate);
		mFilterPredicates.Add(filterPredicate);
	}

	public void ApplyFilters()
	{
		// Example: models A, B, C and predicates p1, p2 where B fails p2: matched is [A, C],
		// unmatched is [B], the list becomes [A, C] and B's count drops by one. With no predicates
		// queued, every model matches.
		var filterContext = GetFilterContext(mFilterPredicates, this.mBusinessModels);
		this.mBusinessModels.ResetItems(filterContext.GetMatched());
		DecrementMembershipCounts(filterContext.GetUnmatched());

		// Each queued filter is applied only once; a later ApplyFilters uses only filters added
		// after this call.
		mFilterPredicates.Clear();
	}

	private static PartitionResult GetFilterContext(IReadOnlyList<FilterRule> predicates, IEnumerable<T> businessModels)
	{
		var filterContext = new PartitionResult();
		foreach (var businessModel in businessModels)
		{
			var result = true;
			foreach (var predicate in predicates)
			{
				// The first failing predicate ends the check, so later predicates are never called
				// for that model.
				if (!predicate.GetPredicate()(businessModel))
				{
					result = false;
					break;
				}
			}

			if (result)
			{
				filterContext.GetMatched().Add(businessModel);
			}
			else
			{
				filterContext.GetUnmatched().Add(businessModel);
			}
		}
		return filterContext;
	}

	public void BeginTransaction()
	{
		// Captures the list and the pending filters as they are now, so a later Rollback returns
		// to this point.
		var state = new Snapshot(mBusinessModels, mFilterPredicates);
		mStates.Push(state);
	}

	public void Rollback()
	{
		// With no open transaction, Rollback does nothing.
		if (mStates.Count > 0)
		{
			var lastState = mStates.Pop();

			// Counts drop for the models in the current list and rise for the snapshot's models
			// before the list is replaced. A model in both ends unchanged, one only in the current
			// list loses one, and one brought back gains one.
			DecrementMembershipCounts(this.BusinessModels);
			IncrementMembershipCounts(lastState.BusinessModels);

			mBusinessModels.ResetItems(lastState.BusinessModels);
			mFilterPredicates.Clear();
			mFilterPredicates.AddRange(lastState.GetFilters());
		}
	}

	public void Commit()
	{
	}

	protected override void OnTransitionFromThread(Dispatcher dispatcher, ConditionalWeakTable<IDispatcherAware, object> state)
	{
		base.OnTransitionFromThread(dispatcher, state);

		// After the base transition, each listed model is also attached to the new dispatcher.
		foreach (var businessModel in this.BusinessModels)
		{
			businessModel.Attach(dispatcher);
		}
	}

	private sealed class Snapshot
	{
		private readonly List<T> mBusinessModels;
		private readonly List<FilterRule> mFilterPredicates;

		public Snapshot(IEnumerable<T> businessModels, IEnumerable<FilterRule> filterPredicates)
		{
			mBusinessModels = CollectionExtensions.AsReusable(businessModels);
			mFilterPredicates = CollectionExtensions.AsReusable(filterPredicates);
		}

		public List<T> BusinessModels
		{
			get { return this.mBusinessModels; }
		}

		public List<FilterRule> GetFilters()
		{
			return this.mFilterPredicates;
		}
	}

	private sealed class FilterRule
	{
		private readonly Func<T, bool> mFunction;

		public FilterRule(Func<T, bool> function)
		{
			this.mFunction = function;
		}

		public Func<T, bool> GetPredicate()
		{
			return this.mFunction;
		}
	}

	public sealed class PartitionResult
	{
		/// <summary>
		/// failed holds models rejected by at least one predicate; passed holds models accepted by
		/// all of them.
		/// </summary>
		private readonly List<T> failed;
		private readonly List<T> passed;

		public PartitionResult()
		{
			this.failed = new List<T>();
			this.passed = new List<T>();
		}

		public List<T> GetUnmatched()
		{
			return this.failed;
		}

		public List<T> GetMatched()
		{
			return this.passed;
		}
	}
}
