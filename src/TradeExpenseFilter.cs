/*
 * An abstract collection of trade expenses, filled at construction, whose methods each hand
 * AddFilter a predicate over an item's transaction date or its different-date flag.
 */
using PortfolioManager.BusinessModel;
using System;
using System.Collections.Generic;

public abstract class TradeExpenseFilter : BusinessModelCollection<ITradeExpense>
{
	//! ---------------------------------------------------------------------
	protected TradeExpenseFilter( IBusinessModelState bmState, IEnumerable<ITradeExpense> items ) : base( bmState )
	{
		AddRange( items );
	}

	public void FilterByDateRange( DateTime start, DateTime finish )
	{
		// Both ends are inclusive, so an item stamped exactly at start or at finish is kept.
		AddFilter( item => ( ( item.TransactionDateTime >= start ) && ( item.TransactionDateTime <= finish ) ) );
	}

	public void FilterUntil( DateTime finish )
	{
		AddFilter( item => item.TransactionDateTime <= finish );
	}

	/// <summary>
	/// Before and After drop an item stamped exactly at the given instant, unlike Until and From,
	/// which keep it.
	/// </summary>
	public void FilterBefore( DateTime start )
	{
		AddFilter( item => item.TransactionDateTime < start );
	}

	public void FilterFrom( DateTime start )
	{
		AddFilter( item => item.TransactionDateTime >= start );
	}

	public void FilterAfter( DateTime finish )
	{
		AddFilter( item => item.TransactionDateTime > finish );
	}

	public void FilterByDifferentDate( bool isSet )
	{
		AddFilter( item => item.IsTransactionDateTimeDifferent == isSet );
	}
}
