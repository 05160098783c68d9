using FluentValidation;
using PortfolioManager.DatabaseModel.Formula;

public abstract class FormulaParameterValidator<T> : AbstractValidator<T> where T : ParameterObject {

    protected FormulaParameterValidator() {
        // These rules run only when validation is asked for this named rule set.
        RuleSet(StringResolver.GetString(-997508982), AddParameterRules);
    }

    private void AddParameterRules()
    {
        // The name is required, must be 1 to 64 characters and must match the pattern. A null
        // Description passes, because FluentValidation's Length skips null values.
        RuleFor(parameter => parameter.Name)
            .NotNull()
            .Length(1, 64)
            .Matches(StringResolver.GetString(-997597895))
            .WithName(StringResolver.GetString(-997511652));

        RuleFor(parameter => parameter.Description)
            .Length(0, 2048)
            .WithName(StringResolver.GetString(-997507515));
    }
}
