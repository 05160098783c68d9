using PortfolioManager.DatabaseModel;
using PortfolioManager.Resources;
using System.Linq;
using System.Resources;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    ///<summary>
    ///     Validating input data before allowing a <see cref="BrokerageFormulaObject" /> to be saved
    ///</summary>
    public sealed class BrokerageFormulaObjectValidator : ValidatorBase
    {
        #region Constructor




        ///<summary>
        ///     Validating <paramref name="brokerageFormulaObject" /> to see if input is valid and  <paramref name="checkUsedDatabase" />
        ///     then
        ///     test if the
        ///     database holds a
        ///     bad item
        ///</summary>
        ///<param name="brokerageFormulaObject"></param>
        ///<param name="checkUsedDatabase"></param>
        public BrokerageFormulaObjectValidator(BrokerageFormulaObject brokerageFormulaObject, bool checkUsedDatabase)
        {
            // A blank name falls back to a generic label so errors still name the entity.
            string entityName = string.IsNullOrWhiteSpace(brokerageFormulaObject.Name)
                                    ? Tokens.BROKERAGE_FEE
                                    : string.Format(Tokens.E3987, brokerageFormulaObject.Name);
            // The database query runs only when the field rules pass and checkUsedDatabase is
            // true.
            if (ValidateAndCollect<BrokerageFormulaObject, BrokerageFormulaObjectRules>(entityName, brokerageFormulaObject, new string[] { StringResolver.GetString(-997508982) }) && checkUsedDatabase)
            {
                // Names are looked up without any user filter, so brokerage formula names must be
                // unique across everyone; the object itself is left out of the match.
                if (BrokerageFormulaQueries.QueryFormulasByName(brokerageFormulaObject.UnitOfWork, true, brokerageFormulaObject.Name)
                                        .Any(a => a != brokerageFormulaObject))
                {
                    AddError(entityName, Tokens.E3983);
                }
            }
        }
        #endregion Constructor
    }
}
