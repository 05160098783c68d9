/*
 * A user control that holds a folder path in a dependency property and lets the user replace it
 * through a browse button. The property binds two-way by default, so a chosen folder flows back to
 * the bound source. The browse handler opens the Windows Forms folder dialog at the current path
 * when that path passes validation and exists. It writes the dialog's choice back to the property
 * only when the user confirms.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;

namespace Views
{
    /// <summary>
    /// Interaction logic for FolderPickerWindow.xaml
    /// </summary>
    public sealed partial class FolderPickerWindow : NotifyingUserControl
    {
        /// <summary>
        /// Two-way by default means a XAML binding to this property updates its source without
        /// declaring Mode=TwoWay.
        /// </summary>
        public static readonly DependencyProperty SelectedDirectoryPathProperty =
            DependencyProperty.Register(nameof(SelectedDirectoryPath), typeof(string), typeof(FolderPickerWindow),
                new FrameworkPropertyMetadata(default(string), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public FolderPickerWindow()
        {
            InitializeComponent();
        }

        public string SelectedDirectoryPath
        {
            get { return (string) GetValue(SelectedDirectoryPathProperty); }
            set { SetValue(SelectedDirectoryPathProperty, value); }
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new FolderBrowserDialog();
            // The dialog starts at the current path only when the validator result has no value
            // and the directory exists; otherwise it opens at its own default location.
            if (!PathValidator.ValidatePath(SelectedDirectoryPath).HasValue())
            {
                if (Directory.Exists(SelectedDirectoryPath))
                {
                    dlg.SelectedPath = SelectedDirectoryPath;
                }
            }

            // On cancel the property keeps its previous value.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                SelectedDirectoryPath = dlg.SelectedPath;
            }
        }
    }
}
