/*
 * Chooses the line chart engine. The descriptions shown mark DevExpress as slow and SciCharts as
 * fast and recommended.
 */
using System.ComponentModel.DataAnnotations;

namespace PortfolioManager.UI.Chart.Line
{
    public enum LineChartEngineType
    {
        [Display(Name = "DevExpress", Description = "Slow")]
        DXCharts = 0,

        [Display(Name = nameof(SciCharts), Description = "Fast and recommended")]
        SciCharts = 1,
    }
}
