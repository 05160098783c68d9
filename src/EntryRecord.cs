/// <summary>
/// Holds one entry's flag byte, name, parent, item arrays and fallback item through plain
/// accessors, and reports kind 2 to its ByteProvider base.
/// </summary>
internal sealed class EntryRecord : ByteProvider {
  private byte flags;
  private StatusHolder parent;
  private string name;
  private StatusHolder[] items;
  private StatusHolder[] extraItems;
  private StatusHolder fallbackItem;

  public byte GetFlags() {
    return this.flags;
  }

  public void SetFlags(byte value) {
    this.flags = value;
  }

  public bool HasFlagTwo() {
    // Tests bit value 2 independently of bit value 1, so flags 3 make both HasFlagTwo and
    // HasFlagOne true.
    return (this.GetFlags() & 2) != 0;
  }

  public bool HasFlagOne() {
    // Flags 2 gives false here but true for HasFlagTwo.
    return (this.GetFlags() & 1) != 0;
  }

  public StatusHolder GetParent() {
    return this.parent;
  }

  public void SetParent(StatusHolder value) {
    this.parent = value;
  }

  public string GetName() {
    return this.name;
  }

  public void SetName(string value) {
    this.name = value;
  }

  public StatusHolder[] GetItems() {
    // The arrays are stored and returned by reference, so changes a caller makes to a returned
    // array show through this record.
    return this.items;
  }

  public void SetItems(StatusHolder[] value) {
    this.items = value;
  }

  public StatusHolder[] GetExtraItems() {
    return this.extraItems;
  }

  public void SetExtraItems(StatusHolder[] value) {
    this.extraItems = value;
  }

  public StatusHolder GetFallbackItem() {
    return this.fallbackItem;
  }

  public void SetFallbackItem(StatusHolder value) {
    this.fallbackItem = value;
  }

  public override byte GetKind() {
    return 2;
  }
}
