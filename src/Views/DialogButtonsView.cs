/*
 * Code-behind for a sealed dialog-buttons control whose only behaviour is the constructor loading
 * its XAML-defined content.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace Views {
    /// <summary>
    /// Interaction logic for DialogButtonsView.xaml
    /// </summary>
    public sealed partial class DialogButtonsView : NotifyingUserControl {
        #region Constructors
        public DialogButtonsView() {
            // InitializeComponent is generated from the XAML; without this call the control shows
            // none of its markup-defined content.
            InitializeComponent();
        }
        #endregion Constructors
    }
}
