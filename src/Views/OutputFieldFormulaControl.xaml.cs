using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using PortfolioManager.BusinessModel;

namespace Views
{
    /// <summary>
    /// Interaction logic for OutputFieldFormulaControl.xaml
    /// </summary>
    public sealed class OutputFieldFormulasView : NotifyingUserControl, System.Windows.Markup.IComponentConnector
    {
        internal GridColumn FirstColumn;

        internal GridColumn SecondColumn;

        internal GridColumn ThirdColumn;

        private bool _contentLoaded;

        public static readonly DependencyProperty OutputFieldFormulasProperty =
            DependencyProperty.Register("OutputFieldFormulas", typeof(OutputFieldFormulasList), typeof(OutputFieldFormulasView));

        public OutputFieldFormulasView()
        {
            InitializeComponent();
        }

        public OutputFieldFormulasList OutputFieldFormulas
        {
            // ReSharper disable once MemberCanBePrivate.Global
            get => (OutputFieldFormulasList)GetValue(OutputFieldFormulasProperty);
            set => SetValue(OutputFieldFormulasProperty, value);
        }

        #region GeneratedCode
        [System.Diagnostics.DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            var resourceLocator = new System.Uri("/PortfolioManager;component/ui/customcontrol/outputfieldformulacontrol.xaml", System.UriKind.Relative);
                System.Windows.Application.LoadComponent(this, resourceLocator);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    FirstColumn = ((GridColumn)(target));
                    return;
                case 2:
                    SecondColumn = ((GridColumn)(target));
                    return;
                case 3:
                    ThirdColumn = ((GridColumn)(target));
                    return;
            }
            _contentLoaded = true;
        }
        #endregion
    }
}
