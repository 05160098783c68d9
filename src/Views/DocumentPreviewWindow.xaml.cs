/*
 * Shows a print preview of share trades. The constructor builds a ReportPrinter over the trades,
 * loads the markup, binds the window to itself, attaches the printer to the preview control and
 * then builds the document. The public constructor wraps one trade in a one-element list with an
 * empty subtitle.
 */
using System.Collections.Generic;

using PortfolioManager.BusinessModel;

namespace Views
{
    public sealed partial class DocumentPreviewWindow
    {
        private readonly ReportPrinter<ShareTrade> reportPrinter;
        private readonly bool isWatermarkBarItemEnabled;

        /// <summary>
        /// The preview of one trade (TradeWindowOpener.ShowTradeWindow), titled with the view name.
        /// </summary>
        public DocumentPreviewWindow(bool readOnly, string viewName, ShareTrade trade) : this(readOnly, viewName, string.Empty, new[] { trade }) { }

        private DocumentPreviewWindow(bool isFinal, string reportTitle, string reportSubtitle, IReadOnlyList<ShareTrade> trades)
        {
            this.reportPrinter = new ReportPrinter<ShareTrade>(reportTitle, reportSubtitle, trades);
            // The watermark bar item is enabled only for non-final previews, so passing readOnly
            // true disables it.
            this.isWatermarkBarItemEnabled = !isFinal;
            InitializeComponent();
            this.DataContext = this;
            // Runs after InitializeComponent because PreviewControl and Resources come from the
            // markup.
            this.reportPrinter.ShowPreview(this.PreviewControl, this.Resources, "", "", "");
            if (isFinal)
            {
                // For a final preview, the title is cleared before BuildDocument.
                this.reportPrinter.SetTitle("");
            }
            this.reportPrinter.BuildDocument();
        }

        public bool IsWatermarkBarItemEnabled => this.isWatermarkBarItemEnabled;
    }
}
