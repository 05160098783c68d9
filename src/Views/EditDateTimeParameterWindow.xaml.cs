/*
 * Backs a window for editing the date-time parameter that is currently selected in a parameter
 * collection. The OK handler checks that parameter against the collection's children. If there are
 * errors, it shows them and leaves the window open. Otherwise it commits the session's unit of
 * work and closes. Cancel closes without committing.
 */
namespace Views
{
    using System.Windows;

    using PortfolioManager.DatabaseModel.Formula;
    using PortfolioManager.Validation.Validator.DatabaseModel.Formula;

    /// <summary>
    ///     DateTimeParameterEditor.xaml 的交互逻辑
    /// </summary>
    [ViewName("EditDateTimeParameter")]
    public sealed partial class DateTimeParameterEditor : SessionWindowBase
    {
        private readonly IObjectCollection<ParameterObject, ParameterObject> parameters;

        public DateTimeParameterEditor(ViewContext2 context, IObjectCollection<ParameterObject, ParameterObject> collection) : base(context, collection.GetUnitOfWorkProvider())
        {
            this.parameters = collection;
            this.InitializeComponent();
        }

        public DateTimeParameterObject ParameterObject
        {
            get
            {
                // The selected item must be a DateTimeParameterObject or this cast throws, and it
                // is read anew on each access, so a changed selection changes what OK validates.
                return (DateTimeParameterObject)this.parameters.SelectedItem();
            }
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            var validator = new ParameterObjectValidator(this.parameters.GetChildren(), this.ParameterObject);
            if (validator.Errors.HasErrors)
            {
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
            }
            else
            {
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                this.Close();
            }
        }
    }
}
