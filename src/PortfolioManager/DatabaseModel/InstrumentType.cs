/*
 * Lists the instrument kinds a trade can be in, each with a display name and a description. The
 * descriptions mark plain Share as a long trade and Forex as foreign exchange.
 */
using System.ComponentModel.DataAnnotations;

namespace PortfolioManager.DatabaseModel
{
    public enum InstrumentType
    {
        [Display(Name = nameof(Share), Description = "Long " + nameof(Share) + " trade")]
        Share = 0,

        [Display(Name = "Share Margin", Description = "Share Margin trade")]
        ShareMargin = 1,

        [Display(Name = nameof(Futures), Description = nameof(Futures) + " trade")]
        Futures = 2,

        [Display(Name = nameof(Forex), Description = "Foreign Exchange trade")]
        Forex = 3,
    }
}
