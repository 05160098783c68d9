using System.Collections.Generic;

/// <summary>
/// Holds the next margin trade number plus per-session entry and callback collections; nothing here
/// synchronizes access.
/// </summary>
public sealed class SessionState {
	private int myNextMarginTradeNumber = 0;
	private readonly Dictionary<string, PropertyEntry> myEntries = new Dictionary<string, PropertyEntry>();
	private readonly HashSet<IStringCallback> myCallbacks = new HashSet<IStringCallback>();

	public int GetValue() {
		return myNextMarginTradeNumber;
	}

	public void SetValue(int nextMarginTradeNumber) {
		myNextMarginTradeNumber = nextMarginTradeNumber;
	}

	public Dictionary<string, PropertyEntry> GetEntries() { return myEntries; }
	public HashSet<IStringCallback> GetItems() { return myCallbacks; }
}
