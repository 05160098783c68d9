/*
 * Validates a user and, for a user being persisted, searches stored users by name. Any result that
 * is a different object produces a name-not-unique error, and blank names get the "new" label.
 */
using System.Linq;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    public sealed class UserObjectValidator : ValidatorBase
    {
        public UserObjectValidator(UserObject user, bool isPersistent)
        {
            var type = string.IsNullOrWhiteSpace(user.Name) ? Constants.UserNewType : string.Format(Constants.UserType, user.Name);

            if (ValidateAndCollect<UserObject, UserObjectValidator2>(type, user, new[] { StringResolver.GetString(-997508982) }) && isPersistent)
                if(UserManager.FindUsersByName(user.UnitOfWork, true, user.Name).Any(a => a != user))
                    AddError(type, Constants.UserNameIsNotUnique);
        }
    }
}
