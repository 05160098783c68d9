namespace Views {
    [ViewName("EditIntegerParameter")]
    public sealed class IntegerParameterWindow : SessionWindowBase, System.Windows.Markup.IComponentConnector {
        private readonly IObjectCollection<PortfolioManager.DatabaseModel.Formula.ParameterObject, PortfolioManager.DatabaseModel.Formula.ParameterObject> parameters;
        internal System.Windows.Controls.Button cancelButton;
        internal System.Windows.Controls.Button saveButton;
        private bool contentLoaded;
        public IntegerParameterWindow(ViewContext2 context, IObjectCollection<PortfolioManager.DatabaseModel.Formula.ParameterObject, PortfolioManager.DatabaseModel.Formula.ParameterObject> parameters) : base(context, parameters.GetUnitOfWorkProvider()) {
            this.parameters = parameters;
            InitializeComponent();
        }
        public PortfolioManager.DatabaseModel.Formula.IntegerParameterObject ParameterObject {
            get {
                return (PortfolioManager.DatabaseModel.Formula.IntegerParameterObject)parameters.SelectedItem();
            }
        }
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        public void InitializeComponent() {
            if (contentLoaded) {
                return;
            }
            contentLoaded = true;
            System.Uri resourceLocator = new System.Uri(StringResolver.GetString(-997564241), System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocator);
        }
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId) {
            case 1:
                cancelButton = (System.Windows.Controls.Button)target;
                cancelButton.Click += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) => {
                        Close();
                    });
                return;
            case 2:
                saveButton = (System.Windows.Controls.Button)target;
                saveButton.Click += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) => {
                        var validator = new PortfolioManager.Validation.Validator.DatabaseModel.Formula.ParameterObjectValidator(parameters.GetChildren(), ParameterObject);
                        if (!validator.Errors.HasErrors) {
                            Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                            Close();
                            return;
                        }
                        ValidationHelpers.ShowValidationErrors(this, validator.Errors);
                    });
                return;
            default:
                contentLoaded = true;
                return;
            }
        }
    }
}
