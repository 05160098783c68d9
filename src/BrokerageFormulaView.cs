/*
 * Formula editor view for brokerage formula objects, built on the source's unit-of-work provider
 * and currently selected item, with a change-log writer attached and a fixed title.
 */
using DatabaseModel = PortfolioManager.DatabaseModel;

public sealed class BrokerageFormulaView : FormulaEditorBase<PageContext2>
{
    private readonly IModelObjectSource<DatabaseModel.BrokerageFormulaObject> source;
    private readonly ChangeLogWriter<DatabaseModel.BrokerageFormulaObject> changeLog;

    public BrokerageFormulaView(PageContext2 pageContext, ViewContext2 viewContext, IModelObjectSource<DatabaseModel.BrokerageFormulaObject> source)
        : base(pageContext, viewContext, source.GetUnitOfWorkProvider(), source.SelectedItem())
    {
        this.source = source;
        // The source is cast to IObjectEvents here, so a source that does not also implement that
        // interface throws InvalidCastException while the view is being constructed.
        this.changeLog = BrokerageFormulaQueries.CreateChangeLogWriter(
            Session.UserObject,
            (IObjectEvents<DatabaseModel.BrokerageFormulaObject>)this.source,
            BrokerageFormulaObject,
            this.GetFormulaService().GetExpenses());
    }

    public override string Title
    {
        get { return "Brokerage Formula"; }
    }
}
