/*
 * A window that creates a new IncludeObject through the repository and lets the user edit its
 * code. When the user clicks OK, the session's unit of work is committed only if
 * IncludeObjectValidator, checking against the repository's existing collection, reports no
 * errors. If there are errors, they are shown and the window stays open. When the editor loads, it
 * gets highlighting and the names passed in.
 */
using System.Collections.Generic;
using System.Windows;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Validation.Validator.DatabaseModel.Formula;

namespace Views
{
    [ViewName("NewInclude")]
    public partial class NewInclude : SessionWindowBase
    {
        public IncludeObject IncludeObject { get; }

        private readonly IObjectRepository<IncludeObject> _includes;
        private readonly IEnumerable<string> _names;

        public NewInclude(ViewContext2 owner, IObjectRepository<IncludeObject> includes, IEnumerable<string> names) : base(owner, includes.GetUnitOfWorkProvider())
        {
            this._names = names;
            this._includes = includes;
            IncludeObject = includes.CreateObject<IncludeObject>();
            InitializeComponent();
        }

        private void DefaultCompilationUnit_OnLoaded(object sender, RoutedEventArgs e)
        {
            FormulaWindowBinder.ConfigureEditorHighlighting(TimerScriptName);
            // Highlighting is configured first, and then its word list is filled with the names
            // given to the constructor.
            TimerScriptName.ParametersDocumentColorizingTransformer.GetHighlightWords().ReplaceAll(_names);
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The editor's text is copied into the object before validation, so the validator
            // checks the code the user currently sees.
            IncludeObject.Code = TimerScriptName.Code;
            var validator = new IncludeObjectValidator(_includes.DatabaseModelObjectCollection, IncludeObject);
            if (!validator.Errors.HasErrors)
            {
                // The session is saved only when validation passes; Cancel leaves the object as
                // created and unsaved.
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                Close();
            }
            else
            {
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
            }
        }
    }
}
