using PortfolioManager.DatabaseModel;
using PortfolioManager.Resources;
using System.Linq;
using System.Resources;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    ///<summary>
    ///     Validating input data before allowing a <see cref="CustomGridObject" /> to be saved
    ///</summary>
    public sealed class CustomGridObjectValidator : ValidatorBase
    {
        #region Constructor




        ///<summary>
        ///     Validating  <paramref name="customGridObject" /> to see if input is valid and   <paramref name="checkUsedDatabase" /> then
        ///     test if the
        ///     database holds a
        ///     bad item
        ///</summary>
        ///<param name="customGridObject"></param>
        ///<param name="checkUsedDatabase"></param>
        public CustomGridObjectValidator(CustomGridObject customGridObject, bool checkUsedDatabase)
        {
            // A blank name falls back to a generic label so errors still name the entity.
            string entityName = string.IsNullOrWhiteSpace(customGridObject.Name)
                                    ? Tokens.GRID
                                    : string.Format(Tokens.E3971, customGridObject.Name);
            // The database query runs only after the field rules pass and when checkUsedDatabase
            // is set.
            if (ValidateAndCollect<CustomGridObject, CustomGridObjectRules>(entityName, customGridObject, new string[] { StringResolver.GetString(-997508982) }) && checkUsedDatabase)
            {
                // Any other grid with this name is a duplicate; the grid being edited is left out.
                if (CustomGridViewController.QueryCustomGridObjects(customGridObject.UnitOfWork, true, customGridObject.Name)
                                        .Any(a => a != customGridObject))
                {
                    AddError(entityName, Tokens.E3972);
                }
            }
        }
        #endregion Constructor
    }
}
