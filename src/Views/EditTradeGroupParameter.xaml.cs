/*
 * Dialog for editing the parameter that is currently selected in a parameter collection. On OK,
 * the selected item is validated against the collection's children. If validation passes, the
 * session's unit of work is committed and the window closes; otherwise the errors are shown and
 * the window stays open. Cancel closes the window without committing.
 */
using DevExpress.Xpf.Core;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Validation.Validator.DatabaseModel.Formula;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Views
{
    /// <summary>
    /// Interaction logic for EditTradeGroupParameter.xaml
    /// </summary>
    [ViewName("EditTradeGroupParameter")]
    public sealed partial class EditTradeGroupParameter : SessionWindowBase
    {
        private readonly IObjectCollection<ParameterObject, ParameterObject> _parameters;

        public EditTradeGroupParameter(ViewContext2 context, IObjectCollection<ParameterObject, ParameterObject> parameters)
            : base(context, parameters.GetUnitOfWorkProvider())
        {
            _parameters = parameters;
            InitializeComponent();
        }

        /// <summary>
        /// This is a direct cast on every access: a selected item of another ParameterObject type
        /// throws InvalidCastException, and a null selection yields null.
        /// </summary>
        public TradeGroupParameterObject ParameterObject => (TradeGroupParameterObject)_parameters.SelectedItem();

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            var validator = new ParameterObjectValidator(_parameters.GetChildren(), ParameterObject);

            // The commit happens only on a clean validation, so an invalid edit is never written;
            // the dialog stays open so the user can correct it.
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
