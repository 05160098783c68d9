/*
 * Object collection over a base and derived model type that raises object events and hands out its
 * nested session.
 */
using PortfolioManager.DatabaseModel;

public interface IModelCollection<TBase, TObject> : IObjectCollection<TBase, TObject>, IModelObjectSource<TObject>, IObjectEvents<TObject>
    where TBase : ModelObjectBase
    where TObject : TBase
{
    INestedSession GetModel();
}
