/*
 * Checks a watch list's Name (required, 1 to 64 characters) and Description (up to 2048) only when
 * the Group rule set runs.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel;

public sealed class WatchListValidator : AbstractValidator<WatchListObject>
{
    public WatchListValidator()
    {
        RuleSet("Group", delegate
        {
            RuleFor(x => x.Name).NotNull().Length(1, 64).WithName("Name");
            RuleFor(x => x.Description).Length(0, 2048).WithName("Description");
        });
    }
}
