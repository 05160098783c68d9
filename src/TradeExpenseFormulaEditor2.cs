/*
 * Editor view model for trade expense formulas. The base receives the collection's unit of work
 * provider, children and selected item, and the collection itself is kept as m_Source.
 */
using PortfolioManager.DatabaseModel;

public sealed class TradeExpenseFormulaEditor2 : EditorViewModelBase<IViewLifecycle>
{
    private readonly IModelObjectSource<TradeExpenseFormulaObject> m_Source;

    public TradeExpenseFormulaEditor2(IViewLifecycle view, ViewContext2 context,
                                      IObjectCollection<TradeExpenseFormulaObject, TradeExpenseFormulaObject> collection)
        : base(view, context, collection.GetUnitOfWorkProvider(), collection.GetChildren(), collection.SelectedItem())
    {
        m_Source = collection;
    }

    public override string Title
    {
        get { return StringResolver.GetString(-997544867); }
    }
}
