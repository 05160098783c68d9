using System;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Paired subscribe/unsubscribe methods for the delete, insert and change notices of a model source,
/// and the provider whose unit of work holds its objects.
/// </summary>
public interface IObjectEvents<T> where T : ModelObjectBase
{
    void AddItemDeletedHandler(EventHandler<ValueEventArgs<T>> handler);
    void RemoveItemDeletedHandler(EventHandler<ValueEventArgs<T>> handler);
    void AddItemInsertedHandler(EventHandler<ValueEventArgs<T>> handler);
    void RemoveItemInsertedHandler(EventHandler<ValueEventArgs<T>> handler);
    void AddItemChangedHandler(EventHandler<ValueEventArgs<T>> handler);
    void RemoveItemChangedHandler(EventHandler<ValueEventArgs<T>> handler);

    IUnitOfWorkProvider GetUnitOfWorkProvider();
}
