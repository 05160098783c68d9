/*
 * Editor view model for the caption-parsing step of an import assistant window. The constructor
 * hands the base class the repository's unit-of-work provider, its object collection and a newly
 * created column object, then keeps the repository itself in a field.
 */
using System;
using PortfolioManager.DatabaseModel.ImportTransaction;

public sealed class CsvDataColumnPanel : CsvDataColumnEditorViewModel<IntermediateAssistantWindow>
{
    private readonly IObjectRepository<CsvDataColumnObject> _csvDataColumnObjectCollection;

    public CsvDataColumnPanel(IntermediateAssistantWindow window,
                              ViewContext2 context,
                              IObjectRepository<CsvDataColumnObject> databaseModelObjectCollection)
                    : base(window, context, databaseModelObjectCollection.GetUnitOfWorkProvider(), databaseModelObjectCollection.DatabaseModelObjectCollection, CreateCsvDataColumnObject(databaseModelObjectCollection))
    {
        _csvDataColumnObjectCollection = databaseModelObjectCollection;
    }

    public override string Title
    {
        get { return "Step 3 - Caption parser"; }
    }

    /// <summary>
    /// Must be static because the base initializer calls it before this instance's fields exist.
    /// </summary>
    private static CsvDataColumnObject CreateCsvDataColumnObject(IObjectRepository<CsvDataColumnObject> databaseModelObjectCollection)
    {
        return databaseModelObjectCollection.CreateObject<CsvDataColumnObject>(Array.Empty<object>());
    }
}
