using FluentValidation;
using PortfolioManager.DatabaseModel;

public sealed class LayoutObjectValidator2 : AbstractValidator<LayoutObject>
{
    public LayoutObjectValidator2()
    {
        // These rules run only when a caller requests this named rule set.
        RuleSet(StringResolver.GetString(-997508982), () =>
        {
            // Length skips null values, so NotNull makes null fail; a non-null name needs 1 to 64
            // characters.
            RuleFor(x => x.Name).NotNull().Length(1, 64).WithName(StringResolver.GetString(-997511652));
            // A null Description passes, since Length alone ignores null.
            RuleFor(x => x.Description).Length(0, 2048).WithName(StringResolver.GetString(-997507515));
        });
    }
}
