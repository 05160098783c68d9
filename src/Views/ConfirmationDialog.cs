/*
 * Connects a dialog's markup to its code: the constructor loads the markup once, and during that
 * load the markup loader passes each named element to Connect, which stores the two buttons in
 * their fields.
 */
namespace Views
{
    public sealed class ConfirmationDialog : NotifyingUserControl, System.Windows.Markup.IComponentConnector
    {
        internal System.Windows.Controls.Button PrimaryButton;
        internal System.Windows.Controls.Button SecondaryButton;
        /// <summary>
        /// Guards InitializeComponent, so a second call returns without loading the markup again.
        /// </summary>
        private bool contentLoaded;

        public ConfirmationDialog()
        {
            this.InitializeComponent();
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (this.contentLoaded)
            {
                return;
            }
            this.contentLoaded = true;
            System.Uri resourceLocator = new System.Uri(@"/PortfolioManager;component/editors/editdataprovider.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocator);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        internal global::System.Delegate BindHandlerForDialog(global::System.Type delegateType, string handler)
        {
            // Builds a delegate of the given type bound to this instance by method name, so the
            // handler must be an instance method here whose signature fits that delegate type.
            return global::System.Delegate.CreateDelegate(delegateType, this, handler);
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            // Ids 1 and 2 map to the primary and secondary buttons; any other id only sets the
            // loaded flag.
            switch (connectionId)
            {
                case 1:
                    this.PrimaryButton = ((global::System.Windows.Controls.Button)(target));
                    return;
                case 2:
                    this.SecondaryButton = ((global::System.Windows.Controls.Button)(target));
                    return;
                default:
                    this.contentLoaded = true;
                    return;
            }
        }
    }
}
