/*
 * FluentValidation rules under one named rule set require that the import page model has an
 * account, trade groups and a brokerage formula selected, each with a resolved display name.
 */
using FluentValidation;
using PortfolioManager.UI.Window.ImportTransaction;
using System.Linq.Expressions;

public sealed class Page5ModelValidator2 : AbstractValidator<Page5Model>
{
    public Page5ModelValidator2()
    {
        RuleSet(StringResolver.GetString(-997508982), delegate
        {
            RuleFor(page5Model => page5Model.SelectedAccountObject).NotNull().WithName(StringResolver.GetString(-997518613));
            // NotNull accepts an empty collection, so this rule only rejects a missing list.
            RuleFor(page5Model => page5Model.SelectedTradeGroupObjects).NotNull().WithName(StringResolver.GetString(-997595242));
            RuleFor(page5Model => page5Model.SelectedBrokerageFormulaObject).NotNull().WithName(StringResolver.GetString(-997518507));
        });
    }
}
