#region

using System.Collections.Generic;
using DevExpress.Xpf.Core;

#endregion

namespace Views
{
    public sealed partial class DocumentPreviewWindow3 : DXWindow
    {
        #region Fields

        private readonly ReportPrinter<ForexMarginTrade> _reportPrinter;

        #endregion

        #region Properties

        public bool IsWatermarkBarItemEnabled { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// The preview of one trade (TradeWindowOpener.ShowTradeWindow), titled with the view name.
        /// </summary>
        public DocumentPreviewWindow3(bool readOnly, string viewName, ForexMarginTrade trade) : this(readOnly, viewName, string.Empty, new[] { trade }) { }

        private DocumentPreviewWindow3(bool readOnly, string reportTitle, string reportSubtitle, IReadOnlyList<ForexMarginTrade> trades)
        {
            _reportPrinter = new ReportPrinter<ForexMarginTrade>(reportTitle, reportSubtitle, trades);
            // The watermark bar item is enabled only while polling has not started.
            IsWatermarkBarItemEnabled = !readOnly;

            InitializeComponent();
            DataContext = this;
            // The preview is attached before the reportTitle override and the document build, so both
            // act on the control shown in this window.
            _reportPrinter.ShowPreview(PreviewControl, Resources, "DxWindow", "WatermarkBar", "WatermarkBarItem");
            if (readOnly)
                _reportPrinter.SetTitle("Preview");
            _reportPrinter.BuildDocument();
        }

        #endregion
    }
}
