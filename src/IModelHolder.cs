/*
 * Repository and event source for one model object type that hands out its nested session.
 */
using PortfolioManager.DatabaseModel;

public interface IModelHolder<TObject> : IModelObjectCollection<TObject>, IObjectRepository<TObject>, IObjectEvents<TObject>
    where TObject : ModelObjectBase
{
    INestedSession GetModel();
}
