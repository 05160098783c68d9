/*
 * Editor page for brokerage formulas. The constructor asks the repository for a new
 * BrokerageFormulaObject and gives it, with the repository's unit-of-work provider, to the base
 * editor. It then builds a change log writer from the session user, the repository, that object
 * and the formula service's expenses.
 */
using System;
using PortfolioManager.DatabaseModel;

public sealed class BrokerageFormulaPage : FormulaEditorBase<buj>
{
    private readonly IObjectRepository<BrokerageFormulaObject> formulas;
    private readonly ChangeLogWriter<BrokerageFormulaObject> changeLog;

    public BrokerageFormulaPage(buj session,
                                ViewContext2 viewContext,
                                IObjectRepository<BrokerageFormulaObject> formulas)
        : base(session,
               viewContext,
               formulas.GetUnitOfWorkProvider(),
               CreateBrokerageFormulaObject(formulas))
    {
        this.formulas = formulas;
        // This runs after the base constructor, so Session, BrokerageFormulaObject and
        // GetFormulaService here are base-class members that are already set up.
        this.changeLog = BrokerageFormulaQueries.CreateChangeLogWriter(Session.UserObject,
                                                                          this.formulas,
                                                                          BrokerageFormulaObject,
                                                                          GetFormulaService().GetExpenses());
    }

    public override String Title
    {
        get
        {
            return "Brokerage Formulas";
        }
    }

    /// <summary>
    /// Static because it is called inside the base-constructor arguments, before this.formulas is
    /// assigned.
    /// </summary>
    private static BrokerageFormulaObject CreateBrokerageFormulaObject(IObjectRepository<BrokerageFormulaObject> formulas)
    {
        return formulas.CreateObject<BrokerageFormulaObject>();
    }
}
