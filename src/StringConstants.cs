/// <summary>
/// Texts of the trade groups grid: its layout name, the names of its filter bar items and its
/// column headers. The headers resolve the same text ids as the matching columns of the trade group
/// unions grid.
/// </summary>
public static class StringConstants
{
    /// <summary>Layout name under which the trade groups grid keeps its layouts.</summary>
    public const string BarCategoryFilter = "TradeGroupsGrid";

    public static string ShowAllItemName => StringResolver.GetString(-997584577);

    /// <summary>Item names the date editors are added under and looked up by again.</summary>
    public const string FilterByBeginDateTimeItemName = "BeginDateLabel";

    public const string FilterByEndDateTimeItemName = "EndDateLabel";

    public static string NameColumnHeader => StringResolver.GetString(-997511652);

    public static string StatusColumnHeader => StringResolver.GetString(-997507498);

    public static string PercentProfitableColumnHeader => StringResolver.GetString(-997580377);

    public static string TotalAnnualizedPercentProfitLossColumnHeader => StringResolver.GetString(-997579146);

    public static string AverageBuyTradeExpenseAmountColumnHeader => StringResolver.GetString(-997579187);

    public static string AverageDaysHeldColumnHeader => StringResolver.GetString(-997579230);

    public static string AverageLossColumnHeader => StringResolver.GetString(-997579254);

    public static string AveragePercentLossColumnHeader => StringResolver.GetString(-997579009);

    public static string AveragePercentProfitColumnHeader => StringResolver.GetString(-997579048);

    public static string AveragePercentProfitLossColumnHeader => StringResolver.GetString(-997579065);

    public static string AverageProfitColumnHeader => StringResolver.GetString(-997579111);

    public static string AverageProfitLossColumnHeader => StringResolver.GetString(-997579124);

    public static string AverageSellTradeExpenseAmountColumnHeader => StringResolver.GetString(-997578890);

    public static string BreakEvenAverageDaysHeldColumnHeader => StringResolver.GetString(-997578930);

    public static string BreakEvenTradesCountColumnHeader => StringResolver.GetString(-997578973);

    public static string LosingAverageDaysHeldColumnHeader => StringResolver.GetString(-997579007);

    public static string LosingTradesCountColumnHeader => StringResolver.GetString(-997578770);

    public static string PercentLosingColumnHeader => StringResolver.GetString(-997578808);

    public static string ProfitableAverageDaysHeldColumnHeader => StringResolver.GetString(-997578817);

    public static string ProfitableTradesCountColumnHeader => StringResolver.GetString(-997578864);

    public static string TotalBuyBrokerageTradeExpenseAmountColumnHeader => StringResolver.GetString(-997579701);

    public static string TotalBuyMarginTradeExpenseAmountColumnHeader => StringResolver.GetString(-997579752);

    public static string TotalBuyNetAmountColumnHeader => StringResolver.GetString(-997579532);

    public static string TotalBuyOtherTradeExpenseAmountColumnHeader => StringResolver.GetString(-997579567);

    public static string TotalBuyTradeExpenseAmountColumnHeader => StringResolver.GetString(-997579606);

    public static string TotalFinalMarketExposureColumnHeader => StringResolver.GetString(-997579647);

    public static string TotalInitialMarketExposureColumnHeader => StringResolver.GetString(-997579421);

    public static string TotalLossColumnHeader => StringResolver.GetString(-997579449);

    public static string TotalMarginColumnHeader => StringResolver.GetString(-997579466);

    public static string TotalMarginTradeExpenseAmountColumnHeader => StringResolver.GetString(-997579493);

    public static string TotalOriginalRiskColumnHeader => StringResolver.GetString(-997579277);

    public static string TotalPercentProfitLossColumnHeader => StringResolver.GetString(-997579299);

    public static string TotalProfitColumnHeader => StringResolver.GetString(-997579331);

    public static string TotalSellBrokerageTradeExpenseAmountColumnHeader => StringResolver.GetString(-997579346);

    public static string TotalSellMarginTradeExpenseAmountColumnHeader => StringResolver.GetString(-997578114);

    public static string TotalSellNetAmountColumnHeader => StringResolver.GetString(-997578163);

    public static string TotalSellOtherTradeExpenseAmountColumnHeader => StringResolver.GetString(-997578199);

    public static string TotalSellTradeExpenseAmountColumnHeader => StringResolver.GetString(-997578235);

    public static string TotalTradeExpenseAmountColumnHeader => StringResolver.GetString(-997578021);

    public static string TotalValueAtRiskColumnHeader => StringResolver.GetString(-997578054);
}
