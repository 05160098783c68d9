/*
 * Defines a user control whose markup is loaded once, from a resolved relative URI, when the
 * control is constructed. It connects no named elements, so Connect just sets contentLoaded for
 * any id it receives.
 */
namespace Views
{
    public sealed class LayoutsPanel : NotifyingUserControl, System.Windows.Markup.IComponentConnector
    {
        private bool contentLoaded;

        public LayoutsPanel()
        {
            InitializeComponent();
        }

        [System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (this.contentLoaded)
            {
                return;
            }
            this.contentLoaded = true;
            System.Uri resourceLocator = new System.Uri(StringResolver.GetString(-997614618), System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocator);
        }

        [System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0"), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            this.contentLoaded = true;
        }
    }
}
