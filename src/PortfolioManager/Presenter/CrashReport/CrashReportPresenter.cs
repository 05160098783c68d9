/*
 * Backs a crash-report window that shows an error's details and lets the user look at a
 * screenshot, save the report as an HTML file, or email it over SMTP. The view drives it through
 * bound commands. LoadedCommand puts the screenshot into the view, or disables its tab when there
 * is no file. ClosedCommand deletes that file, so it can no longer be attached once the window has
 * closed. SendCommand builds a MimeKit message from the model and the user's inputs, sends it on a
 * worker thread behind a busy indicator, and reports the outcome in a message box; saving writes
 * the same HTML body the email uses.
 */
namespace PortfolioManager.Presenter.CrashReport
{
    using GalaSoft.MvvmLight.CommandWpf;
    using MailKit.Net.Smtp;
    using MailKit.Security;
    using MimeKit;
    using System;
    using System.IO;
    using System.Linq.Expressions;
    using System.Text;
    using System.Threading.Tasks;
    using System.Web;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;

    public class CrashReportPresenter : ModelHolderBase<IImageViewer>
    {
        /// <summary>
        /// The commands are created once in the constructor and exposed through get-only properties
        /// for binding.
        /// </summary>
        private readonly ICommand loadedCommand;
        private readonly ICommand closedCommand;
        private readonly ICommand cancelCommand;
        private readonly ICommand saveCommand;
        private readonly ICommand sendCommand;
        private readonly ErrorReportModel crashReportDetails;
        /// <summary>
        /// Computed once at construction from the top-level exception and never refreshed.
        /// </summary>
        private readonly string crashReportExceptionAsHtml;
        /// <summary>
        /// Starts true; LoadScreenshot turns it off when no screenshot file exists.
        /// </summary>
        private bool isScreenshotTabEnabled;
        /// <summary>
        /// Defaults to false, so a screenshot is attached only after the user opts in.
        /// </summary>
        private bool includeScreenshot;
        private string fromEmail;
        private string userMessage;

        public CrashReportPresenter(IImageViewer view, ErrorReportModel crashReportDetails)
            : base(view)
        {
            this.crashReportDetails = crashReportDetails;
            // This overload takes the model and renders only the top-level exception, while the
            // email body uses the Exception overload, which also walks inner exceptions.
            this.crashReportExceptionAsHtml = RenderExceptionAsHtml(crashReportDetails);
            this.isScreenshotTabEnabled = true;

            this.loadedCommand = new RelayCommand(this.LoadScreenshot);
            this.closedCommand = new RelayCommand(this.ClearScreenshot);
            this.cancelCommand = new RelayCommand(() => this.GetModel().Close());
            this.saveCommand = new RelayCommand(this.SaveCommandReport);
            // The lambda runs on the UI thread up to the await, and only Send moves to a worker,
            // so the WPF context brings the message boxes back onto the UI thread.
            this.sendCommand = new RelayCommand(async () =>
            {
                MailboxAddress fromMailboxAddress;
                string subject;

                // A typed address is used only when it is non-empty and passes validation; it then
                // becomes the sender and is appended to the subject. Otherwise the model's sender
                // is used, e.g. Subject "App" and Template "Editor" give "App Editor Crash
                // Report".
                if (!string.IsNullOrEmpty(this.FromEmail) && EmailValidator.IsValid(this.FromEmail, true))
                {
                    fromMailboxAddress = new MailboxAddress(string.Empty, this.FromEmail);
                    subject = string.Format("{0} {1} Crash Report {2}", this.CrashReportDetails.Subject, this.CrashReportDetails.Template, fromMailboxAddress);
                }
                else
                {
                    fromMailboxAddress = new MailboxAddress(string.Empty, this.CrashReportDetails.FromEmail);
                    subject = string.Format("{0} {1} Crash Report", this.CrashReportDetails.Subject, this.CrashReportDetails.Template);
                }

                // The recipient address comes from the model.
                var toMailboxAddress = new MailboxAddress(string.Empty, this.CrashReportDetails.GetRecipientAddress());

                var mimeMessage = new MimeMessage();
                var builder = new BodyBuilder();
                mimeMessage.From.Add(fromMailboxAddress);
                mimeMessage.To.Add(toMailboxAddress);
                mimeMessage.Subject = subject;
                builder.HtmlBody = RenderReportBodyAsHtml(this.CrashReportDetails, this.UserMessage);

                // File.Exists is checked as well as the flag, so a screenshot that was never
                // captured or has already been deleted produces no attachment even when the user
                // opted in.
                if (File.Exists(this.CrashReportDetails.GetScreenshotPath()) && this.IncludeScreenshot)
                {
                    var contentType = new ContentType("image", "png");
                    builder.Attachments.Add(this.CrashReportDetails.GetScreenshotPath(), contentType);
                }

                // ToMessageBody builds the MIME tree from what the builder holds at this point, so
                // the attachment has to be added first.
                mimeMessage.Body = builder.ToMessageBody();
                OptionalValue<Exception> sendResult;
                // The indicator is disposed when the await completes, before any result box is
                // shown.
                using (var busyIndicator = this.GetModel().ShowLoadingIndicator())
                    sendResult = await Task.Run(() => Send(this.CrashReportDetails, mimeMessage));

                // A value here means failure, because Send returns the caught exception; an empty
                // result means the message went out.
                if (sendResult.HasValue())
                    MessageBoxExtensions.ShowMessage(this.GetModel().GetSelectionState(), sendResult.Value.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                else
                {
                    // The confirmation names the report's Subject and Template, not the recipient
                    // address.
                    var sentMessage = string.Format("Crash report was sent to {0} for {1}", this.CrashReportDetails.Subject, this.CrashReportDetails.Template);
                    MessageBoxExtensions.ShowMessage(this.GetModel().GetSelectionState(), sentMessage, "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            });
        }

        public ICommand LoadedCommand
        {
            get { return this.loadedCommand; }
        }

        public ICommand ClosedCommand
        {
            get { return this.closedCommand; }
        }

        public ICommand CancelCommand
        {
            get { return this.cancelCommand; }
        }

        public ICommand SaveCommand
        {
            get { return this.saveCommand; }
        }

        public ICommand SendCommand
        {
            get { return this.sendCommand; }
        }

        public ErrorReportModel CrashReportDetails
        {
            get { return this.crashReportDetails; }
        }

        public string ExceptionRenderedAsHtml
        {
            get { return this.crashReportExceptionAsHtml; }
        }

        public bool IsScreenshotTabEnabled
        {
            get { return this.isScreenshotTabEnabled; }
            set { this.SetProperty(ref this.isScreenshotTabEnabled, value, () => this.GetPropertyName(() => this.IsScreenshotTabEnabled), new { this.IsScreenshotTabEnabled }); }
        }

        public bool IncludeScreenshot
        {
            get { return this.includeScreenshot; }
            set { this.SetProperty(ref this.includeScreenshot, value, () => this.GetPropertyName(() => this.IncludeScreenshot), new { this.IncludeScreenshot }); }
        }

        public string FromEmail
        {
            get { return this.fromEmail; }
            set { this.SetProperty(ref this.fromEmail, value, () => this.GetPropertyName(() => this.FromEmail), new { this.FromEmail }); }
        }

        public string UserMessage
        {
            get { return this.userMessage; }
            set { this.SetProperty(ref this.userMessage, value, () => this.GetPropertyName(() => this.UserMessage), new { this.UserMessage }); }
        }

        private void LoadScreenshot()
        {
            // The path must be non-blank and point to an existing file; otherwise the screenshot
            // tab is disabled.
            if (!string.IsNullOrWhiteSpace(this.CrashReportDetails.GetScreenshotPath()) && File.Exists(this.CrashReportDetails.GetScreenshotPath()))
            {
                var uri = new Uri(this.CrashReportDetails.GetScreenshotPath(), UriKind.Absolute);
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                // OnLoad reads the whole image into memory at EndInit so the file is not held
                // open, which lets ClearScreenshot delete it later; IgnoreImageCache forces a
                // fresh read instead of reusing a cached image for the same URI.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                bitmapImage.UriSource = uri;
                bitmapImage.EndInit();
                this.GetModel().SetScreenshot(bitmapImage);
            }
            else
                IsScreenshotTabEnabled = false;
        }

        private void ClearScreenshot()
        {
            // A failed delete is logged and swallowed, so closing the window does not throw.
            if (!string.IsNullOrWhiteSpace(this.CrashReportDetails.GetScreenshotPath()) && File.Exists(this.CrashReportDetails.GetScreenshotPath()))
                try
                {
                    var screenshotFilePath = this.CrashReportDetails.GetScreenshotPath();
                    File.Delete(screenshotFilePath);
                }
                catch (Exception ex)
                {
                    new FileLabelFormatter().LogError(nameof(CrashReportPresenter), ex, nameof(this.ClearScreenshot), "CrashReportPresenter.cs", 121);
                }
        }

        private void SaveCommandReport()
        {
            // Writes only when the view returns true along with a path; the file gets the same
            // HTML as the email body, including the user's message.
            if (this.GetModel().TryGetSavePath(this.CrashReportDetails.Subject, this.CrashReportDetails.Template, out string absoluteFilePath))
                File.WriteAllText(absoluteFilePath, RenderReportBodyAsHtml(CrashReportDetails, this.UserMessage));
        }

        /// <summary>
        /// Runs on a worker thread. Any failure in connect, authenticate or send is caught and
        /// returned as the value instead of being thrown, and success returns an empty result.
        /// </summary>
        private static OptionalValue<Exception> Send(ErrorReportModel model, MimeMessage mimeMessage)
        {
            try
            {
                using (var smtpClient = new SmtpClient())
                {
                    // With Auto, MailKit chooses SSL or STARTTLS from the port and what the server
                    // offers.
                    smtpClient.Connect(model.GetSmtpHost(), model.GetSmtpPort(), SecureSocketOptions.Auto);
                    // Removing XOAUTH2 makes authentication use the remaining mechanisms, since
                    // only a user name and password are supplied.
                    smtpClient.AuthenticationMechanisms.Remove("XOAUTH2");
                    if (model.GetCredentials().HasValue())
                    {
                        // Credentials are sent only over an encrypted connection; this exception
                        // is caught below and shown to the user as the error text.
                        if (!smtpClient.IsSecure)
                            throw new InvalidOperationException("The SMTP server did not establish an encrypted connection; credentials were not sent.");
                        smtpClient.Authenticate(model.GetCredentials().Value.UserName, model.GetCredentials().Value.GetPassword());
                    }
                    smtpClient.Send(mimeMessage);
                    // Passing true sends QUIT before the connection closes.
                    smtpClient.Disconnect(true);
                    return ResultFactory.Empty();
                }
            }
            catch (Exception ex)
            {
                return ex;
            }
        }

        /// <summary>
        /// Builds the on-screen summary: the type name first, then each detail, with a newline
        /// between entries; inner exceptions are not included.
        /// </summary>
        private static string RenderExceptionAsHtml(ErrorReportModel model)
        {
            var exceptionDetails = new ExceptionDetails(model.Exception);
            var html = new StringBuilder();
            html.Append(RenderExceptionParameterAsHtml("Exception type", exceptionDetails.GetTypeName()));
            foreach (var userParameter in exceptionDetails.GetDetails())
            {
                html.Append(Environment.NewLine);
                html.Append(RenderExceptionParameterAsHtml(userParameter.Name, userParameter.Value));
            }

            return html.ToString();
        }

        private static string RenderExceptionParameterAsHtml(string parameterName, string parameterValue)
        {
            // The name and value are placed in two font spans of different greys, separated by "
            // :".
            var exceptionAsHtml = string.Format("<font color=\"#202020\">{0} :</font><font color=\"#404040\">{1}</font>", parameterName, parameterValue);
            return exceptionAsHtml;
        }

        /// <summary>
        /// Shared by Send and Save. Subject, Template, the OS name and Environment.Version (the
        /// runtime version, not the application's) are HTML-encoded, and the exception block is
        /// appended as {4}.
        /// </summary>
        private static string RenderReportBodyAsHtml(ErrorReportModel model, string userMessage)
        {
            var message = string.Format(
                "<table align=\"center\" border=\"1\" cellpadding=\"20\" style=\"background-color: #ffffff; border: 1px solid #cccccc;\" width=\"600\"> "
                + "<tbody><tr><td><center> <p><font size=\"3\"><font color=\"#ef1d25\">{0}&nbsp;</font> <font color=\"#404040\">{1}&nbsp;</font></font></p>"
                + "<font size=\"2\"><font color=\"#404040\">Operating System {2} <br/> Version {3}</font></font></center>{4}",
                HttpUtility.HtmlEncode(model.Subject),
                HttpUtility.HtmlEncode(model.Template),
                HttpUtility.HtmlEncode(WindowsVersionInfo.GetOperatingSystemName()),
                HttpUtility.HtmlEncode(Environment.Version.ToString()),
                RenderExceptionAsHtml(model.Exception));

            // Blank log text is skipped; otherwise it is trimmed, encoded, and has its newlines
            // turned into breaks so that line structure survives in HTML.
            if (!string.IsNullOrWhiteSpace(model.LogText))
                message += string.Format("<p style=\"padding-right:50px; padding-left:50px; text-align:justify\"><font size=\"2\"><font color=\"#404040\">{0}</font></font></p>", HttpUtility.HtmlEncode(model.LogText.Trim()).Replace(Environment.NewLine, "<br/>"));

            // The user's message gets the same trim, encode and line-break treatment, and is left
            // out when blank.
            if (!string.IsNullOrWhiteSpace(userMessage))
                message += string.Format("<p style=\"padding-right:50px; padding-left:50px\"><font size=\"2\"><font color=\"#404040\">{0}</font></font></p>", HttpUtility.HtmlEncode(userMessage.Trim()).Replace(Environment.NewLine, "<br/>"));

            // Closes the table and cell opened in the format string above; every path reaches this
            // line.
            message += "</td></tr></tbody></table>";
            return message;
        }

        private static string RenderExceptionDataAsHtml(string parameterName, string parameterValue)
        {
            // Only the value is encoded and has its newlines converted; the name is inserted as
            // given.
            var value = HttpUtility.HtmlEncode(parameterValue).Replace(Environment.NewLine, "<br/>");
            return string.Format("<font color=\"#202020\">{0}</font><font color=\"#404040\"></font>&nbsp;" + "<font color=\"#202020\">:</font><font color=\"#404040\">{1}&nbsp;</font></br>", parameterName, value);
        }

        /// <summary>
        /// Recursive: each inner exception adds an "Inner Exception" heading followed by its own
        /// full rendering, so a chain of three exceptions yields three blocks. Recursion stops when
        /// InnerException is null.
        /// </summary>
        private static string RenderExceptionAsHtml(Exception exception)
        {
            var exceptionDetails = new ExceptionDetails(exception);
            // Starts with a break so the block begins on a new line after the version line of the
            // report.
            var html = new StringBuilder("<br/>");
            html.AppendLine();
            html.AppendLine(RenderExceptionDataAsHtml("Exception type", exceptionDetails.GetTypeName()));
            foreach (var userParameter in exceptionDetails.GetDetails())
            {
                html.AppendLine(RenderExceptionDataAsHtml(userParameter.Name, userParameter.Value));
            }

            if (exception.InnerException != null)
            {
                var innerExceptionDetails = string.Format("<font color=\"#202020\">Inner Exception:</font></br><font color=\"#ef1d25\">Stack Trace:</font></br>{0}", RenderExceptionAsHtml(exception.InnerException));
                html.AppendLine(innerExceptionDetails);
            }

            return html.ToString();
        }
    }
}
