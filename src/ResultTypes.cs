using System;

/// <summary>
/// Which side of an EvaluationResult is set.
/// </summary>
public enum ResultState
{
    Success = 0,

    Failure = 1,
}

/// <summary>
/// One named detail of a captured exception (message, stack trace, a public property).
/// </summary>
public sealed class NameValuePair
{
    public NameValuePair(string name, string value)
    {
        Name = name;
        Value = value;
    }

    public string Name { get; }

    public string Value { get; }
}

/// <summary>
/// Base of the errors raised while loading or running a plug-in process.
/// </summary>
[Serializable]
internal class PluginLoadException : Exception
{
    public PluginLoadException(string message)
        : base(message)
    {
    }
}
