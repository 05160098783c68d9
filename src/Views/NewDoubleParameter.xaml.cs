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
        private readonly IObjectRepository<ParameterObject> _parameterResolver;

        private readonly DoubleParameterObject _parameterObject;

        public NewDoubleParameter(ViewContext2 context, IObjectRepository<ParameterObject> parameterResolver)
            : base(context, parameterResolver.GetUnitOfWorkProvider())
        {
            _parameterResolver = parameterResolver;
            _parameterObject   = parameterResolver.CreateObject<DoubleParameterObject>();
            InitializeComponent();
        }

        public DoubleParameterObject ParameterObject => _parameterObject;

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            var validator = new ParameterObjectValidator(_parameterResolver.DatabaseModelObjectCollection, ParameterObject);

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
