/*
 * Dialog that creates a new DoubleParameterObject when it is constructed and lets the user fill it
 * in. On OK, the object is validated against the whole repository collection. If validation
 * passes, the session's unit of work is committed and the window closes; otherwise the errors are
 * shown and the dialog stays open. Cancel closes the window without a commit.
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
    /// Interaction logic for NewDoubleParameter.xaml
    /// </summary>
    [ViewName("NewDoubleParameter")]
    public sealed partial class NewDoubleParameter : SessionWindowBase
    {
        private readonly IObjectRepository<ParameterObject> _parameters;

        private readonly DoubleParameterObject _parameterObject;

        public NewDoubleParameter(ViewContext2 context, IObjectRepository<ParameterObject> parameters)
            : base(context, parameters.GetUnitOfWorkProvider())
        {
            _parameters = parameters;
            // The object is created before InitializeComponent, so it already exists when the XAML
            // content is loaded.
            _parameterObject   = parameters.CreateObject<DoubleParameterObject>();
            InitializeComponent();
        }

        public DoubleParameterObject ParameterObject => _parameterObject;

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Validation runs against the repository's full collection, not a child list, so the
            // new object is checked alongside every existing parameter.
            var validator = new ParameterObjectValidator(_parameters.DatabaseModelObjectCollection, ParameterObject);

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
