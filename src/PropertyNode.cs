using System.Collections.Generic;

/// <summary>
/// The node of one watched object: its retain count plus its property entry and callback
/// collections; nothing here synchronizes access.
/// </summary>
public sealed class PropertyNode {
	private int myRetainCount = 0;
	private readonly Dictionary<string, PropertyEntry> myEntries = new Dictionary<string, PropertyEntry>();
	private readonly HashSet<IStringCallback> myCallbacks = new HashSet<IStringCallback>();

	public int GetValue() {
		return myRetainCount;
	}

	public void SetValue(int retainCount) {
		myRetainCount = retainCount;
	}

	public Dictionary<string, PropertyEntry> GetEntries() { return myEntries; }
	public HashSet<IStringCallback> GetItems() { return myCallbacks; }
}
