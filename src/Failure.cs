/*
 * Holds one validation failure as either a text message or an exception, and records which in a
 * kind fixed by the constructor. Each accessor throws InvalidOperationException when asked for the
 * other form. Implicit conversions let a string or an Exception stand wherever a Failure is
 * expected.
 */
using System;

public sealed class Failure
{
    private readonly ValidationFailureKind kind;

    private readonly string message;

    private readonly Exception error;

    public Failure(string errorMessage)
    {
        kind = ValidationFailureKind.ErrorMessage;
        message = errorMessage;
    }

    public Failure(Exception exception)
    {
        kind = ValidationFailureKind.Exception;
        error = exception;
    }

    public ValidationFailureKind GetKind() => kind;

    public string ErrorMessage
    {
        get
        {
            if (GetKind() != ValidationFailureKind.ErrorMessage)
                throw new InvalidOperationException(StringResolver.GetString(-997650991));
            return message;
        }
    }

    public Exception Exception
    {
        get
        {
            if (GetKind() != ValidationFailureKind.Exception)
                throw new InvalidOperationException(StringResolver.GetString(-997651019));
            return error;
        }
    }

    /// <summary>
    /// Picks the accessor that matches the kind, so neither guard can throw here; an exception is
    /// shown through its own ToString.
    /// </summary>
    public override string ToString() => GetKind() == ValidationFailureKind.ErrorMessage
                                       ? ErrorMessage
                                       : Exception.ToString();

    public static implicit operator Failure(Exception exception) => new Failure(exception);
    public static implicit operator Failure(string errorMessage) => new Failure(errorMessage);
}
