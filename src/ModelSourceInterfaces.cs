/// <summary>
/// Model-object access contracts: a source that exposes a selected item, deletion of that item and
/// a unit-of-work provider; a repository collection with events; and an expense source.
/// </summary>
public interface IModelObjectSource<T> : IObjectEvents<T> where T : PortfolioManager.DatabaseModel.ModelObjectBase {
	void DeleteSelectedItem();

	IUnitOfWorkProvider GetUnitOfWorkProvider();

	T SelectedItem();
}

public interface IModelObjectCollection<T> : IObjectRepository<T>, IObjectEvents<T> where T : PortfolioManager.DatabaseModel.ModelObjectBase {
	IObjectRepository<T> GetItems();
}

internal interface IExpenseSource {
	System.Collections.Generic.IEnumerable<ReleaseInfo> GetExpenses();
}
