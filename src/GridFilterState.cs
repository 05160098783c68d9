/// <summary>
/// Holds a layout, a title and a visibility flag as plain mutable fields with no checks, and
/// reports kind 1 to its ByteProvider base.
/// </summary>
internal sealed class GridFilterState : ByteProvider
{
	private StatusHolder layout;

	private string title;

	private bool visible;

	public StatusHolder GetLayout()
	{
		return this.layout;
	}

	public void SetLayout(StatusHolder layout)
	{
		this.layout = layout;
	}

	public string GetTitle()
	{
		return this.title;
	}

	public void SetTitle(string title)
	{
		this.title = title;
	}

	public bool IsVisible()
	{
		return this.visible;
	}

	public void SetVisible(bool visible)
	{
		this.visible = visible;
	}

	public override byte GetKind() => 1;
}
