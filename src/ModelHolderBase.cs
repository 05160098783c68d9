using PortfolioManager.Util.Binding;

/// <summary>
/// A bindable object that holds a model.
/// </summary>
/// <typeparam name="T">The type of the held model.</typeparam>
public abstract class ModelHolderBase<T> : SimpleBindableObject where T : IDispatcherHost
{
    /// <summary>
    /// Fixed at construction; T must be an IDispatcherHost.
    /// </summary>
    private readonly T model;

    /// <param name="model">
    /// The held model.
    /// </param>
    public ModelHolderBase(T model)
    {
        this.model = model;
    }

    protected T GetModel() => model;
}
