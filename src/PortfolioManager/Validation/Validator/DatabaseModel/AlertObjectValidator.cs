/*
 * Validates an alert before it is saved. The rule checks run first. Only when they pass and the
 * caller asks is the database searched for another alert of the same user with the same name.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.Resources;
using System.Linq;
using System.Resources;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    ///<summary>
    ///     Validating input data before allowing a <see cref="AlertObject" /> to be saved
    ///</summary>
    public sealed class AlertObjectValidator : ValidatorBase
    {
        #region Constructor




        ///<summary>
        ///     Validating data being passed to  <see cref="AlertObject" />
        ///</summary>
        ///<param name="alertObject"></param>
        ///<param name="checkUsedDatabase"></param>
        public AlertObjectValidator(AlertObject alertObject, bool checkUsedDatabase)
        {
            // This is the entity name used as the error key. A blank name falls back to the
            // generic alert label rather than formatting an empty name into the message.
            string entityName = string.IsNullOrWhiteSpace(alertObject.Name)
                                    ? Tokens.ALERT
                                    : string.Format(Tokens.E3993, alertObject.Name);
            if (ValidateAndCollect<AlertObject, AlertObjectValidator2>(entityName, alertObject, new string[] { StringResolver.GetString(-997508982) }) && checkUsedDatabase)
            {
                // The alert being validated may appear in the query results, so it is excluded by
                // the != comparison; any other match is reported as a duplicate name.
                if (AlertSource.QueryUserAlerts(alertObject.UnitOfWork, true, alertObject.UserObject.TypeSafeUserObjectID, alertObject.Name)
                                        .Any(a => a != alertObject))
                {
                    AddError(entityName, StringResolver.GetString(-997594564));
                }
            }
        }
        #endregion Constructor
    }
}
