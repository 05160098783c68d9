/*
 * Editor for the item currently selected in a CSV data template source: the base editor gets the
 * view, context, the source's unit-of-work provider and selected item, and a change-log writer is
 * built for it.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.ImportTransaction;

public sealed class CsvDataTemplateView : CsvDataTemplateEditor2<IEditorView>
{
    private readonly IModelObjectSource<CsvDataTemplateObject> projectionCollection;
    private readonly ChangeLogWriter<CsvDataTemplateObject> changeLogWriter;

    public CsvDataTemplateView(IEditorView view, ViewContext2 context, IModelObjectSource<CsvDataTemplateObject> projectionCollection)
        : base(view, context, projectionCollection.GetUnitOfWorkProvider(), projectionCollection.SelectedItem())
    {
        this.projectionCollection = projectionCollection;
        // The cast requires the source to also implement IObjectEvents, otherwise construction
        // throws InvalidCastException.
        this.changeLogWriter = CsvDataTemplateProvider.CreateChangeLogWriter(Session.UserObject, (IObjectEvents<CsvDataTemplateObject>)this.projectionCollection, CsvDataTemplateObject, GetColumnCollection().GetColumns());
    }

    public override string Title
    {
        get { return "Datenübertragung"; }
    }
}
