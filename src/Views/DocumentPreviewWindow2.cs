using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;

namespace Views {
    public sealed class DocumentPreviewWindow2 : DevExpress.Xpf.Core.DXWindow, System.Windows.Markup.IComponentConnector {
        private readonly ReportPrinter<ShareMarginTrade> reportPrinter;
        private readonly bool isWatermarkBarItemEnabled;
        internal DevExpress.Xpf.Printing.DocumentPreviewControl previewControl;
        private bool contentLoaded;

        /// <summary>
        /// The preview of one trade (TradeWindowOpener.ShowTradeWindow), titled with the view name.
        /// </summary>
        public DocumentPreviewWindow2(bool readOnly, string viewName, ShareMarginTrade trade) : this(readOnly, viewName, string.Empty, new[] { trade }) { }

        private DocumentPreviewWindow2(bool readOnly, string reportTitle, string reportSubtitle, IReadOnlyList<ShareMarginTrade> trades) {
            reportPrinter = new ReportPrinter<ShareMarginTrade>(reportTitle, reportSubtitle, trades);
            this.isWatermarkBarItemEnabled = !readOnly;
            this.InitializeComponent();
            this.DataContext = this;
            this.reportPrinter.ShowPreview(previewControl, this.Resources, StringResolver.GetString(-997587938), StringResolver.GetString(-997587955), StringResolver.GetString(-997587716));
            if (readOnly) {
                this.reportPrinter.SetTitle(StringResolver.GetString(-997587278));
            }
            this.reportPrinter.BuildDocument();
        }

        public bool IsWatermarkBarItemEnabled => this.isWatermarkBarItemEnabled;

        [System.Diagnostics.DebuggerNonUserCode] 
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (contentLoaded) {
                return;
            }
            contentLoaded = true;
            System.Uri resourceLocator = new System.Uri(StringResolver.GetString(-997586365), System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocator);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            if (connectionId == 1) {
                previewControl = (DevExpress.Xpf.Printing.DocumentPreviewControl)target;
            }
            else {
                contentLoaded = true;
            }
        }
    }
}
