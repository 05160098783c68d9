/*
 * Lists what an alert can be attached to: a trade, a trade group or an account. Each has a display
 * name and a description; trade group shows with a space in its label.
 */
using System.ComponentModel.DataAnnotations;

namespace PortfolioManager.DatabaseModel
{
    public enum AlertType
    {
        [Display(Name = nameof(Trade), Description = nameof(Trade))]
        Trade = 0,

        [Display(Name = "Trade Group", Description = nameof(TradeGroup))]
        TradeGroup = 1,

        [Display(Name = nameof(Account), Description = nameof(Account))]
        Account = 2,
    }
}
