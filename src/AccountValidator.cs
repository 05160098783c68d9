/*
 * Declares account validation rules inside a rule set named Default; each failure message uses the
 * quoted display name given with its rule.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel;

public sealed class AccountValidator : AbstractValidator<AccountObject>
{
    public AccountValidator()
    {
        RuleSet("Default", () => {
            RuleFor(aObj => aObj.Name).
            NotNull().Length(1, 64).
            WithName("'Account's name'");

            // Minimum length 0 lets an empty description pass, unlike the name.
            RuleFor(aObj => aObj.Description).
            Length(0, 2048).
            WithName("'Account's description'");

            RuleFor(aObj => aObj.CurrencyObject).
            NotNull().
            WithName("'Currency'");
        });
    }
}
