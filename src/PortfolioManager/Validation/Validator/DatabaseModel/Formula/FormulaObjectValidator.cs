/*
 * Validates a formula before it is saved. If its rules fail, it stops there. Otherwise it checks
 * that the domain key is known to the domain catalog, that non-blank code parses under the limits
 * action, and, when asked, that no other stored formula has the same name. These later checks add
 * errors independently.
 */
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Resources;
using System;
using System.Linq;
using System.Resources;

namespace PortfolioManager.Validation.Validator.DatabaseModel.Formula
{
    ///<summary>
    ///     Validating input data before saving <see cref="FormulaObject" />
    ///</summary>
    public sealed class FormulaObjectValidator : ValidatorBase
    {
        #region Constructor




        ///<summary>
        ///     Validating <paramref name="formulaObject" />, if <paramref name="checkUsedDatabase" /> then check the database for an
        ///     existing
        ///     <paramref name="formulaObject" />
        ///</summary>
        ///<param name="formulaObject"></param>
        ///<param name="checkUsedDatabase"></param>
        public FormulaObjectValidator(FormulaObject formulaObject, bool checkUsedDatabase)
        {
            string entityName = string.IsNullOrWhiteSpace(formulaObject.Name)
                                    ? Tokens.FORMULA
                                    : string.Format(Tokens.E3887, formulaObject.Name);
            // Returning early means an object that fails its rules gets no domain, parse or
            // duplicate-name errors.
            if (!ValidateAndCollect<FormulaObject, FormulaObjectRules>(entityName, formulaObject, new string[] { StringResolver.GetString(-997508982) }))
            {
                return;
            }

            if (!DomainCatalog.GetInstance().GetDomainsById().ContainsKey(formulaObject.DomainKey))
            {
                AddError(entityName, Tokens.E3976);
            }
            Exception exception;
            // Blank code is not parsed. A parse failure adds the exception's message as the error
            // text.
            if (!string.IsNullOrWhiteSpace(formulaObject.Code) && !FormulaLimitsProvider.CreateLimitsAction().TryParse(formulaObject.Code, out exception))
            {
                AddError(entityName, exception.Message);
            }

            if (checkUsedDatabase)
            {
                // The formula itself is excluded from the query results by the != comparison, so
                // only another formula with this name counts.
                if (FormulaRepository.QueryFormulasByName(formulaObject.UnitOfWork, true, formulaObject.Name)
                                        .Any(a => a != formulaObject))
                {
                    AddError(entityName, Tokens.E3999);
                }
            }
        }
        #endregion Constructor
    }
}
