/// <summary>
/// Gives a label-click ICommand and the property path for its parameter.
/// </summary>
public interface ILabelCommandSource {
	string LabelClickCommandParameterPropertyPath {
		get;
	}

	System.Windows.Input.ICommand LabelClickCommand {
		get;
	}
}
