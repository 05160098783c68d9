using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Markup;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Printing;

namespace Views
{
    public sealed class ReportPreviewWindow : DXWindow, IComponentConnector
    {
        private readonly ReportPrinter<ForexMarginTrade> _reportPrinter;
        private readonly bool _isWatermarkBarItemEnabled;
        internal DocumentPreviewControl PreviewControl;
        private bool _contentLoaded;

        /// <summary>
        /// The preview of one trade (TradeWindowOpener.ShowTradeWindow), titled with the view name.
        /// </summary>
        public ReportPreviewWindow(bool readOnly, string viewName, ForexMarginTrade trade) : this(readOnly, viewName, string.Empty, new[] { trade }) { }

        private ReportPreviewWindow(bool readOnly, string reportTitle, string reportSubtitle,
            IReadOnlyList<ForexMarginTrade> trades)
        {
            _reportPrinter = new ReportPrinter<ForexMarginTrade>(reportTitle, reportSubtitle, trades);
            _isWatermarkBarItemEnabled = !readOnly;
            InitializeComponent();
            base.DataContext = this;

            _reportPrinter.ShowPreview(PreviewControl, base.Resources, reportTitle, reportSubtitle,
                UtilityFunc.currentDir + "/Reports");
            if (readOnly)
            {
                _reportPrinter.SetTitle("changeLog");
            }

            _reportPrinter.BuildDocument();
        }

        public bool IsWatermarkBarItemEnabled
        {
            get { return _isWatermarkBarItemEnabled; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (!this._contentLoaded)
            {
                this._contentLoaded = true;
                Uri resourceLocater = new Uri("Controls/PortfolioReportView.xaml", UriKind.Relative);
                Application.LoadComponent(this, resourceLocater);
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.PreviewControl = (DocumentPreviewControl) target;
                    break;
                default:
                    this._contentLoaded = true;
                    break;
            }
        }
    }
}
