using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Views;

/// <summary>
/// The process-wide message bus. Panels, data sources and schedulers subscribe to a message with
/// a weak listener (a DispatcherEventRelay per subscription, so a listener nobody else keeps is
/// dropped), and whoever changes data publishes the message with the affected symbols.
/// A subscription owned by a context does not get the messages that context publishes itself.
/// While a context is paused (a write scope), the messages for its deferred subscriptions are
/// held, each distinct message once, and delivered when the context is resumed or closed.
/// </summary>
public sealed class MessageBus
{
    private static readonly MessageBus instance = new MessageBus();

    private readonly object syncRoot = new object();
    private readonly List<KeyValuePair<ReloadRequestType, DispatcherEventRelay>> subscriptions = new List<KeyValuePair<ReloadRequestType, DispatcherEventRelay>>();
    private readonly Dictionary<DispatcherEventRelay, List<MessageKey>> heldMessages = new Dictionary<DispatcherEventRelay, List<MessageKey>>();

    public static MessageBus GetInstance()
    {
        return instance;
    }

    public void Subscribe(Dispatcher dispatcher, ReloadRequestType message, UniqueKey context, IWeakEventListener listener, bool isDeferred)
    {
        var relay = new DispatcherEventRelay(dispatcher, context, listener, isDeferred);
        lock (syncRoot)
        {
            subscriptions.Add(new KeyValuePair<ReloadRequestType, DispatcherEventRelay>(message, relay));
        }
    }

    public void Subscribe(ReloadRequestType message, UniqueKey context, IWeakEventListener listener, bool isDeferred)
    {
        Subscribe(null, message, context, listener, isDeferred);
    }

    public void Subscribe(ReloadRequestType message, IWeakEventListener listener, bool isDeferred)
    {
        Subscribe(null, message, null, listener, isDeferred);
    }

    public void Publish(ReloadRequestType message)
    {
        Publish(null, message, new string[0]);
    }

    public void Publish(ReloadRequestType message, string[] symbols)
    {
        Publish(null, message, symbols);
    }

    public void Publish(UniqueKey context, ReloadRequestType message, string[] symbols)
    {
        var key = new MessageKey(context, message, symbols ?? new string[0]);
        var deliverNow = new List<DispatcherEventRelay>();
        lock (syncRoot)
        {
            // Subscriptions whose listener has been collected lost their handler; they are dropped.
            subscriptions.RemoveAll(s => !s.Value.HasHandlers());
            foreach (var subscription in subscriptions)
            {
                var relay = subscription.Value;
                if (subscription.Key != message || (context != null && relay.GetOwner() == context))
                {
                    continue;
                }
                if (relay.IsDeferred() && relay.GetState() == DeliveryState.Paused)
                {
                    List<MessageKey> held;
                    if (!heldMessages.TryGetValue(relay, out held))
                    {
                        held = new List<MessageKey>();
                        heldMessages.Add(relay, held);
                    }
                    if (!held.Contains(key))
                    {
                        held.Add(key);
                    }
                    continue;
                }
                deliverNow.Add(relay);
            }
        }
        foreach (var relay in deliverNow)
        {
            relay.Raise(message, key.GetSymbols());
        }
    }

    /// <summary>
    /// Holds the messages for the context's deferred subscriptions until it is resumed or closed.
    /// </summary>
    public void Pause(UniqueKey context)
    {
        SetState(context, DeliveryState.Paused);
    }

    public void Resume(UniqueKey context)
    {
        SetState(context, DeliveryState.Open);
    }

    public void Close(UniqueKey context)
    {
        SetState(context, DeliveryState.Open);
    }

    private void SetState(UniqueKey context, DeliveryState state)
    {
        var released = new List<KeyValuePair<DispatcherEventRelay, List<MessageKey>>>();
        lock (syncRoot)
        {
            foreach (var relay in subscriptions.Select(s => s.Value).Where(r => r.GetOwner() == context).Distinct())
            {
                relay.SetState(state);
                List<MessageKey> held;
                if (state == DeliveryState.Open && heldMessages.TryGetValue(relay, out held))
                {
                    heldMessages.Remove(relay);
                    released.Add(new KeyValuePair<DispatcherEventRelay, List<MessageKey>>(relay, held));
                }
            }
        }
        foreach (var pair in released)
        {
            foreach (var key in pair.Value)
            {
                pair.Key.Raise(key.MessageType, key.GetSymbols());
            }
        }
    }

    /// <summary>
    /// Forgets the finished deliveries queued on dispatchers.
    /// </summary>
    public void StopTimers()
    {
        foreach (var relay in GetRelays())
        {
            relay.PurgeCompleted();
        }
    }

    /// <summary>
    /// Waits for every delivery still queued on a dispatcher and drops the held messages.
    /// </summary>
    public void ShutDown()
    {
        lock (syncRoot)
        {
            heldMessages.Clear();
        }
        foreach (var relay in GetRelays())
        {
            relay.DrainPending();
        }
    }

    public void ClearSubscribers()
    {
        lock (syncRoot)
        {
            subscriptions.Clear();
            heldMessages.Clear();
        }
    }

    private List<DispatcherEventRelay> GetRelays()
    {
        lock (syncRoot)
        {
            return subscriptions.Select(s => s.Value).ToList();
        }
    }
}
