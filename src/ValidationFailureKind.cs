/// <summary>
/// Two kinds of failure: one built from a message, one from an exception.
/// </summary>
public enum ValidationFailureKind
{
    ErrorMessage = 0,
    Exception = 1,
}
