/*
 * Validates a CSV import template and, when it is being persisted, rejects a name that another
 * stored template already uses. Errors carry a "new" label when the name is blank, otherwise a
 * label formatted with the name.
 */
using PortfolioManager.DatabaseModel;
using System.Linq;
using PortfolioManager.DatabaseModel.ImportTransaction;

namespace PortfolioManager.Validation.Validator.DatabaseModel.ImportTransaction
{
    public sealed class CsvDataTemplateObjectValidator : ValidatorBase
    {
        public CsvDataTemplateObjectValidator(CsvDataTemplateObject csvDataTemplateObject, bool isPersistent)
        {
            var type = string.IsNullOrWhiteSpace(csvDataTemplateObject.Name) ? Constants.CsvDataTemplateNewType : string.Format(Constants.CsvDataTemplateObjectValidatorType, csvDataTemplateObject.Name);

            // The store query runs only when basic validation passes and isPersistent is true.
            if (ValidateAndCollect<CsvDataTemplateObject, CsvDataTemplateValidator>(type, csvDataTemplateObject, new[] { StringResolver.GetString(-997508982) }) && isPersistent)
                if(CsvDataTemplateProvider.QueryTemplatesByName(csvDataTemplateObject.UnitOfWork, true, csvDataTemplateObject.Name).Any(a => a != csvDataTemplateObject))
                    AddError(type, Constants.CsvDataTemplateNameIsNotUnique);
        }
    }
}
