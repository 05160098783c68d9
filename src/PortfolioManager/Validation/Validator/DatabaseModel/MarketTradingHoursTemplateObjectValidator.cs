/*
 * Validates a trading-hours template in three steps. Basic validation comes first and ends the
 * check early on failure. Next is an overlap test over its periods, converted to weekly time
 * ranges. Last, when isPersistent is true, comes a name-uniqueness lookup among stored templates.
 */
using System.Linq;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    public sealed class MarketTradingHoursTemplateObjectValidator : ValidatorBase
    {
        public MarketTradingHoursTemplateObjectValidator(MarketTradingHoursTemplateObject marketTradingHoursTemplateObject, bool isPersistent)
        {
            var type = string.IsNullOrWhiteSpace(marketTradingHoursTemplateObject.Name) ? Constants.MarketTradingHoursTemplateNewType : string.Format(Constants.MarketTradingHoursTemplateType, marketTradingHoursTemplateObject.Name);

            if(!ValidateAndCollect<MarketTradingHoursTemplateObject, MarketTradingHoursTemplateValidator>(type, marketTradingHoursTemplateObject, new[] { StringResolver.GetString(-997508982) })) return;

            var weeklyTimeRanges = marketTradingHoursTemplateObject.MarketTradingHoursPeriodObjects.Select(a => a.ToWeeklyTimeRange()).ToList();
            // Only neighbouring ranges in list order are compared: for ranges A, B, C it tests A–B
            // and B–C, not A–C. Each overlapping pair adds its own error, and an empty or
            // single-entry list adds none.
            for (var i = 1; i< weeklyTimeRanges.Count; i++)
                if(weeklyTimeRanges[i-1].Overlaps(weeklyTimeRanges[i]))
                    AddError(type, Constants.MarketTradingHoursTemplateObjectValidatorTradingHoursTimesOverlap);

            if (isPersistent && TemplateMarketHoursController.QueryTemplatesByName(marketTradingHoursTemplateObject.UnitOfWork, true, marketTradingHoursTemplateObject.Name).Any(a => a != marketTradingHoursTemplateObject))
                AddError(type, Constants.MarketTradingHoursTemplateObjectValidatorNameIsNotUnique);
        }
    }
}
