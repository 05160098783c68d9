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
    [ViewName("NewTradeGroupUnionsParameter")]
    public sealed class TradeGroupUnionsParameterWindow : SessionWindowBase, IComponentConnector
    {
        private readonly IObjectRepository<PortfolioManager.DatabaseModel.Formula.ParameterObject> repository;

        private readonly PortfolioManager.DatabaseModel.Formula.TradeGroupUnionsParameterObject parameterObject;

        internal Button cancelButton;

        internal Button saveButton;

        private bool contentLoaded;

        public TradeGroupUnionsParameterWindow(ViewContext2 viewContext, IObjectRepository<PortfolioManager.DatabaseModel.Formula.ParameterObject> repository):base(viewContext, repository.GetUnitOfWorkProvider())
        {
            this.repository=repository;
            this.parameterObject=repository.CreateObject<PortfolioManager.DatabaseModel.Formula.TradeGroupUnionsParameterObject>(Array.Empty<object>());
            this.InitializeComponent();
        }

        public PortfolioManager.DatabaseModel.Formula.TradeGroupUnionsParameterObject ParameterObject
        {
            get
            {
                return this.parameterObject;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if(this.contentLoaded)
            {
                return;
            }
            this.contentLoaded=true;
            Uri resourceLocator=new Uri(StringResolver.GetString(-997561443), UriKind.Relative);
            Application.LoadComponent(this, resourceLocator);
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        internal Delegate CreateEventHandler(Type delegateType, string handler)
        {
            return  Delegate.CreateDelegate(delegateType, this, handler);
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.cancelButton=(Button)target;
                    
                    this.cancelButton.Click+=new RoutedEventHandler((object sender, RoutedEventArgs e) => {
                        base.Close();
                        return;
                    }
                    );
                    return;
                case 2:
                    this.saveButton=(Button)target;
                    this.saveButton.Click+=new RoutedEventHandler((object sender, RoutedEventArgs e) => {
                        ParameterObjectValidator parameterObjectValidator=new ParameterObjectValidator(this.repository.DatabaseModelObjectCollection, this.ParameterObject);
                        if (!parameterObjectValidator.Errors.HasErrors)
                        {
                            Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                            base.Close();
                        }
                        else
                        {
                            ValidationHelpers.ShowValidationErrors(this, parameterObjectValidator.Errors);
                        }
                    }
                    );
                    return;
                default:
                    this.contentLoaded=true;
                    return;
            }
        }
    }
}
