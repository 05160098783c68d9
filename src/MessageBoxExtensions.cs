/*
 * Extension overloads that let callers show a message box through an IMessageBoxService with fewer
 * arguments. Each shorter overload fills in one default (an empty title, the OK button, no image)
 * and passes on to the next. The four-argument overload calls Show with MessageBoxResult.None as
 * the default result. The five-argument overload takes a caller-chosen default result and first
 * rejects a null service with an ArgumentNullException.
 */
using System;
using System.Windows;

public static class MessageBoxExtensions
{
    public static MessageBoxResult ShowMessage(this IMessageBoxService messageBoxService, string message)
    {
        return ShowMessage(messageBoxService, message, string.Empty);
    }

    public static MessageBoxResult ShowMessage(this IMessageBoxService messageBoxService, string message, string title)
    {
        return ShowMessage(messageBoxService, message, title, MessageBoxButton.OK);
    }

    public static MessageBoxResult ShowMessage(this IMessageBoxService messageBoxService, string message, string title, MessageBoxButton messageBoxButton)
    {
        return ShowMessage(messageBoxService, message, title, messageBoxButton, MessageBoxImage.None);
    }

    public static MessageBoxResult ShowMessage(this IMessageBoxService messageBoxService, string message, string title, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage)
    {
        return messageBoxService.Show(message, title, messageBoxButton, messageBoxImage, MessageBoxResult.None);
    }

    public static MessageBoxResult ShowMessage(this IMessageBoxService messageBoxService, string message, string title, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, MessageBoxResult defaultValue)
    {
        ThrowExceptionIfMessageBoxServiceIsInvalid(messageBoxService);

        var messageBoxResult = messageBoxService.Show(message, title, messageBoxButton, messageBoxImage, defaultValue);
        return messageBoxResult;
    }
    /// <summary>
    /// Checked before Show so that a null service fails with ArgumentNullException rather than a
    /// NullReferenceException at the call.
    /// </summary>
    private static void ThrowExceptionIfMessageBoxServiceIsInvalid(IMessageBoxService messageBoxService)
    {
        if (messageBoxService == null) { throw new ArgumentNullException(StringResolver.GetString(-997538609)); }
    }
}
