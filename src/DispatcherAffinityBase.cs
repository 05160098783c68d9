using System;
using System.IO;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

/// <summary>Base class which attaches an object to a dispatcher once.</summary>
public class DispatcherAffinityBase : IDispatcherAware
{
    /// <summary>Attaches the object to the dispatcher.</summary>
    /// <param name="dispatcher">The dispatcher the object is attached to</param>
    public void Attach(System.Windows.Threading.Dispatcher dispatcher)
    {
        // This table is created fresh on every call, so the attach-once guard only holds within
        // this one call. Callers that attach a graph of objects should pass one shared table to
        // the overload below.
        ConditionalWeakTable<IDispatcherAware, object> cwt = new ConditionalWeakTable<IDispatcherAware, object>();

        Attach(dispatcher, cwt);
    }

    /// <summary>Attaches the object to the dispatcher.</summary>
    /// <param name="dispatcher">The dispatcher the object is attached to</param>
    /// <param name="state">Table of the objects that are already attached; an object already in it is skipped.</param>
    public void Attach(System.Windows.Threading.Dispatcher dispatcher, ConditionalWeakTable<IDispatcherAware, object> state)
    {
        // Overrides of OnTransitionFromThread receive the same table, so any child objects they
        // attach share the once-only rule.
        this.Attach(dispatcher, state, this.OnTransitionFromThread);
    }

    private void Attach(System.Windows.Threading.Dispatcher dispatcher, ConditionalWeakTable<IDispatcherAware, object> state, Action<System.Windows.Threading.Dispatcher, ConditionalWeakTable<IDispatcherAware, object>> onTransitionFrom)
    {
        // The object is recorded before the callback runs. If the callback walks back to this
        // object through the same table, it is skipped, which stops cycles. ConditionalWeakTable
        // holds its keys weakly, so the table does not keep attached objects alive.
        if (!state.TryGetValue(this, out var _))
        {
            state.Add(this, new object());
            onTransitionFrom(dispatcher, state);
        }
    }

    /// <summary>Called once when the object is attached to a dispatcher.</summary>
    /// <param name="dispatcher">The dispatcher the object is attached to</param>
    /// <param name="state">Table of the objects that are already attached.</param>
    protected virtual void OnTransitionFromThread(System.Windows.Threading.Dispatcher dispatcher, ConditionalWeakTable<IDispatcherAware, object> state)
    {
    }
}
