/*
 * Outcome holding either a typed message or an exception, with Kind telling which; the Message and
 * Exception accessors throw InvalidOperationException when read for the other kind. A Failure
 * converts implicitly: error-message failures become Error-type messages, and every other kind
 * becomes an exception outcome.
 */
using System;
using PortfolioManager.Core;
using Views;

/// <summary>
/// The outcome of an operation: either a message or an exception.
/// </summary>
public sealed class OperationOutcome
{
    private readonly MessageKind _kind;
    private readonly MessageType _messageType;
    private readonly string _message;
    private readonly Exception _exception;

    public OperationOutcome(MessageType messageType, string message)
    {
        _messageType = messageType;
        _message = message;
    }

    public OperationOutcome(Exception exception)
    {
        _kind = MessageKind.Exception;
        _exception = exception;
    }

    private OperationOutcome(Failure failure)
    {
        // Only the ErrorMessage kind maps to a message; any other failure kind, not just
        // Exception, takes the exception branch and copies failure.Exception.
        if (failure.GetKind() == ValidationFailureKind.ErrorMessage)
        {
            _kind = MessageKind.Message;
            _messageType = MessageType.Error;
            _message = failure.ErrorMessage;
            return;
        }

        _kind = MessageKind.Exception;
        _exception = failure.Exception;
    }

    public MessageKind Kind => _kind;

    public MessageType MessageType => _messageType;

    public string Message
    {
        get
        {
            // Reading the wrong member is treated as a caller error rather than returning null.
            if (Kind != MessageKind.Message)
                throw new InvalidOperationException(StringResolver.GetString(-997515841));

            return _message;
        }
    }

    public Exception Exception
    {
        get
        {
            if (Kind != MessageKind.Exception)
                throw new InvalidOperationException(StringResolver.GetString(-997515893));

            return _exception;
        }
    }

    public static implicit operator OperationOutcome(Failure failure)
    {
        return new OperationOutcome(failure);
    }
}
