/*
 * Names a position's direction, long or short, with display names that match the member names.
 */
using System.ComponentModel.DataAnnotations;

namespace PortfolioManager.DatabaseModel
{
    public enum PositionType
    {
        [Display(Name = nameof(Long), Description = nameof(Long))]
        Long = 0,

        [Display(Name = nameof(Short), Description = nameof(Short))]
        Short = 1
    }
}
