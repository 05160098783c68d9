/*
 * Preview window that builds a printable report of share trades with a ReportPrinter and shows it
 * in DocumentPreview. The public constructor wraps one trade in a one-element array with an empty
 * subtitle. The private one creates the printer, loads the XAML, shows the preview and then builds
 * the document.
 */
using PortfolioManager.BusinessModel;
using System.Collections.Generic;

namespace Views
{
    public partial class ShareTradePreviewWindow : DevExpress.Xpf.Core.DXWindow
    {
        private readonly ReportPrinter<ShareTrade> reportPrinter;

        private readonly bool isWatermarkBarItemEnabled;

        /// <summary>
        /// The preview of one trade (TradeWindowOpener.ShowTradeWindow), titled with the view name.
        /// </summary>
        public ShareTradePreviewWindow(bool readOnly, string viewName, ShareTrade trade) : this(readOnly, viewName, string.Empty, new[] { trade }) { }

        private ShareTradePreviewWindow(
            bool printSampleEnabled,
            string reportTitle,
            string reportSubtitle,
            IReadOnlyList<ShareTrade> tradeCollection)
        {
            reportPrinter = new ReportPrinter<ShareTrade>(
                reportTitle,
                reportSubtitle,
                tradeCollection);

            // The public constructor's readOnly flag arrives here as printSampleEnabled, so the
            // watermark bar item is enabled only when it is false.
            isWatermarkBarItemEnabled = !printSampleEnabled;

            InitializeComponent();
            // Bindings resolve against this window, including IsWatermarkBarItemEnabled.
            DataContext = this;

            reportPrinter.ShowPreview(
                DocumentPreview,
                this.Resources,
                "Lock",
                "UserEditable",
                "Unlock");

            if (printSampleEnabled)
            {
                reportPrinter.SetTitle("FAIR RallaNia.com - SAMPLE");
            }

            reportPrinter.BuildDocument();
        }

        public bool IsWatermarkBarItemEnabled => isWatermarkBarItemEnabled;
    }
}
