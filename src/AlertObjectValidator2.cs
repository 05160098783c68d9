/*
 * Checks an alert under the "default" rule set: name and description lengths, a required user, and
 * that both the condition and message formulas exist and share a domain with the catalog entry for
 * the alert's type.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Formula.Parameter;
using PortfolioManager.Resources.Wording;

public sealed class AlertObjectValidator2 : AbstractValidator<AlertObject>
{
    public AlertObjectValidator2()
    {
        RuleSet("default", () =>
        {
            RuleFor(x => x.Name).NotNull().Length(1, 64).WithName(StaticWordingCommon.LABEL_NAME);
            RuleFor(x => x.Description).Length(0, 2048).WithName(StaticWordingCommon.LABEL_DESCRIPTION);
            RuleFor(x => x.UserObject).NotNull().WithName(StaticWordingCommon.LABEL_USER);
            RuleFor(x => x.ConditionFormulaObject).NotNull().WithName(AlertText.LABEL_CONDITION);
            // The predicate tests for null itself, so a missing formula fails here instead of
            // throwing. A null formula therefore yields both the NotNull error and this domain
            // message.
            RuleFor(x => x.ConditionFormulaObject)
                .Must((a, b) => b != null && DomainCatalog.IsSameDomain(DomainCatalog.GetInstance().GetEntryForAlert(a.AlertType), b.BaseDomainEntry))
                .WithMessage(AlertText.MSG_CONDITIONFORUMLA_ALERTTYPE_INVALID);

            RuleFor(x => x.MessageFormulaObject).NotNull().WithName(AlertText.LABEL_MESSAGE);
            RuleFor(x => x.MessageFormulaObject).Must((a, b) => b != null && DomainCatalog.IsSameDomain(DomainCatalog.GetInstance().GetEntryForAlert(a.AlertType), b.BaseDomainEntry))
                .WithMessage(AlertText.MSG_MESSAGEFORUMLA_ALERTTYPE_INVALID);
        });
    }
}
