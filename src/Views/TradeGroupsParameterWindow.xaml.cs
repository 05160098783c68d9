/*
 * A dialog for editing the trade-group parameter currently selected in a shared parameter
 * collection. On OK the edited object is validated against the collection's children, and the
 * session's unit of work is committed and the window closed only when no errors are found;
 * otherwise the errors are shown and the window stays open. Cancel only closes the window.
 */
using System.Windows;
using PortfolioManager.DatabaseModel.Formula;
using DevExpress.Xpf.Core;
using PortfolioManager.DatabaseModel;
using System.Windows.Controls;
using PortfolioManager.Validation.Validator.DatabaseModel.Formula;

namespace Views
{
    [ViewName("EditTradeGroupParameter")]
    public sealed partial class TradeGroupsParameterWindow : SessionWindowBase
    {
        private readonly IObjectCollection<ParameterObject, ParameterObject> _ParameterObjects;

        public TradeGroupsParameterObject ParameterObject
        {
            // The edited object is read from the collection's selection on every access; a
            // selection of any other type makes the cast throw.
            get => (TradeGroupsParameterObject)_ParameterObjects.SelectedItem();
        }

        public TradeGroupsParameterWindow(ViewContext2 context, IObjectCollection<ParameterObject, ParameterObject> parameterObjects) : base(context, parameterObjects.GetUnitOfWorkProvider())
        {
            _ParameterObjects = parameterObjects;

            InitializeComponent();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // The validator is given every child of the collection together with the edited
            // object.
            var validator = new ParameterObjectValidator(_ParameterObjects.GetChildren(), ParameterObject);

            if (!validator.Errors.HasErrors)
            {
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
