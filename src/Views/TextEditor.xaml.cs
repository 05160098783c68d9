/*
 * Abstract base for formula text-editor windows. Display text is read straight from the editor
 * control, and the dispatcher and Close are reachable through IDispatcherHost.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ICSharpCode.AvalonEdit.Indentation;
using ICSharpCode.AvalonEdit.Search;

namespace Views {
	public abstract partial class TextEditorWindow : IFormulaCollectionView, ICollectionView, IDispatcherHost {
		protected TextEditorWindow() {
			InitializeComponent();
		}

		/// <summary>
		/// Returns the editor's live text, including any unsaved edits.
		/// </summary>
		public string GetDisplayText() => Editor.Text;

		Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

		void IDispatcherHost.Close() {
			Close();
		}
	}
}
