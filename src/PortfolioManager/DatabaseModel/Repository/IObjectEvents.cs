using System;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Paired subscribe/unsubscribe methods for the add, remove and change notices of a model source,
/// and the provider whose unit of work holds its objects.
/// </summary>
public interface IObjectEvents<T> where T : ModelObjectBase
{
    void AddItemAddedHandler(EventHandler<ValueEventArgs<T>> handler);
    void RemoveItemAddedHandler(EventHandler<ValueEventArgs<T>> handler);
    void AddItemRemovedHandler(EventHandler<ValueEventArgs<T>> handler);
    void RemoveItemRemovedHandler(EventHandler<ValueEventArgs<T>> handler);
    void AddItemChangedHandler(EventHandler<ValueEventArgs<T>> handler);
    void RemoveItemChangedHandler(EventHandler<ValueEventArgs<T>> handler);

    IUnitOfWorkProvider GetUnitOfWorkProvider();
}
