/*
 * Code-behind for a user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Views
{
    public sealed partial class HelpWindow : NotifyingUserControl
    {
        public HelpWindow()
        {
            InitializeComponent();
        }
    }
}
