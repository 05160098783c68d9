using FluentValidation;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    /// <summary>
    /// Checks an account transaction (deposit or withdrawal) before it is saved.
    /// </summary>
    public sealed class AccountTransactionObjectValidator : ValidatorBase
    {
        public AccountTransactionObjectValidator(AccountTransactionObject accountTransactionObject)
        {
            ValidateAndCollect<AccountTransactionObject, AccountTransactionObjectRules>(Constants.AccountTransactionType, accountTransactionObject, new[] { StringResolver.GetString(-997508982) });
        }
    }

    /// <summary>
    /// The description fits its column ([Size(2048)]).
    /// </summary>
    public sealed class AccountTransactionObjectRules : AbstractValidator<AccountTransactionObject>
    {
        public AccountTransactionObjectRules()
        {
            RuleSet(StringResolver.GetString(-997508982), () =>
            {
                RuleFor(x => x.Description).Length(0, 2048).WithName(StringResolver.GetString(-997507515));
            });
        }
    }
}
