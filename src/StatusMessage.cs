/*
 * Immutable status entry with a severity, text and local creation time. Instances come only from
 * the Warning, Info and Error factories, because the constructor is private.
 */
using System;

public sealed class StatusMessage
{
    private readonly Views.LogSeverity severity;
    private readonly System.DateTime timestamp;
    private readonly string message;

    /// <summary>
    /// Rebuilt on every read by filling a resolved format with the creation time as {0} and the
    /// text as {1}; the time never changes, so repeated reads match.
    /// </summary>
    public string FormattedMessage
    {
        get
        {
            var format = StringResolver.GetString(-997513350);
            var time = this.GetTimestamp();
            var text = this.Message;
            return string.Format(format, time, text);
        }
    }

    public string Message
    {
        get
        {
            return this.message;
        }
    }

    public Views.LogSeverity MessageType
    {
        get
        {
            return this.severity;
        }
    }

    private StatusMessage(Views.LogSeverity severity, string message)
    {
        // DateTime.Now gives local time, read once at creation.
        this.timestamp = System.DateTime.Now;
        this.message = message;
        this.severity = severity;
    }

    public System.DateTime GetTimestamp()
    {
        return this.timestamp;
    }

    /// <summary>
    /// The message is stored as given, with no null check.
    /// </summary>
    public static StatusMessage CreateWarning(string message)
    {
        var result = new StatusMessage(Views.LogSeverity.Warning, message);
        return result;
    }

    public static StatusMessage CreateInfo(string message)
    {
        var result = new StatusMessage(Views.LogSeverity.Info, message);
        return result;
    }

    public static StatusMessage CreateError(string message)
    {
        var result = new StatusMessage(Views.LogSeverity.Error, message);
        return result;
    }
}
