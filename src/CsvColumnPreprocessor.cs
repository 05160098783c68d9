/*
 * Column-editing step of the CSV import wizard: it hands the wizard, view context and parts of the
 * column collection to the base editor and keeps the collection.
 */
using PortfolioManager.DatabaseModel.ImportTransaction;

public sealed class CsvColumnPreprocessor : CsvDataColumnEditorViewModel<CsvImportWizardModel>
{
    private readonly IModelObjectSource<CsvDataColumnObject> columns;

    public override string Title
    {
        get
        {
            return StringResolver.GetString(-997539318);
        }
    }

    /// <summary>
    /// columns must not be null, because the base call reads its unit-of-work provider, children
    /// and selected item before the field is assigned.
    /// </summary>
    public CsvColumnPreprocessor(CsvImportWizardModel wizard, ViewContext2 context, IObjectCollection<CsvDataColumnObject, CsvDataColumnObject> columns)
        : base(wizard, context, columns.GetUnitOfWorkProvider(), columns.GetChildren(), columns.SelectedItem())
    {
        this.columns = columns;
    }
}
