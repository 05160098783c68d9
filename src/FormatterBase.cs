using System;
using log4net;

/// <summary>
/// Base of the program's logger (FileLabelFormatter): writes through log4net, each entry tagged
/// with the caller's member, file and line. Subclasses also name sub-expenses.
/// </summary>
public abstract class FormatterBase : ILogWriter
{
    private static readonly ILog Log = LogManager.GetLogger("PortfolioManager");

    protected abstract string GetDefaultSubExpenseName(string existingDescription, string displayString, string name, int imageIndex);

    public void LogInfo(string message, string memberName, string filePath, int lineNumber)
    {
        Log.Info(Format(message, memberName, filePath, lineNumber));
    }

    public void LogWarning(string message, string memberName, string filePath, int lineNumber)
    {
        Log.Warn(Format(message, memberName, filePath, lineNumber));
    }

    public void LogError(string message, string memberName, string filePath, int lineNumber)
    {
        Log.Error(Format(message, memberName, filePath, lineNumber));
    }

    public void LogError(string message, Exception exception, string memberName, string filePath, int lineNumber)
    {
        Log.Error(Format(message, memberName, filePath, lineNumber), exception);
    }

    public void LogError(string message, Exception exception)
    {
        Log.Error(message, exception);
    }

    private static string Format(string message, string memberName, string filePath, int lineNumber)
    {
        return string.Format("{0} [{1} {2}:{3}]", message, memberName, filePath, lineNumber);
    }
}
