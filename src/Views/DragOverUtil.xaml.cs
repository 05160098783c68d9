/*
 * Code-behind for several WPF user controls, each deriving from NotifyingUserControl and loading
 * its markup through InitializeComponent in the constructor. Most of them expose dependency
 * properties with thin CLR wrappers, so data comes in through XAML bindings rather than through
 * method calls. The registered property names come from StringResolver lookups with numeric keys.
 * StatusMessagesView adds the one piece of behaviour: clicking an error link opens a modal error
 * report for that message's exception.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using PortfolioManager.UI.Window.ImportTransaction.Common;
using PortfolioManager.Util.PropertyChangedLinker;
using INotifyPropertyChanged = System.ComponentModel.INotifyPropertyChanged;

namespace Views {
    /// <summary>
    /// Interaction logic for AccountDisplayView.xaml
    /// </summary>
    public sealed partial class AccountDisplayView : NotifyingUserControl {
        /// <summary>
        /// Without a set value or binding, TextAlignment reads as Left, the default given in
        /// PropertyMetadata.
        /// </summary>
        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register(StringResolver.GetString(-997536616), typeof(TextAlignment), typeof(AccountDisplayView), new PropertyMetadata(TextAlignment.Left));
        /// <summary>
        /// No metadata is given, so AccountObject is null until a value is set or bound.
        /// </summary>
        public static readonly DependencyProperty AccountObjectProperty = DependencyProperty.Register(StringResolver.GetString(-997507351), typeof(PortfolioManager.DatabaseModel.AccountObject), typeof(AccountDisplayView));

        public TextAlignment TextAlignment {
            get {
                // WPF bindings and styles call GetValue and SetValue directly rather than this
                // wrapper, so logic added to the getter or setter would not run for them.
                return (TextAlignment)this.GetValue(TextAlignmentProperty);
            }
            set {
                this.SetValue(TextAlignmentProperty, value);
            }
        }
        public PortfolioManager.DatabaseModel.AccountObject AccountObject {
            get {
                return (PortfolioManager.DatabaseModel.AccountObject)this.GetValue(AccountObjectProperty);
            }
            set {
                this.SetValue(AccountObjectProperty, value);
            }
        }

        public AccountDisplayView() {
            InitializeComponent();
        }
    }
    /// <summary>
    /// Interaction logic for IntermediateTradeDetailView.xaml
    /// </summary>
    public sealed partial class IntermediateTradeDetailView : NotifyingUserControl, ITradeBaseHolder, INotifyPropertyChanged {
        /// <summary>
        /// TradeBase has no metadata, so it starts as null; the getter below just casts the stored
        /// value.
        /// </summary>
        public static readonly DependencyProperty TradeBaseProperty = DependencyProperty.Register(StringResolver.GetString(-997560935), typeof(PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.TradeBase), typeof(IntermediateTradeDetailView));

        public PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.TradeBase TradeBase {
            get {
                return (PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate.TradeBase)this.GetValue(TradeBaseProperty);
            }
            set {
                this.SetValue(TradeBaseProperty, value);
            }
        }
        public IntermediateTradeDetailView() {
            InitializeComponent();
        }
    }
    /// <summary>
    /// Interaction logic for MarginSettingsView.xaml
    /// </summary>
    public sealed partial class MarginSettingsView : NotifyingUserControl {
        /// <summary>
        /// No metadata is given, so IsFixedMargin defaults to false.
        /// </summary>
        public static readonly DependencyProperty IsFixedMarginProperty = DependencyProperty.Register(StringResolver.GetString(-997501962), typeof(bool), typeof(MarginSettingsView));
        /// <summary>
        /// BindsTwoWayByDefault means a binding that names no Mode writes edits made in the control
        /// back to its source; the starting value is decimal zero.
        /// </summary>
        public static readonly DependencyProperty LeverageOrMarginPerContractProperty = DependencyProperty.Register(StringResolver.GetString(-997501990), typeof(decimal), typeof(MarginSettingsView), new FrameworkPropertyMetadata(decimal.Zero, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool IsFixedMargin {
            get {
                return (bool)this.GetValue(IsFixedMarginProperty);
            }
            set {
                this.SetValue(IsFixedMarginProperty, value);
            }
        }
        public decimal LeverageOrMarginPerContract {
            get {
                return (decimal)this.GetValue(LeverageOrMarginPerContractProperty);
            }
            set {
                this.SetValue(LeverageOrMarginPerContractProperty, value);
            }
        }

        public MarginSettingsView() {
            InitializeComponent();
        }
    }
    /// <summary>
    /// Interaction logic for StatusMessagesView.xaml
    /// </summary>
    public sealed partial class StatusMessagesView : NotifyingUserControl {
        /// <summary>
        /// StatusMessages starts as null, and the property holds only the collection reference, so
        /// a hosted list sees later item changes only if it watches the collection itself.
        /// </summary>
        public static readonly DependencyProperty StatusMessagesProperty = DependencyProperty.Register(StringResolver.GetString(-997535425), typeof(ICollection<OperationOutcome>), typeof(StatusMessagesView));

        public ICollection<OperationOutcome> StatusMessages {
            get {
                return (ICollection<OperationOutcome>)this.GetValue(StatusMessagesProperty);
            }
            set {
                this.SetValue(StatusMessagesProperty, value);
            }
        }
        public StatusMessagesView() {
            InitializeComponent();
        }
        /// <summary>
        /// Event handler for clicking on 'error' hyerlinks
        /// </summary>
        void OnErrorLinkClick(object sender, RoutedEventArgs e) {
            // The clicked element's DataContext must be an OperationOutcome: any other type makes
            // this cast throw, and a null context makes the next line throw on item.Exception.
            OperationOutcome item = (OperationOutcome)((FrameworkElement)sender).DataContext;
            ErrorReportModel model = new ErrorReportModel(item.Exception);
            // Window.GetWindow(this) returns the window that hosts this control, or null when the
            // control is not inside one; that value is passed to the dialog.
            ErrorDialog reportWindow = new ErrorDialog(model, Window.GetWindow(this));
            // The screenshot tab is turned off before ShowDialog, and ShowDialog blocks until the
            // user closes the dialog.
            reportWindow.GetPresenter().IsScreenshotTabEnabled = false;
            reportWindow.ShowDialog();
        }
    }
    /// <summary>
    /// Interaction logic for ResourceLoaderView.xaml
    /// </summary>
    public sealed partial class ResourceLoaderView : NotifyingUserControl {
        /// <summary>
        /// Has no properties or handlers in code; the constructor only loads the XAML.
        /// </summary>
        public ResourceLoaderView() {
            InitializeComponent();
        }
    }
}
