/*
 * Validates a custom grid column against its rules, then against the other columns passed in;
 * there is no database lookup. Two columns in the given collection may not share a name.
 */
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Resources;
using System.Resources;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    ///<summary>
    ///     Validating input data before allowing a <see cref="CustomGridColumnObject" /> to be saved
    ///</summary>
    public sealed class CustomGridColumnObjectValidator : ValidatorBase
    {
        #region Constructor




        ///<summary>
        ///     Validating data being passed to  <see cref="CustomGridColumnObject" />
        ///</summary>
        ///<param name="customGridColumns"></param>
        ///<param name="customGridColumnObject"></param>
        public CustomGridColumnObjectValidator(IEnumerable<CustomGridColumnObject> customGridColumns, CustomGridColumnObject customGridColumnObject)
        {
            // A blank name falls back to the generic column label for error messages.
            string entityName = string.IsNullOrWhiteSpace(customGridColumnObject.Name)
                                    ? Tokens.COLUMN
                                    : string.Format(Tokens.E3970, customGridColumnObject.Name);

            if (ValidateAndCollect<CustomGridColumnObject, CustomGridColumnValidator>(entityName, customGridColumnObject, new string[] { StringResolver.GetString(-997508982) }))
            {
                // Name comparison uses string ==, so it is exact and case-sensitive. The column
                // itself may be in the collection and is skipped by the != check. This only runs
                // when the rules pass.
                if (customGridColumns.Any(a => a.Name == customGridColumnObject.Name && a != customGridColumnObject))
                {
                    AddError(entityName, Tokens.E3982);
                }
            }
        }
        #endregion Constructor
    }
}
