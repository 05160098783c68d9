/*
 * Sorts trade expenses into brokerage, margin and other, each with a display name. The
 * descriptions give examples such as tax or interest.
 */
using System.ComponentModel.DataAnnotations;

namespace PortfolioManager.DatabaseModel
{
    public enum TradeExpenseType
    {
        [Display(Name = nameof(Brokerage), Description = "Brokerage expenses like Brokerage, GST, Tax etc.")]
        Brokerage = 0,

        [Display(Name = nameof(Margin), Description = "Margin expenses like interest etc.")]
        Margin = 1,

        [Display(Name = nameof(Other), Description = "Other expenses.")]
        Other = 2,
    }
}
