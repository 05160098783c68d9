public sealed class NavigationHistory
{
    private readonly DispatchedList<StatusMessage> entries;

    public NavigationHistory()
    {
        entries = new DispatchedList<StatusMessage>();
    }

    public DispatchedList<StatusMessage> GetEntries()
    {
        return entries;
    }

    public void ClearHistory()
    {
        GetEntries().Clear();
    }

    /// <summary>
    /// New entries go in at index 0, so the list stays newest-first. This method records a warning.
    /// </summary>
    public void PushWarning(string text)
    {
        StatusMessage message = StatusMessage.CreateWarning(text);
        GetEntries().Insert(0, message);
    }

    /// <summary>
    /// This records an info message at the top of the list.
    /// </summary>
    public void PushInfo(string text)
    {
        StatusMessage message = StatusMessage.CreateInfo(text);
        GetEntries().Insert(0, message);
    }

    /// <summary>
    /// This records an error message at the top of the list.
    /// </summary>
    public void PushError(string text)
    {
        StatusMessage message = StatusMessage.CreateError(text);
        GetEntries().Insert(0, message);
    }
}
