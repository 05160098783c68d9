/*
 * Validates a trade group and, when isPersistent is true, requires its name to be unique among the
 * groups of the same user. The query takes both UserObject and Name, so another user may use the
 * same name.
 */
using System.Linq;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    public sealed class TradeGroupObjectValidator : ValidatorBase
    {
        public TradeGroupObjectValidator(TradeGroupObject tradeGroup, bool isPersistent)
        {
            var type = string.IsNullOrWhiteSpace(tradeGroup.Name) ? Constants.TradeGroupNewType : string.Format(Constants.TradeGroupType, tradeGroup.Name);

            if (ValidateAndCollect<TradeGroupObject, TradeGroupObjectValidator2>(type, tradeGroup, new[] { StringResolver.GetString(-997508982) }) && isPersistent)
                if(TradeGroupRepository.QueryGroupsByUser(tradeGroup.UnitOfWork, true, tradeGroup.UserObject, tradeGroup.Name).Any(a => a != tradeGroup))
                    AddError(type, Constants.TradeGroupObjectValidatorNameIsNotUnique);
        }
    }
}
