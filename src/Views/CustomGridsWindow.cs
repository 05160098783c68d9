using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Presenter.CustomGrid;

namespace Views
{
    [ViewName("CustomGrids")]
    public sealed class CustomGridsWindow :
            WindowLauncher,
            IImportErrorView,
            ICollectionView,
            IDispatcherHost,
            System.Windows.Markup.IComponentConnector
    {
        private readonly CustomGridsPresenter presenter;
        private bool userContentLoaded;

        public CustomGridsWindow(ViewContext2 context)
        {
            this.InitializeComponent();
            this.presenter = new CustomGridsPresenter(this, context);
            this.DataContext = this.GetPresenter();
        }

        public CustomGridsPresenter GetPresenter()
        {
            return this.presenter;
        }

        public void ShowNewCustomGridWindow(ViewContext2 context, IObjectRepository<CustomGridObject> repository)
        {
            DialogHelper.ShowOwnedDialog(() => new NewCustomGridWindow(context, repository), this);
        }

        public void ShowEditCustomGridWindow(ViewContext2 context, IModelObjectSource<CustomGridObject> source)
        {
            DialogHelper.ShowOwnedDialog(() => new CustomGridEditWindow(context, source), this);
        }

        public void ShowSetupParametersWindow(ViewContext2 context, ModelKey<CustomGridObject> item)
        {
            DialogHelper.ShowOwnedDialog(() => new ObjectEditorWindow(context, item), this);
        }

        public void ShowErrors(PortfolioManager.Util.Errors errors)
        {
            DialogHelper.ShowOwnedDialog(() => new ErrorsView2(errors), this);
        }

        public void ShowMessages(IEnumerable<OperationOutcome> rows)
        {
            DialogHelper.ShowOwnedDialog(() => new StatusReportWindow(rows), this);
        }

        public bool ShowSaveFileDialog(string title, string fileName, out string outputFileName)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Title = title;
            dialog.Filter = StringResolver.GetString(-997566057);
            dialog.FileName = fileName;
            dialog.DefaultExt = StringResolver.GetString(-997475774);

            var dialogResult = dialog.ShowDialog();

            if (dialogResult == true)
            {
                outputFileName = dialog.FileName;
                return true;
            }

            outputFileName = null;
            return false;
        }

        public bool ShowOpenFileDialog(string title, out string outputFileName)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = title;
            dialog.Filter = StringResolver.GetString(-997566057);

            var dialogResult = dialog.ShowDialog();

            if (dialogResult == true)
            {
                outputFileName = dialog.FileName;
                return true;
            }

            outputFileName = null;
            return false;
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode] public void InitializeComponent()
        {
            if (this.userContentLoaded)
            {
                return;
            }

            this.userContentLoaded = true;
            Uri resourceLocator = new Uri(StringResolver.GetString(-997564802), UriKind.Relative);
            Application.LoadComponent(this, resourceLocator);
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode] internal
        Delegate CreateEventHandler(Type delegateType, string handler)
        {
            return Delegate.CreateDelegate(delegateType, this, handler);
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode, System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            this.userContentLoaded = true;
        }

        Dispatcher IDispatcherHost.Dispatcher
        {
            get
            {
                return this.Dispatcher;
            }
        }

        void IDispatcherHost.Close()
        {
            this.Close();
        }
    }

    public sealed class DocumentPreviewWindow5 :
            DevExpress.Xpf.Core.DXWindow,
            System.Windows.Markup.IComponentConnector
    {
        private readonly ReportPrinter<FuturesMarginTrade> report;
        private readonly bool isWatermarkBarItemEnabled;
        internal DevExpress.Xpf.Printing.DocumentPreviewControl PreviewControl;
        private bool userContentLoaded;

        /// <summary>
        /// The preview of one trade (TradeWindowOpener.ShowTradeWindow), titled with the view name.
        /// </summary>
        public DocumentPreviewWindow5(bool readOnly, string viewName, FuturesMarginTrade trade) : this(readOnly, viewName, string.Empty, new[] { trade }) { }

        private DocumentPreviewWindow5(
                bool readOnly,
                string reportTitle, 
                string reportSubtitle,
                IReadOnlyList<FuturesMarginTrade> trades)
        {
            this.report = new ReportPrinter<FuturesMarginTrade>(reportTitle, reportSubtitle, trades);
            this.isWatermarkBarItemEnabled = !readOnly;
            this.InitializeComponent();
            this.DataContext = this;
            this.report.ShowPreview(
                this.PreviewControl, 
                this.Resources, 
                StringResolver.GetString(-997587938),
                StringResolver.GetString(-997587955),
                StringResolver.GetString(-997587716)
                );
            if (readOnly)
            {
                this.report.SetTitle(StringResolver.GetString(-997587278));
            }

            this.report.BuildDocument();
        }

        public bool IsWatermarkBarItemEnabled
        {
            get
            {
                return this.isWatermarkBarItemEnabled;
            }
        }

        [DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0")] public void InitializeComponent()
        {
            if (this.userContentLoaded)
            {
                return;
            }

            this.userContentLoaded = true;
            Uri resourceLocator = new Uri(StringResolver.GetString(-997587459), UriKind.Relative);
            Application.LoadComponent(this, resourceLocator);
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode, System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            if (connectionId == 1)
            {
                this.PreviewControl = (DevExpress.Xpf.Printing.DocumentPreviewControl)target;
                return;
            }

            this.userContentLoaded = true;
        }
    }

    public sealed class PayoutSelectionControl : 
            NotifyingUserControl,
            System.Windows.Markup.IComponentConnector
    {
        private bool userContentLoaded;

        public PayoutSelectionControl()
        {
            this.InitializeComponent();
        }

        public static readonly DependencyProperty PayoutObjectsProperty = DependencyProperty.Register(StringResolver.GetString(-997508694), typeof(IEnumerable<PayoutObject>), typeof(PayoutSelectionControl));

        public static readonly DependencyProperty SelectedPayoutObjectProperty = DependencyProperty.Register(StringResolver.GetString(-997556604), typeof(PayoutObject), typeof(PayoutSelectionControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public IEnumerable<PayoutObject> PayoutObjects
        {
            get
            {
                return (IEnumerable<PayoutObject>)this.GetValue(PayoutObjectsProperty);
            }
            set
            {
                this.SetValue(PayoutObjectsProperty, value);
            }
        }

        public PayoutObject SelectedPayoutObject
        {
            get
            {
                return (PayoutObject)this.GetValue(SelectedPayoutObjectProperty);
            }
            set
            {
                this.SetValue(SelectedPayoutObjectProperty, value);
            }
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode] public void InitializeComponent()
        {
            if (this.userContentLoaded)
            {
                return;
            }

            this.userContentLoaded = true;
            Uri resourceLocator = new Uri(StringResolver.GetString(-997556383), UriKind.Relative);
            Application.LoadComponent(this, resourceLocator);
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode, System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)] 
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            this.userContentLoaded = true;
        }
    }

    public sealed class PayoutObjectRegistration : 
            MarketObjectPicker
    {
        private static readonly DependencyRegistry2 registry;

        static PayoutObjectRegistration()
        {
            registry = new DependencyRegistry2(typeof(PayoutObjectRegistration), MarketObjectPicker.MarketObjectsProperty, new DependencyProperty[] { MarketObjectPicker.SelectedMarketObjectProperty });
        }
    }
}
