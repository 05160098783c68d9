using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Validation.Validator.DatabaseModel.Formula;

namespace Views
{
    [ViewName("EditTradeGroupUnionParameter")]
    public sealed class EditTradeGroupUnionParameterWindow : SessionWindowBase, IComponentConnector
    {
        private readonly IObjectCollection<ParameterObject, ParameterObject> parameterObjects;
        internal Button CloseButton;
        internal Button SaveButton;
        private bool _contentLoaded;

        public EditTradeGroupUnionParameterWindow(ViewContext2 context, IObjectCollection<ParameterObject, ParameterObject> parameters)
            : base(context, parameters.GetUnitOfWorkProvider())
        {
            parameterObjects = parameters;
            InitializeComponent();
        }

        public TradeGroupUnionParameterObject ParameterObject
        {
            get
            {
                return (TradeGroupUnionParameterObject)parameterObjects.SelectedItem();
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Uri resourceLocater = new Uri(StringResolver.GetString(-997562826), UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        internal Delegate CreateDelegateForHandler(Type delegateType, string handler)
        {
            return Delegate.CreateDelegate(delegateType, this, handler);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
            case 1:
                CloseButton = ((Button)(target));
                CloseButton.Click += 
                    (object sender, RoutedEventArgs e) => Close();
                break;
            case 2:
                SaveButton = ((Button)(target));
                SaveButton.Click += 
                    (object sender, RoutedEventArgs e) => 
                    { ParameterObjectValidator validator = new ParameterObjectValidator(parameterObjects.GetChildren(), ParameterObject);
                    if (!validator.Errors.HasErrors)
                    {
                        Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                        Close();
                    }
                    else
                    {
                        ValidationHelpers.ShowValidationErrors(this, validator.Errors);
                    } 
                    }; 
                break;
            default:
                _contentLoaded = true;
                break;
            }
        }
    }
}
