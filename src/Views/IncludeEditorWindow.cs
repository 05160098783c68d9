namespace Views
{
    [ViewName(@"EditInclude")]
    public sealed class IncludeEditorWindow : SessionWindowBase, System.Windows.Markup.IComponentConnector
    {
        private readonly System.Collections.Generic.IEnumerable<string> parameterNames;
        private readonly IObjectCollection<PortfolioManager.DatabaseModel.Formula.IncludeObject, PortfolioManager.DatabaseModel.Formula.IncludeObject> includes;
        internal CodeEditorView FormulaEditor;
        internal System.Windows.Controls.Button CancelButton;
        internal System.Windows.Controls.Button SaveButton;
        private bool contentLoaded;

        /// <summary>
        /// includes is used in the base constructor call, so a null collection throws before any
        /// field here is set.
        /// </summary>
        public IncludeEditorWindow(ViewContext2 context, IObjectCollection<PortfolioManager.DatabaseModel.Formula.IncludeObject, PortfolioManager.DatabaseModel.Formula.IncludeObject> includes, System.Collections.Generic.IEnumerable<string> parameterNames) : base(context, includes.GetUnitOfWorkProvider())
        {
            this.parameterNames = parameterNames;
            this.includes = includes;
            this.InitializeComponent();
        }

        /// <summary>
        /// Runs on Loaded, when FormulaEditor is already connected. The parameter names replace any
        /// earlier set, so an empty sequence leaves no parameters highlighted.
        /// </summary>
        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            FormulaWindowBinder.ConfigureEditorHighlighting(this.FormulaEditor);
            this.FormulaEditor.ParametersDocumentColorizingTransformer.GetHighlightWords().ReplaceAll(this.parameterNames);
        }

        /// <summary>
        /// Read from the collection's selection on every access, so Save writes into whichever item
        /// is selected at that moment.
        /// </summary>
        public PortfolioManager.DatabaseModel.Formula.IncludeObject IncludeObject => this.includes.SelectedItem();

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (this.contentLoaded)
            {
                return;
            }
            this.contentLoaded = true;
            System.Uri resourceLocator = new System.Uri(@"/PortfolioManager;component/editors/editincludeobject.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocator);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        internal global::System.Delegate BindHandlerForInclude(global::System.Type delegateType, string handler)
        {
            global::System.Type type = delegateType;
            IncludeEditorWindow editor = this;
            string methodName = handler;
            System.Delegate d = global::System.Delegate.CreateDelegate(type, editor, methodName);
            return d;
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.FormulaEditor = ((CodeEditorView)(target));
                    return;
                case 2:
                    this.CancelButton = ((global::System.Windows.Controls.Button)(target));
                    this.CancelButton.Click += new System.Windows.RoutedEventHandler((object o, System.Windows.RoutedEventArgs e) => { this.Close(); });
                    return;
                case 3:
                    this.SaveButton = ((global::System.Windows.Controls.Button)(target));
                    this.SaveButton.Click += new System.Windows.RoutedEventHandler((object o, System.Windows.RoutedEventArgs e) =>
                    {
                        // The edited code is copied into the object before validation so the
                        // validator checks the new text. If validation fails, the object still
                        // holds the edited code while the window stays open.
                        this.IncludeObject.Code = this.FormulaEditor.Code;
                        // Validation receives the sibling includes as well as the edited one, so
                        // rules that compare includes see the current set.
                        PortfolioManager.Validation.Validator.DatabaseModel.Formula.IncludeObjectValidator validator = new PortfolioManager.Validation.Validator.DatabaseModel.Formula.IncludeObjectValidator(this.includes.GetChildren(), this.IncludeObject);
                        if (!validator.Errors.HasErrors)
                        {
                            Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                            this.Close();
                            return;
                        }
                        ValidationHelpers.ShowValidationErrors(this, validator.Errors);
                    });
                    return;
                default:
                    this.contentLoaded = true;
                    return;
            }
        }
    }
}
