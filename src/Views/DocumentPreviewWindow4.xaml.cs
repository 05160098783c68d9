/*
 * Shows a print preview for trades through a ReportPrinter. The public constructor wraps a single
 * trade in a one-element list, uses the view name as the title and an empty subtitle, then calls
 * the private constructor. That constructor creates the printer and loads the XAML. It binds the
 * window to itself, shows the preview with three column-name resource keys, and builds the
 * document last.
 */
using System.Collections.Generic;

namespace Views
{
    public sealed partial class DocumentPreviewWindow4
    {
        readonly ReportPrinter<ShareMarginTrade> mReportPrinter;

        readonly bool mReadOnly;
        /// <summary>
        /// The watermark bar item is enabled only when the window is not read-only, and XAML reads
        /// this property through the DataContext set below.
        /// </summary>
        public bool IsWatermarkBarItemEnabled => !mReadOnly;

        /// <summary>
        /// The preview of one trade (TradeWindowOpener.ShowTradeWindow), titled with the view name.
        /// </summary>
        public DocumentPreviewWindow4(bool readOnly, string viewName, ShareMarginTrade trade) : this(readOnly, viewName, string.Empty, new[] { trade }) { }

        private DocumentPreviewWindow4(bool readOnly, string reportTitle, string reportSubtitle, IReadOnlyList<ShareMarginTrade> trades)
        {
            mReportPrinter = new ReportPrinter<ShareMarginTrade>(reportTitle, reportSubtitle, trades);

            mReadOnly = readOnly;

            InitializeComponent();

            // Binding the window to itself is what lets XAML reach IsWatermarkBarItemEnabled.
            DataContext = this;

            mReportPrinter.ShowPreview(previewControl, Resources,
                "NAME_COLUMN_NAME",
                "PURCHASED_DATE_COLUMN_NAME", 
                "TICKER_COLUMN_NAME");

            if (readOnly)
            {
                mReportPrinter.SetTitle(@"IdDisableWatermarksBarItem");
            }

            mReportPrinter.BuildDocument();
        }
    }
}
