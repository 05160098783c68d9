/*
 * Enumerates two chart libraries, each with a display name and short description.
 */
using System.ComponentModel.DataAnnotations;

public enum ChartLibrary
{
    [Display(Name = "DevExpress", Description = "Slow")]
    DXCharts = 0,

    [Display(Name = "SciCharts", Description = "Fast and recommended")]
    SciCharts = 1,
}
