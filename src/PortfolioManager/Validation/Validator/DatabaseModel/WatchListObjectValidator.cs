/*
 * Validates a watch list object, adding a duplicate-name check on import. Rule failures and the
 * duplicate error are all filed under one heading built from the name, or a fixed no-name message
 * when the name is blank.
 */
using FluentValidation;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Resources;
using PortfolioManager.Util;
using System.Linq;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    public sealed class WatchListObjectValidator
    : ValidatorBase
    {
        public WatchListObjectValidator(WatchListObject watchListObject, bool isImport)
        {
            var errorMessage = string.IsNullOrWhiteSpace(watchListObject.Name)
                ? DevExpressUI.NoWatchListName
                : string.Format(DevExpressUI.WatchListError, watchListObject.Name);

            // The duplicate lookup runs only when the rules passed and isImport is true, so a
            // failing object never also gets a duplicate error.
            if (this.ValidateAndCollect<WatchListObject, WatchListValidator>(errorMessage, watchListObject, StringResolver.GetString(-997508982))
                && isImport)
            {
                // Any other watch list sharing the name in the same unit of work counts; the
                // object under check is left out of the match.
                if (WatchListCache.QueryWatchListsByName(watchListObject.UnitOfWork, true, watchListObject.Name).Any(item => item != watchListObject))
                {
                    this.AddError(errorMessage, DevExpressUI.WatchListNameExistsAlready);
                }
            }
        }
    }
}
