/*
 * Hosts the licence-installation window and acts as the view side of its presenter. The presenter
 * is built with this window, becomes its data context, and calls back into it for file dialogs,
 * message boxes and the dispatcher. The view keeps no licence state and returns the user's choices
 * as result objects.
 */
namespace Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Threading;

    using Microsoft.Win32;

    using PortfolioManager.Presenter.License;

    /// <summary>
    ///     InstallAuthenticatedLicenseView.xaml 的交互逻辑
    /// </summary>
    [ViewName("InstallAuthenticatedLicense")]
    public sealed partial class InstallAuthenticatedLicenseView : LoggingWindowBase, IStringResolver, IDispatcherHost
    {
        private InstallAuthenticatedLicensePresenter presenter;

        public InstallAuthenticatedLicenseView(ResourceLicenseProvider licenseProvider, IFieldMapper fieldMapper, ActivationLicense license)
        {
            this.Initialize(licenseProvider, fieldMapper, license);
        }

        private void Initialize(ResourceLicenseProvider licenseProvider, IFieldMapper fieldMapper, ActivationLicense license)
        {
            this.InitializeComponent();
            this.presenter = new InstallAuthenticatedLicensePresenter(this, licenseProvider, fieldMapper, license);
            this.DataContext = this.presenter;
            // Every close attempt raises Closing, so the presenter's command runs for title-bar
            // closes as well as for button-driven ones.
            this.Closing += (sender, args) => this.presenter.ClosingCommand.Execute(args);
        }

        public FileDialogResult ShowSelectKeyFileDialog(string initialDirectory)
        {
            var dialog = new OpenFileDialog { InitialDirectory = initialDirectory };
            // ShowDialog returns a nullable bool, and only true counts as confirmed; a cancelled
            // or null result gives false together with whatever FileName holds.
            return new FileDialogResult(dialog.ShowDialog(this) == true, dialog.FileName);
        }

        public FileDialogResult ShowSaveKeyFileDialog(string licensedTo, string initialDirectory)
        {
            var dialog = new SaveFileDialog { FileName = licensedTo, InitialDirectory = initialDirectory };
            return new FileDialogResult(dialog.ShowDialog(this) == true, dialog.FileName);
        }

        public MessageBoxResult ShowMessage(string caption, string text, MessageBoxImage image, MessageBoxButton button = MessageBoxButton.OK)
        {
            // The underlying call takes the text first and the caption second.
            return this.GetSelectionState().ShowMessage(text, caption, button, image);
        }

        public bool ShowConfirmDialog(string caption, string text)
        {
            // Any answer other than Yes returns false.
            return this.ShowMessage(caption, text, MessageBoxImage.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        public void ShowLicenseInstallFailureMessage(string computerId, string ownerContactInfo, string failureReason)
        {
            // The reason, computer id and contact info each go on their own line under an empty
            // caption, with the default OK button.
            this.ShowMessage(string.Empty,
                string.Join(System.Environment.NewLine, failureReason, computerId, ownerContactInfo),
                MessageBoxImage.Warning);
        }

        public LicenseSavedPromptResult ShowLicenseSavedMessageAndPrompt(string fileName, string contactName, string contactEmail, string contactPhone)
        {
            // This is a Yes/No box; a Yes answer becomes the prompt result's flag, and any other
            // answer gives false.
            var answer = this.ShowMessage(string.Empty,
                string.Join(System.Environment.NewLine, fileName, contactName, contactEmail, contactPhone),
                MessageBoxImage.Information, MessageBoxButton.YesNo);
            return new LicenseSavedPromptResult(answer == MessageBoxResult.Yes);
        }

        /// <summary>
        /// The key box shows the presenter's licence status text as its validation problem while
        /// there is one.
        /// </summary>
        public void AddPropertyBindingsRuleToTrackLicenseStatusTextValidationProblems()
        {
            // Only data-context changes made after this call are tracked, and the new value must
            // be the presenter type for the cast to succeed.
            this.DataContextChanged += (sender, args) =>
            {
                var licensePresenter = (InstallAuthenticatedLicensePresenter)args.NewValue;
                licensePresenter.PropertyChanged += (o, e) =>
                {
                    // The key box is touched only when the status text changes.
                    if (e.PropertyName != "LicenseStatusText")
                    {
                        return;
                    }
                    BindingExpression expression = this.AuthenticationKeyTextBox.GetBindingExpression(TextBox.TextProperty);
                    if (string.IsNullOrEmpty(licensePresenter.LicenseStatusText))
                    {
                        // A null or empty status removes any error marked earlier, which returns
                        // the key box to valid.
                        Validation.ClearInvalid(expression);
                    }
                    else
                    {
                        // The manual error carries the status text as its message, and an
                        // ExceptionValidationRule fills the constructor's required rule slot.
                        Validation.MarkInvalid(expression, new ValidationError(new ExceptionValidationRule(), expression, licensePresenter.LicenseStatusText, null));
                    }
                };
            };
        }

        public InstallAuthenticatedLicensePresenter Presenter()
        {
            return this.presenter;
        }

        Dispatcher IDispatcherHost.Dispatcher
        {
            get
            {
                // Exposes the window's own dispatcher so the presenter can run work on the UI
                // thread.
                return this.Dispatcher;
            }
        }
    }
}
