using System.Collections.Generic;

/// <summary>
///   Holds one client context per ticker, created on first request.
/// </summary>
public sealed class LazyDictionary : Dictionary<TickerObjectId, ClientContext>
{
  /// <summary>
  /// The wrapper is used only when no context exists for id yet; later calls return the first
  /// context and ignore their wrapper.
  /// </summary>
  public ClientContext GetOrCreate(TickerObjectId id, MarketObjectWrapper wrapper)
  {
    ClientContext context;
    // Not synchronized, so concurrent first requests for the same id can both miss and the second
    // Add throws.
    if (!TryGetValue(id, out context))
    {
      context = new ClientContext(wrapper);
      Add(id, context);
    }
    return context;
  }
}
