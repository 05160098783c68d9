/*
 * Validates a trade group union, then looks up unions with the same owner and name, but only if
 * basic validation passes and isPersistent is true. Any match that is a different object produces
 * a name-not-unique error under the union's label.
 */
using System.Linq;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    public sealed class TradeGroupUnionObjectValidator : ValidatorBase
    {
        public TradeGroupUnionObjectValidator(TradeGroupUnionObject tradeGroup, bool isPersistent)
        {
            var type = string.IsNullOrWhiteSpace(tradeGroup.Name) ? Constants.TradeGroupUnionNewType : string.Format(Constants.TradeGroupUnionType, tradeGroup.Name);

            if (ValidateAndCollect<TradeGroupUnionObject, TradeGroupUnionObjectValidator2>(type, tradeGroup, new[] { StringResolver.GetString(-997508982) }) && isPersistent)
                if(TradeGroupUnionCatalog.QueryUnionsByOwnerAndName(tradeGroup.UnitOfWork, true, tradeGroup.UserObject, tradeGroup.Name).Any(a => a != tradeGroup))
                    AddError(type, Constants.TradeGroupUnionObjectValidatorNameIsNotUnique);
        }
    }
}
