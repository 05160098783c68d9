using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator.DatabaseModel;

namespace Views
{
    [ViewName("NewMarketTradingHoursPeriod")]
    public sealed class MarketTradingHoursPeriodWindow : SessionWindowBase, IComponentConnector
    {
        private readonly IObjectRepository<PortfolioManager.DatabaseModel.MarketTradingHoursPeriodObject> repository;

        private readonly PortfolioManager.DatabaseModel.MarketTradingHoursPeriodObject marketTradingHoursPeriodObject;

        internal Button cancelButton;

        internal Button saveButton;

        private bool contentLoaded;

        public MarketTradingHoursPeriodWindow(ViewContext2 viewContext, IObjectRepository<PortfolioManager.DatabaseModel.MarketTradingHoursPeriodObject> repository):base(viewContext, repository.GetUnitOfWorkProvider())
        {
            this.repository=repository;
            this.marketTradingHoursPeriodObject=repository.CreateObject<PortfolioManager.DatabaseModel.MarketTradingHoursPeriodObject>(Array.Empty<object>());
            this.InitializeComponent();
        }

        public PortfolioManager.DatabaseModel.MarketTradingHoursPeriodObject MarketTradingHoursPeriodObject
        {
            get
            {
                return this.marketTradingHoursPeriodObject;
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
            Uri resourceLocator=new Uri(StringResolver.GetString(-997617722), UriKind.Relative);
            Application.LoadComponent(this, resourceLocator);
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        internal Delegate CreateEventHandler(Type delegateType, string handler)
        {
            return   Delegate.CreateDelegate(delegateType, this, handler);
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode]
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
                        MarketTradingHoursPeriodObjectValidator marketTradingHoursPeriodObjectValidator=new MarketTradingHoursPeriodObjectValidator(this.MarketTradingHoursPeriodObject);
                        if (!marketTradingHoursPeriodObjectValidator.Errors.HasErrors)
                        {
                            Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                            base.Close();
                        }
                        else
                        {
                            ValidationHelpers.ShowValidationErrors(this, marketTradingHoursPeriodObjectValidator.Errors);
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
