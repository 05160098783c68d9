using System.Windows.Media;

/// <summary>
/// Visibility and colour pair; a new instance is visible and black.
/// </summary>
public class ColorSettings {
	private bool visible;
	private Color color;
	public ColorSettings() {
		SetVisible(true);
		SetColor(Colors.Black);
	}
	public bool IsVisible() {
		return visible;
	}
	public void SetVisible(bool visible) {
		this.visible = visible;
	}
	public Color GetColor() {
		return color;
	}
	public void SetColor(Color color) {
		this.color = color;
	}
}
