/*
 * Validates a user under rule set "DEFAULT": the name is required and 1–64 characters, the
 * currency is required, and the description is at most 2048 characters.
 */
#region Using

using FluentValidation;
using PortfolioManager.DatabaseModel;

#endregion

#pragma warning disable CS1591

/// <inheritdoc />
/// <summary>
/// A validator class for validating <see cref="T:PortfolioManager.DatabaseModel.UserObject" />s.
/// </summary>
public sealed class UserObjectValidator2 : AbstractValidator<UserObject>
{
    /// <inheritdoc />
    public UserObjectValidator2()
    {
        RuleSet("DEFAULT", () =>
        {
            this.RuleFor(x => x.Name).NotNull().Length(1, 64).WithName("Name");
            this.RuleFor(x => x.CurrencyObject).NotNull().WithName(StringResolver.GetString(-997495207));
            // A minimum of 0 lets an empty description pass.
            this.RuleFor(x => x.Description).Length(0, 2048).WithName("Description");
        });
    }
}

#pragma warning restore CS1591
