/// <summary>
/// State of one message bus subscription (DispatcherEventRelay): messages are delivered while
/// Open, and held for deferred subscriptions while Paused.
/// </summary>
public enum DeliveryState
{
    Open = 0,

    Paused = 1,
}

/// <summary>
/// Handler through which a DispatcherEventRelay hands a message to its weak event manager.
/// </summary>
public delegate void TransactionChangedHandler(object sender, MessageEventArgs e);
