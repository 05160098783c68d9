using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Creates a model object inside the given unit of work; also gets the repository's current list.
/// </summary>
public delegate T ObjectFactory<T>(UnitOfWork unitOfWork, SortableBindingList<T> items, object[] args) where T : ModelObjectBase;
