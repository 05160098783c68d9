/*
 * Names the granularity of ticker quotes. The numbers differ from ExactDataFeedType, where Tick is
 * 1 and Realtime is 2.
 */
using System.ComponentModel.DataAnnotations;

namespace PortfolioManager.TickerDataUtil
{
    public enum TickerQuotesType
    {
        [Display(Name = "End of Day")]
        EndOfDay = 0,

        [Display(Name = "Realtime")]
        Realtime = 1,

        [Display(Name = "Tick")]
        Tick = 2
    }
}
