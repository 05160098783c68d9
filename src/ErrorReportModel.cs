using System;
using System.Drawing.Imaging;
using System.IO;
using Views;

/// <summary>
/// Holds everything for an error report e-mail, including a desktop screenshot taken when the model
/// is built.
/// </summary>
public sealed class ErrorReportModel {
    private readonly FileLabelFormatter _formatter;
    private readonly string _subject;
    private readonly string _template;
    private readonly string _smtpHost;
    private readonly bool _isSendEnabled;
    private readonly int _smtpPort;
    private readonly OptionalValue<Credentials> _credentials;
    private readonly string _recipientAddress;
    private readonly string _fromEmail;
    private readonly Exception _reportedException;
    private readonly string _logText;
    private readonly string _screenshotPath;

    public ErrorReportModel(Exception exception) {
        _formatter = new FileLabelFormatter();
        // Format string: {0} takes the image source and {1} the text body.
        _subject = "<h1>Email Subject</h1>\r\n            <p>Test</p>\r\n            <p><img src=\'{0}\'/></p>\r\n            <p>{1}</p>";
        _template = AppInfo.ApplicationTitle;
        _smtpHost = "PortfolioManager";
        _isSendEnabled = true;
        _smtpPort = 25;
        _credentials = ProviderHolder.Provider;
        _recipientAddress = "John Doe";
        _fromEmail = "requestor@test.com";
        _reportedException = exception;
        _logText = FileLabelFormatter.FormatStatus(AppSettingsStore.Instance.DeveloperGeneralSettings.MaxLogEntries);
        try {
            // The file name is built from a fresh GUID, so it holds only characters valid in paths;
            // any failure while capturing lands in the catch.
            _screenshotPath = string.Format("{0}{1}_testImage.png", Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // Captures the whole desktop at construction time, so the screenshot shows the screen
            // as it was when the report was opened.
            ScreenCapture.SaveDesktop(GetScreenshotPath(), ImageFormat.Png);
        } catch (Exception ex) {
            // An empty path means no screenshot; consumers should check before attaching it.
            _screenshotPath = string.Empty;
            _formatter.LogError(StringResolver.GetString(-997514580), ex, StringResolver.GetString(-997514609), StringResolver.GetString(-997479237), 89);
        }
    }

    public string Subject {
        get { return _subject; }
    }

    public string Template {
        get { return _template; }
    }

    public string GetSmtpHost() {
        return _smtpHost;
    }

    public bool GetSendEnabled() {
        return _isSendEnabled;
    }

    public int GetSmtpPort() {
        return _smtpPort;
    }

    public OptionalValue<Credentials> GetCredentials() {
        return _credentials;
    }

    public string GetRecipientAddress() {
        return _recipientAddress;
    }

    public string FromEmail {
        get { return _fromEmail; }
    }

    public Exception Exception {
        get { return _reportedException; }
    }

    public string LogText {
        get { return _logText; }
    }

    public string GetScreenshotPath() {
        return _screenshotPath;
    }
}
