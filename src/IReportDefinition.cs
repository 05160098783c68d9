/*
 * A named report that, given an owner Window and a ViewContext2, returns a function that creates
 * an IDataRequest.
 */
using System;

public interface IReportDefinition {
	string Name {
		get;
	}

	string Description {
		get;
	}

	Func<IDataRequest> CreateRequestFactory(System.Windows.Window owner, ViewContext2 context);
}
