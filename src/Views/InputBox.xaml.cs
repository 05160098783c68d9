/*
 * Prompts for a line of text under a given title and message, exposing the typed text as Input and
 * whether the user backed out as CancelClicked.
 */
using System.Windows;
using System.Windows.Controls;

namespace Views {
	/// <summary>
	/// Interaction logic for InputBox.xaml
	/// </summary>
	[DialogKey("InputBox")]
	public sealed partial class InputDialog : ErrorHandlingWindowBase {
		private readonly string message;
		private string input;
		public InputDialog(string title, string message) {
			// Defaults to cancelled, so closing by any route but the OK button counts as a cancel.
			CancelClicked = true;
			Title = title;
			this.message = message;
			InitializeComponent();
		}

		public string Message => message;
		public string Input { get => input; set => this.SetProperty(ref input, value, nameof(Input)); }
		public bool CancelClicked { get; private set; }

		private void okButton_Click(object sender, RoutedEventArgs e) {
			CancelClicked = false;
			Close();
		}

		private void cancelButton_Click(object sender, RoutedEventArgs e) {
			Close();
		}
	}
}
