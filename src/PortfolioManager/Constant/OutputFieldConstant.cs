namespace PortfolioManager.Constant
{
    /// <summary>
    /// The parameter names under which TradeRecordWriter hands trade values to output field
    /// formulas, and the two values of the trade type parameter.
    /// </summary>
    public static class OutputFieldConstant
    {
        public const string AccountIDField = "AccountID";
        public const string HasStopLossField = "HasStopLoss";
        public const string HasTargetField = "HasTarget";
        public const string InstrumentTypeField = "InstrumentType";
        public const string IsFixedMarginField = "IsFixedMargin";
        public const string LeverageField = "Leverage";
        public const string LotSizeField = "LotSize";
        public const string MarginAmountField = "MarginAmount";
        public const string MarketIDField = "MarketID";
        public const string PositionTypeField = "PositionType";
        public const string PriceField = "Price";
        public const string QuantitySoldField = "QuantitySold";
        public const string SourceCurrencyCodeField = "SourceCurrencyCode";
        public const string StopLossField = "StopLoss";
        public const string TargetCurrencyCodeField = "TargetCurrencyCode";
        public const string TargetField = "Target";
        public const string TickSizeField = "TickSize";
        public const string TickValueField = "TickValue";
        public const string TickerIDField = "TickerID";
        public const string TotalQuantityAvailableField = "TotalQuantityAvailable";
        public const string TotalQuantityToSellField = "TotalQuantityToSell";
        public const string TradeExpensesField = "TradeExpenses";
        public const string TradeGroupIDsField = "TradeGroupIDs";
        public const string TradeLevelBrokerageField = "TradeLevelBrokerage";
        public const string TradeLevelMarginField = "TradeLevelMargin";
        public const string TradeLevelOtherExpenseField = "TradeLevelOtherExpense";
        public const string TradeTypeField = "TradeType";
        public const string TransactionDateTimeField = "TransactionDateTime";

        public const string EnterTradeType = "Enter";
        public const string ExitTradeType = "Exit";
    }

    public static class MessageConstant
    {
        /// <summary>{0}: open or close; {1}: the trade object type.</summary>
        public const string DictionaryNotFoundForType = "No {0} trade dictionary for the type {1}.";
    }
}
