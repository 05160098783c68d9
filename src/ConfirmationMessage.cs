using System;
using System.Windows;

/// <summary>
/// Message asking the user a question, with a description and a callback.
/// </summary>
public sealed class ConfirmationMessage
{
    private readonly string _question;
    private readonly string _description;
    private readonly Action<Window> _action;

    /// <summary>
    /// C'tor.
    /// </summary>
    public ConfirmationMessage(string question, string description, Action<Window> action)
    {
        _question = question;
        _description = description;
        _action = action;
    }

    /// <summary>
    /// Question shown to the user.
    /// </summary>
    public string Question
    {
        get
        {
            return _question;
        }
    }

    /// <summary>
    /// Description shown with the question.
    /// </summary>
    public string Description
    {
        get
        {
            return _description;
        }
    }

    /// <summary>
    /// The callback receives the window that shows the message.
    /// </summary>
    public Action<Window> GetCallback()
    {
        return _action;
    }
}
