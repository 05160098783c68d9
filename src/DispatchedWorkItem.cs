/*
 * Holds the parts of a delayed piece of work: a key, a description, a delay in seconds, a value
 * factory, a callback taking an object, and the WPF Dispatcher they belong to. The constructor
 * stamps the creation time from the local clock. The class runs nothing itself; it only hands
 * these parts back through its getters.
 */
using System;
using System.Windows.Threading;

public sealed class DispatchedWorkItem
{
    private readonly StringKey key;
    private readonly string description;
    private readonly DateTime createdAt;
    /// <summary>
    /// The delay is stored as given, with no range check, so zero or negative values pass through
    /// unchanged.
    /// </summary>
    private readonly int secondsDelay;
    private readonly Func<object> valueFactory;
    private readonly Action<object> callback;
    private readonly Dispatcher dispatcher;

    public DispatchedWorkItem(Dispatcher dispatcher, StringKey key, string description, int secondsDelay, Func<object> valueFactory, Action<object> callback)
    {
        this.dispatcher = dispatcher;
        this.key = key;
        this.description = description;
        this.valueFactory = valueFactory;
        this.callback = callback;
        this.createdAt = DateTime.Now;
        this.secondsDelay = secondsDelay;
    }

    public StringKey GetKey()
    {
        return this.key;
    }

    public string Description
    {
        get { return this.description; }
    }

    public DateTime CreatedAt
    {
        get { return this.createdAt; }
    }

    public int GetSecondsDelay()
    {
        return this.secondsDelay;
    }

    public Func<object> GetValueFactory()
    {
        return this.valueFactory;
    }

    public Action<object> GetCallback()
    {
        return this.callback;
    }

    public Dispatcher GetDispatcher()
    {
        return this.dispatcher;
    }
}
