/*
 * Lists ticker kinds, each with a display name and a description. Only the currency pair label
 * differs from its member name.
 */
using System.ComponentModel.DataAnnotations;

namespace PortfolioManager.DatabaseModel
{
    public enum TickerType
    {
        [Display(Name = nameof(Stock), Description = nameof(Stock))]
        Stock = 0,

        [Display(Name = "Currency Pair", Description = "Currency Pair")]
        CurrencyPair = 1,

        [Display(Name = nameof(Futures), Description = nameof(Futures))]
        Futures = 2
    }
}
