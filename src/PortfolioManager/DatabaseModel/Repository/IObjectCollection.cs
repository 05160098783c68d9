using System.Collections.ObjectModel;
using PortfolioManager.DatabaseModel;

/// <summary>
/// One selected object of a repository, with the repository's other objects as its children.
/// </summary>
public interface IObjectCollection<TBase, TObject> : IModelObjectSource<TObject>, IObjectEvents<TObject>
    where TBase : ModelObjectBase
    where TObject : TBase
{
    IUnitOfWorkProvider GetUnitOfWorkProvider();

    ReadOnlyCollection<TBase> GetChildren();
}
