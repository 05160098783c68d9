/*
 * Validates a formula include. After its rules pass, non-blank code is test-parsed, and the other
 * includes passed in are checked for one with the same name.
 */
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Resources;
using System;
using System.Resources;

namespace PortfolioManager.Validation.Validator.DatabaseModel.Formula
{
    ///<summary>
    ///     Validating input data before saving <see cref="IncludeObject" />
    ///</summary>
    public sealed class IncludeObjectValidator : ValidatorBase
    {
        #region Constructor




        ///<summary>
        ///     Validating <paramref name="includeObject" />, then check <paramref name="includeObjects" /> for another
        ///     include with the same name
        ///</summary>
        ///<param name="includeObjects"></param>
        ///<param name="includeObject"></param>
        public IncludeObjectValidator(IEnumerable<IncludeObject> includeObjects, IncludeObject includeObject)
        {
            string entityName = string.IsNullOrWhiteSpace(includeObject.Name)
                                    ? Tokens.INCLUDE
                                    : string.Format(Tokens.E3974, includeObject.Name);
            // Stopping here keeps the parse and duplicate-name checks from adding errors to an
            // object that already failed its rules.
            if (!ValidateAndCollect<IncludeObject, IncludeObjectValidator2>(entityName, includeObject, new string[] { StringResolver.GetString(-997508982) }))
            {
                return;
            }

            Exception exception;
            // Blank code skips parsing. On failure, the out exception's message becomes the error
            // text.
            if (!string.IsNullOrWhiteSpace(includeObject.Code) && !FormulaLimitsProvider.CreateLimitsAction().TryParse(includeObject.Code, out exception))
            {
                AddError(entityName, exception.Message);
            }

            // This is an exact, case-sensitive name match. The include itself is skipped by the !=
            // comparison, so a collection containing only this include passes.
            if (includeObjects.Any(a => a.Name == includeObject.Name && a != includeObject))
            {
                AddError(entityName, StringResolver.GetString(-997594708));
            }
        }
        #endregion Constructor
    }
}
