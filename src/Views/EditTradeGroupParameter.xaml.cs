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
    public sealed class EditTradeGroupParameter : SessionWindowBase, IComponentConnector
    {
        private readonly IObjectCollection<ParameterObject, ParameterObject> _parameterResolver;

        internal Button CancelButton;

        internal Button OkButton;

        private bool _contentLoaded;

        public EditTradeGroupParameter(ViewContext2 context, IObjectCollection<ParameterObject, ParameterObject> parameterResolver)
            : base(context, parameterResolver.GetUnitOfWorkProvider())
        {
            _parameterResolver = parameterResolver;
            InitializeComponent();
        }

        public TradeGroupParameterObject ParameterObject => (TradeGroupParameterObject)_parameterResolver.SelectedItem();

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            var resourceLocator = new Uri("/PortfolioManager;component/ui/dialogs/edittradegroupparameter.xaml", UriKind.Relative);
                System.Windows.Application.LoadComponent(this, resourceLocator);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        internal Delegate ResolveEventHandler(Type delegateType, string handler)
        {
            return Delegate.CreateDelegate(delegateType, this, handler);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    CancelButton = ((Button)(target));
                    CancelButton.Click += delegate
                    {
                        Close();
                    };
                    return;
                case 2:
                    OkButton = ((Button)(target));
                    OkButton.Click += delegate
                    {
                        var validator = new ParameterObjectValidator(_parameterResolver.GetChildren(), ParameterObject);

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
                    return;
            }
            _contentLoaded = true;
        }
    }
}
