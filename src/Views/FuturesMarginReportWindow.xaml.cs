/*
 * Window showing a print preview of futures margin trades. The private constructor creates a
 * report printer, attaches it to the preview control, gives draft reports a different title and
 * then builds the document.
 */
namespace Views
{
    using System.Collections.Generic;
    using DevExpress.Xpf.Core;

    public sealed partial class FuturesMarginReportWindow : DXWindow
    {
        private readonly ReportPrinter<FuturesMarginTrade> reportPrinter;
        private readonly bool isWatermarkBarItemEnabled;

        /// <summary>
        /// The preview of one trade (TradeWindowOpener.ShowTradeWindow), titled with the view name.
        /// </summary>
        public FuturesMarginReportWindow(bool readOnly, string viewName, FuturesMarginTrade trade) : this(readOnly, viewName, string.Empty, new[] { trade }) { }

        /// <summary>
        /// The public constructor passes its readOnly flag here as isDraft, wraps the single trade
        /// in a one-element list and uses an empty subtitle.
        /// </summary>
        private FuturesMarginReportWindow(bool isDraft, string reportTitle, string reportSubtitle, IReadOnlyList<FuturesMarginTrade> trades)
        {
            reportPrinter = new ReportPrinter<FuturesMarginTrade>(reportTitle, reportSubtitle, trades);
            // Set before DataContext is assigned; the property has no change notification, so
            // bindings read the value only once.
            isWatermarkBarItemEnabled = !isDraft;
            InitializeComponent();
            DataContext = this;
            reportPrinter.ShowPreview(PreviewControl, Resources, StringResolver.GetString(-997587938), StringResolver.GetString(-997587955), StringResolver.GetString(-997587716));
            // The draft title replaces the given one after the preview is attached but before the
            // document is built.
            if (isDraft)
            {
                reportPrinter.SetTitle(StringResolver.GetString(-997587278));
            }
            reportPrinter.BuildDocument();
        }

        public bool IsWatermarkBarItemEnabled
        {
            get { return isWatermarkBarItemEnabled; }
        }
    }
}
