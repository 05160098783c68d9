/*
 * FluentValidation validator for user evaluation settings; its "validate" rule set defines no
 * rules.
 */
using FluentValidation;
using PortfolioManager.AppSetting;

public sealed class UserEvaluationValidator : AbstractValidator<IReadOnlyUserEvaluationSettings>
{
    public UserEvaluationValidator()
    { 
       RuleSet("validate", () => {
           
       });
    }
}
