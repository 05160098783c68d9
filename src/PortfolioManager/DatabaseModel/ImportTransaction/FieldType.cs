/*
 * Lists the columns a transaction import can map, each with a display name and an identical
 * description for the UI. They cover the trade's kind, market, symbol, time, size, price, contract
 * terms, conversion rate, expenses and a note.
 */
using System.ComponentModel.DataAnnotations;

namespace PortfolioManager.DatabaseModel.ImportTransaction
{
    public enum FieldType
    {
        /// <summary>
        /// Members carry no explicit numbers, so each takes its position counting from zero:
        /// TransactionType is 0, Price is 7 and Note is 17. Inserting or reordering a member shifts
        /// every number after it.
        /// </summary>
        [Display(Name = "Transaction Type", Description = "Transaction Type")]
        TransactionType,

        [Display(Name = "Instrument Type", Description = "Instrument Type")]
        InstrumentType,

        [Display(Name = "Position Type", Description = "Position Type")]
        PositionType,

        [Display(Name = "Market", Description = "Market")]
        Market,

        [Display(Name = "Symbol", Description = "Symbol")]
        Symbol,

        [Display(Name = "Transaction Date & Time", Description = "Transaction Date & Time")]
        TransactionDateTime,

        [Display(Name = "Quantity", Description = "Quantity")]
        Quantity,

        [Display(Name = "Price", Description = "Price")]
        Price,

        [Display(Name = "Is Fixed Margin", Description = "Is Fixed Margin")]
        IsFixedMargin,

        /// <summary>
        /// One column stands for either leverage or margin per contract, and its label names both.
        /// </summary>
        [Display(Name = "Leverage Or Margin Per Contract", Description = "Leverage Or Margin Per Contract")]
        LeverageOrMarginPerContract,

        [Display(Name = "Tick Size", Description = "Tick Size")]
        TickSize,

        [Display(Name = "Tick Value", Description = "Tick Value")]
        TickValue,

        [Display(Name = "Lot Size", Description = "Lot Size")]
        LotSize,

        [Display(Name = "Trade Currency Conversion Rate", Description = "Trade Currency Conversion Rate")]
        TradeCurrencyConversionRate,

        [Display(Name = "Brokerage Expenses", Description = "Brokerage Expenses")]
        BrokerageExpenses,

        [Display(Name = "Margin Expenses", Description = "Margin Expenses")]
        MarginExpenses,

        [Display(Name = "Other Expenses", Description = "Other Expenses")]
        OtherExpenses,

        [Display(Name = "Note", Description = "Note")]
        Note
    };
}
