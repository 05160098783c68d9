using System;

/// <summary>
/// Thrown when the business model is asked for something it does not hold or cannot do (an
/// unknown trade group union or watch list, an object of an unexpected type).
/// </summary>
public class BusinessModelException : Exception
{
    public BusinessModelException(string message)
        : base(message)
    {
    }
}
