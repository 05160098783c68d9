/// <summary>
/// Adds nothing to its base collection of trading-hours period models.
/// </summary>
public sealed class TradingHoursRequestFactory : BusinessModelCollection<MarketTradingHoursPeriodModel>
{
}
