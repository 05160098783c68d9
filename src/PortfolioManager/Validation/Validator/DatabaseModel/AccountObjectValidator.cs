using PortfolioManager.DatabaseModel;
using PortfolioManager.Resources;
using System.Linq;
using System.Resources;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    ///<summary>
    ///     Checking to see if <see cref="AccountObject" />
    ///</summary>
    public sealed class AccountObjectValidator : ValidatorBase
    {
        #region Constructor




        ///<summary>
        ///     Checking to see if  <paramref name="accountObject" /> is valid and  <paramref name="checkUsedDatabase" /> then test if the
        ///     database holds a
        ///     bad item
        ///</summary>
        ///<param name="accountObject"></param>
        ///<param name="checkUsedDatabase"></param>
        public AccountObjectValidator(AccountObject accountObject, bool checkUsedDatabase)
        {
            // A blank name falls back to a generic label, so errors still have a readable entity
            // name.
            string entityName = string.IsNullOrWhiteSpace(accountObject.Name)
                                    ? Tokens.ACCOUNT
                                    : string.Format(Tokens.E3996, accountObject.Name);
            // The database lookup runs only when the basic rules pass and the caller asks for it,
            // so a missing or invalid name never reaches the query.
            if (ValidateAndCollect<AccountObject, AccountValidator>(entityName, accountObject, new string[] { StringResolver.GetString(-997508982) }) && checkUsedDatabase)
            {
                // Leaving out the object itself lets an existing account be saved again under its
                // own name; any other match with that user and name is a duplicate.
                if (AccountListModel2.QueryAccountsByUserAndName(accountObject.UnitOfWork, true, accountObject.UserObject.TypeSafeUserObjectID, accountObject.Name)
                                        .Any(a => a != accountObject))
                {
                    AddError(entityName, Tokens.E3995);
                }
            }
        }
        #endregion Constructor
    }
}
