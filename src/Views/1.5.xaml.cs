using System;
using System.Windows;
using System.Windows.Controls;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Validation.Validator.DatabaseModel.Formula;


namespace Views
{
    [ViewName("EditDoubleParameter")]
    public sealed class EditDoubleParameterWindow : SessionWindowBase, global::System.Windows.Markup.IComponentConnector
    {
        private readonly IObjectCollection<ParameterObject, ParameterObject> _parameters;
        internal global::System.Windows.Controls.Button CancelButton;
        internal global::System.Windows.Controls.Button SaveButton;
        private bool _contentLoaded;

        public EditDoubleParameterWindow(ViewContext2 viewContext, IObjectCollection<ParameterObject, ParameterObject> parameters)
            : base(viewContext, parameters.GetUnitOfWorkProvider())
        {
            // The collection must be assigned before InitializeComponent, because bindings in the
            // XAML may read ParameterObject while loading.
            _parameters = parameters;
            InitializeComponent();
        }

        public DoubleParameterObject ParameterObject
        {
            get
            {
                // The cast throws if the selected item is not a DoubleParameterObject. A null
                // selection gives null.
                return (DoubleParameterObject)_parameters.SelectedItem();
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            global::System.Uri resourceLocater = new global::System.Uri("/PortfolioManager;component/ui/userControls/wizards/formulaeditor/editparameter/ed" +
                    "itdoubleparameter.xaml", global::System.UriKind.Relative);
            global::System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal global::System.Delegate CreateEventDelegate(global::System.Type delegateType, string handler)
        {
            return global::System.Delegate.CreateDelegate(delegateType, this, handler);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.CancelButton = ((global::System.Windows.Controls.Button)(target));
                    // Cancel closes without calling Commit.
                    this.CancelButton.Click += new System.Windows.RoutedEventHandler((sender, e) =>
                    {
                        Close();
                    });
                    return;
                case 2:
                    this.SaveButton = ((global::System.Windows.Controls.Button)(target));
                    this.SaveButton.Click += new System.Windows.RoutedEventHandler((sender, e) =>
                    {
                        // The selected parameter is validated against the collection's children,
                        // not on its own.
                        var validator = new ParameterObjectValidator(_parameters.GetChildren(), ParameterObject);
                        if (!validator.Errors.HasErrors)
                        {
                            // Commit runs only when validation finds no errors. The window closes
                            // only after a successful commit.
                            Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                            Close();
                        }
                        else
                        {
                            // On errors the window stays open, so the user can correct the value
                            // and save again.
                            ValidationHelpers.ShowValidationErrors(this, validator.Errors);
                        }
                    });
                    return;
            }
            this._contentLoaded = true;
        }
    }
}
