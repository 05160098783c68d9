using System;

/// <summary>
/// Holds a fixed string and hands it to any callback passed to Notify.
/// </summary>
public sealed class StringPublisher : IStringCallback
{
    #region Fields
    private readonly string _value;
    #endregion

    #region Constructors
    public StringPublisher(string value)
    {
        _value = value;
    }
    #endregion

    #region Methods
    /// <summary>
    /// The same stored value is passed on every call; a null callback throws.
    /// </summary>
    public void Notify(Action<string> callback)
    {
        callback(_value);
    }
    #endregion
}
