using PortfolioManager.DatabaseModel;
using System.Collections.Generic;

/// <summary>
/// Holds the edit state of a model object.
/// </summary>
/// <typeparam name="TModel">The type of the model object.</typeparam>
public sealed class ObjectEditState<TModel> 
    where TModel : ModelObjectBase
{
    private readonly TModel model;
    private SaveState mode;
    private string searchText;
    private readonly Dictionary<string, ValueChange> entries;
    private readonly Dictionary<string, Dictionary<string, ValueChange>> nestedEntries;
    private readonly Dictionary<string, IItemsSource> groups;

    /// <summary>
    /// Initializes a new instance of the <see cref="ObjectEditState{TModel}"/> class.
    /// </summary>
    /// <param name="model">The model object.</param>
    public ObjectEditState(TModel model)
    {
        // The mode and search text start at None and empty, the same values Reset restores.
        SetMode(SaveState.None);
        SetSearchText(string.Empty);

        this.model = model;
        this.entries = new Dictionary<string, ValueChange>();
        this.nestedEntries = new Dictionary<string, Dictionary<string, ValueChange>>();
        this.groups = new Dictionary<string, IItemsSource>();
    }

    /// <summary>
    /// Gets the model object.
    /// </summary>
    /// <returns>Returns the model object.</returns>
    public TModel GetModel()
    {
        return this.model;
    }

    /// <summary>
    /// Gets the save state.
    /// </summary>
    /// <returns>Returns the save state.</returns>
    public SaveState GetMode()
    {
        return this.mode;
    }

    public void SetMode(SaveState mode)
    {
        this.mode = mode;
    }

    /// <summary>
    /// Gets the search text.
    /// </summary>
    /// <returns>Returns the search text.</returns>
    public string GetSearchText()
    {
        return this.searchText;
    }

    public void SetSearchText(string searchText)
    {
        this.searchText = searchText;
    }

    public Dictionary<string, ValueChange> GetEntries()
    {
        return this.entries;
    }

    /// <summary>
    /// The returned dictionaries are the live instances, so callers change this state directly.
    /// </summary>
    public Dictionary<string, Dictionary<string, ValueChange>> GetNestedEntries()
    {
        return this.nestedEntries;
    }

    public Dictionary<string, IItemsSource> GetGroups()
    {
        return this.groups;
    }

    /// <summary>
    /// Resets the save state, the search text, the entries, the nested entries and the groups.
    /// </summary>
    public void Reset()
    {
        SetMode(SaveState.None);
        SetSearchText(string.Empty);
        GetEntries().Clear();
        GetNestedEntries().Clear();
        GetGroups().Clear();
    }
}
