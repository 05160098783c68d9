using PortfolioManager.DatabaseModel;
using PortfolioManager.Resources;
using System.Linq;
using System.Resources;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    ///<summary>
    ///     Validating input data before allowing a <see cref="CurrencyObject" /> to be saved
    ///</summary>
    public sealed class CurrencyObjectValidator : ValidatorBase
    {
        #region Constructor




        ///<summary>
        ///     Validating <paramref name="currencyObject" /> to see if input is valid and  <paramref name="checkUsedDatabase" /> then
        ///     test if the
        ///     database holds a
        ///     bad item
        ///</summary>
        ///<param name="currencyObject"></param>
        ///<param name="checkUsedDatabase"></param>
        public CurrencyObjectValidator(CurrencyObject currencyObject, bool checkUsedDatabase)
        {
            // A blank name falls back to a generic label so errors still name the entity.
            string entityName = string.IsNullOrWhiteSpace(currencyObject.Name)
                                    ? Tokens.CURRENCIES
                                    : string.Format(Tokens.E3977, currencyObject.Name);

            // The database checks run only when the field rules pass and checkUsedDatabase is
            // true.
            if (ValidateAndCollect<CurrencyObject, CurrencyObjectValidator2>(entityName, currencyObject, new string[] { StringResolver.GetString(-997508982) }) && checkUsedDatabase)
            {
                // Both the name and the code must be unique, so a currency can get both errors at
                // once.
                if (CurrencySource.QueryByName(currencyObject.UnitOfWork, true, currencyObject.Name)
                                        .Any(a => a != currencyObject))
                {
                    AddError(entityName, Tokens.E3994);
                }

                // Code uniqueness is checked on its own, so a new name does not get past a code
                // that is already taken.
                if (CurrencySource.QueryByCode(currencyObject.UnitOfWork, true, currencyObject.Code).Any(a => a != currencyObject))
                {
                    AddError(entityName, Tokens.E3988);
                }
            }
        }
        #endregion Constructor
    }
}
