namespace Views {
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using PortfolioManager.DatabaseModel.Formula;

    /// <summary>
    /// Creates a formula in the given repository: the user enters its name, description and code;
    /// OK checks the formula (its name and its code's syntax) and commits the repository's unit of
    /// work, Cancel closes without committing. Opened from the
    /// formulas view and from every WindowLauncher's SetFormulaList.
    /// </summary>
    [ViewName("NewFormula")]
    public sealed class NewFormulaWindow : SessionWindowBase
    {
        private readonly IObjectRepository<FormulaObject> repository;
        private readonly FormulaObject formula;
        private readonly ChangeLogWriter<FormulaObject> changeLog;

        public NewFormulaWindow(ViewContext2 context, IObjectRepository<FormulaObject> repository)
            : base(context, repository.GetUnitOfWorkProvider())
        {
            this.repository = repository;
            this.formula = repository.CreateObject<FormulaObject>(System.Array.Empty<object>());
            // The change log records the new formula under the current user, as the formulas view
            // does for its edits.
            changeLog = FormulaRepository.CreateFormulaSet(Session.UserObject, (IObjectEvents<FormulaObject>)repository);

            ShowFormula(this, formula, OkButton_Click);
        }

        /// <summary>
        /// Lays out the formula's name, description and code with OK and Cancel; used by the new
        /// and the edit formula windows.
        /// </summary>
        internal static void ShowFormula(Window window, FormulaObject formula, RoutedEventHandler okClick)
        {
            window.Width = 480;
            window.SizeToContent = SizeToContent.Height;
            window.DataContext = formula;

            var panel = new StackPanel { Margin = new Thickness(8) };
            AddField(panel, "Name", nameof(FormulaObject.Name), false);
            AddField(panel, "Description", nameof(FormulaObject.Description), false);
            AddField(panel, "Code", nameof(FormulaObject.Code), true);

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            var ok = new Button { Content = "OK", IsDefault = true, MinWidth = 75, Margin = new Thickness(4) };
            ok.Click += okClick;
            var cancel = new Button { Content = "Cancel", IsCancel = true, MinWidth = 75, Margin = new Thickness(4) };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            panel.Children.Add(buttons);
            window.Content = panel;
        }

        public FormulaObject FormulaObject => formula;

        private static void AddField(Panel panel, string caption, string path, bool multiline)
        {
            panel.Children.Add(new TextBlock { Text = caption, Margin = new Thickness(0, 4, 0, 2) });
            var box = new TextBox { AcceptsReturn = multiline, MinLines = multiline ? 8 : 1 };
            box.SetBinding(TextBox.TextProperty, new Binding(path) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            panel.Children.Add(box);
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            var validator = new PortfolioManager.Validation.Validator.DatabaseModel.Formula.FormulaObjectValidator(formula, true);
            if (validator.Errors.HasErrors)
            {
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
                return;
            }
            repository.GetUnitOfWorkProvider().GetUnitOfWork().CommitChanges();
            Close();
        }
    }

    /// <summary>
    /// Edits the selected formula of the source; OK checks it as the new formula window does and
    /// commits the source's unit of work, Cancel closes without committing.
    /// </summary>
    [ViewName("EditFormula")]
    public sealed class EditFormulaObjectWindow : SessionWindowBase
    {
        private readonly IModelObjectSource<FormulaObject> source;

        public EditFormulaObjectWindow(ViewContext2 context, IModelObjectSource<FormulaObject> source)
            : base(context, source.GetUnitOfWorkProvider())
        {
            this.source = source;
            NewFormulaWindow.ShowFormula(this, source.SelectedItem(), OkButton_Click);
        }

        public FormulaObject FormulaObject => source.SelectedItem();

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            var validator = new PortfolioManager.Validation.Validator.DatabaseModel.Formula.FormulaObjectValidator(FormulaObject, true);
            if (validator.Errors.HasErrors)
            {
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
                return;
            }
            source.GetUnitOfWorkProvider().GetUnitOfWork().CommitChanges();
            Close();
        }
    }
}
