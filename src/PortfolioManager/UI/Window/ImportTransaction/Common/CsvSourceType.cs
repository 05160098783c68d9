/*
 * Lists where imported transaction CSV data can come from: a file, a script, the clipboard or a
 * plugin. Each has a display name and a description for the UI.
 */
using System.ComponentModel.DataAnnotations;

namespace PortfolioManager.UI.Window.ImportTransaction.Common
{
    public enum CsvSourceType
    {
        [Display(Name = "CSV File", Description = "Import data from a CSV file")]
        CsvFile = 0,

        [Display(Name = "CSV Script", Description = "Import data from a script that produces CSV data")]
        CsvScript = 1,

        [Display(Name = "CSV Clipboard", Description = "Import data from a CSV that is in the clipboard")]
        CsvClipboard = 2,

        [Display(Name = "CSV Plugin", Description = "Import data from a CSV plugin")]
        CsvPlugin = 3
    }
}
