/// <summary>
/// Holds a label and three booleans behind getters and setters. The constructor sets the label to
/// empty and all three booleans to false.
/// </summary>
public sealed class SessionFlags {
  private string label;
  private bool enabled;
  private bool visible;
  private bool locked;

  public SessionFlags() {
    // A new instance returns string.Empty rather than null from GetLabel, but SetLabel still
    // accepts null afterwards.
    this.SetLabel(string.Empty);
    this.SetEnabled(false);
    this.SetVisible(false);
    this.SetLocked(false);
  }

  public string GetLabel() {
    return this.label;
  }

  public void SetLabel(string value) {
    this.label = value;
  }

  public bool GetEnabled() {
    return this.enabled;
  }

  public void SetEnabled(bool value) {
    this.enabled = value;
  }

  public bool GetVisible() {
    return this.visible;
  }

  public void SetVisible(bool value) {
    this.visible = value;
  }

  public bool GetLocked() {
    return this.locked;
  }

  public void SetLocked(bool value) {
    this.locked = value;
  }
}
