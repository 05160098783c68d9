using Microsoft.Win32;

namespace Views
{
    /// <summary>
    /// Window of a CSV import column: the column's preprocessing code is entered in a code editor
    /// (GetInputText), and a CSV file to test it on is chosen in a file dialog (TryGetInput).
    /// </summary>
    public abstract partial class ViewWindowBase : WindowLauncher, IStringSetting
    {
        protected ViewWindowBase()
        {
            InitializeComponent();
        }

        public string GetInputText()
        {
            return codeEditor.Code;
        }

        /// <summary>
        /// Shows the column's current code, so saving without edits keeps it.
        /// </summary>
        protected void SetInputText(string text)
        {
            codeEditor.Code = text;
        }

        /// <summary>
        /// Returns false with a null path when the user cancels the dialog.
        /// </summary>
        public bool TryGetInput(out string path)
        {
            var dialog = new OpenFileDialog();
            if (dialog.ShowDialog(this) == true)
            {
                path = dialog.FileName;
                return true;
            }

            path = null;
            return false;
        }
    }
}
