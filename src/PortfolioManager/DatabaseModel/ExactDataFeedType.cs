/*
 * Lists the data feed kinds, each with a short display name and a longer description. End of day
 * shows as EOD, and ticker info data is a feed kind of its own.
 */
using System.ComponentModel.DataAnnotations;

namespace PortfolioManager.DatabaseModel
{
    public enum ExactDataFeedType
    {
        [Display(Name = "EOD", Description = "End of Day")]
        EndOfDay = 0,

        [Display(Name = nameof(Tick), Description = nameof(Tick))]
        Tick = 1,

        [Display(Name = "Real-Time", Description = "Real-Time")]
        Realtime = 2,

        [Display(Name = "Ticker Info Data", Description = "Ticker Info Data")]
        TickerInfoData = 3,
    }
}
