using System.Runtime.CompilerServices;
using System.Windows.Threading;

/// <summary>
/// An object that can be attached, with the objects it holds, to the dispatcher of the thread that
/// will use it. The table records the objects already attached, so each is attached once.
/// </summary>
public interface IDispatcherAware
{
    void Attach(Dispatcher dispatcher);

    void Attach(Dispatcher dispatcher, ConditionalWeakTable<IDispatcherAware, object> state);
}
