/// <summary>
/// Attaches one or more text labels to a property; GetLabel returns that text.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple = true)]
public sealed class LabelAttribute : System.Attribute {
	private readonly string _name;

	public LabelAttribute(string name) {
		_name = name;
	}

	public string GetLabel() {
		return _name;
	}
}
