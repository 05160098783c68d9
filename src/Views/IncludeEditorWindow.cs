/*
 * Edits the code of the include currently selected in a collection. The editor opens with that
 * code and, once loaded, highlights the given parameter names. On Save it writes the text back and
 * validates it against the collection's children; it then either commits the session's unit of
 * work and closes, or shows the errors and stays open.
 */
namespace Views
{
    [ViewName(@"EditInclude")]
    public sealed partial class IncludeEditorWindow : SessionWindowBase
    {
        private readonly System.Collections.Generic.IEnumerable<string> parameterNames;
        private readonly IObjectCollection<PortfolioManager.DatabaseModel.Formula.IncludeObject, PortfolioManager.DatabaseModel.Formula.IncludeObject> includes;

        public IncludeEditorWindow(ViewContext2 context, IObjectCollection<PortfolioManager.DatabaseModel.Formula.IncludeObject, PortfolioManager.DatabaseModel.Formula.IncludeObject> includes, System.Collections.Generic.IEnumerable<string> parameterNames) : base(context, includes.GetUnitOfWorkProvider())
        {
            this.parameterNames = parameterNames;
            this.includes = includes;
            this.InitializeComponent();
            // The editor shows the include's current code, so Save without edits keeps it.
            this.FormulaEditor.Code = this.IncludeObject.Code;
        }

        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            FormulaWindowBinder.ConfigureEditorHighlighting(this.FormulaEditor);
            // Replaces the highlight word list as a whole, so only the parameter names passed to
            // the constructor are coloured.
            this.FormulaEditor.ParametersDocumentColorizingTransformer.GetHighlightWords().ReplaceAll(this.parameterNames);
        }

        /// <summary>
        /// Read from the collection again on every access, so the constructor and Save each act on
        /// whatever item is selected at that moment.
        /// </summary>
        public PortfolioManager.DatabaseModel.Formula.IncludeObject IncludeObject => this.includes.SelectedItem();

        private void OnCancelClick(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnSaveClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // The code is written to the object before validation, so on failure the object keeps
            // the edited text while the window stays open.
            this.IncludeObject.Code = this.FormulaEditor.Code;
            PortfolioManager.Validation.Validator.DatabaseModel.Formula.IncludeObjectValidator validator = new PortfolioManager.Validation.Validator.DatabaseModel.Formula.IncludeObjectValidator(this.includes.GetChildren(), this.IncludeObject);
            if (!validator.Errors.HasErrors)
            {
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                this.Close();
                return;
            }
            ValidationHelpers.ShowValidationErrors(this, validator.Errors);
        }
    }
}
