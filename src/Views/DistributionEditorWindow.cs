    namespace Views
    {
        using System;

        using AvalonWizard;

        using PortfolioManager.DatabaseModel;
        using PortfolioManager.UI.Window.Income.Common;
        using PortfolioManager.Validation.Validator.DatabaseModel;

        [ViewName("EditTrustDistribution")]
        public sealed class DistributionEditorWindow : SessionWindowBase, ITrustDistributionView, IIncomeWizardContext, System.Windows.Markup.IComponentConnector
        {
            #region Constructors and Destructors

            /// <summary>
            /// Initializes a new instance of the <see cref="DistributionEditorWindow" /> class.
            /// </summary>
            /// <param name="context">The view context.</param>
            /// <param name="modelObjectSource">The source of the trust distribution object.</param>
            public DistributionEditorWindow(ViewContext2 context, IModelObjectSource<TrustDistributionObject> modelObjectSource)
                : base(context, modelObjectSource.GetUnitOfWorkProvider())
            {
                this.modelObjectSource = modelObjectSource;
                this.changeLogWriter = TrustDistributionListFactory.CreateChangeLogWriter(Session.UserObject, modelObjectSource);

                this.incomeWindowPageOneModel = new IncomeWindowPageOneModel(this);
                this.incomeWindowPageTwoModel = new IncomeWindowPageTwoModel(this, this.TrustDistributionObject.AssignedIncomeQuantityObjects, this.TrustDistributionObject.OpenShareTradeObjects);
                this.IncomeWindowPageOneModel.SelectedMarketObject = this.TrustDistributionObject.StockTickerObject?.MarketObject;

                this.InitializeComponent();
            }

            #endregion

            #region Event Handling

            /// <summary>
            /// Called when [wizard page committed].
            /// </summary>
            /// <param name="sender">The sender.</param>
            /// <param name="e">The WizardPageConfirmEventArgs.</param>
            private void OnFirstWizardPageCommit(object sender, WizardPageConfirmEventArgs e)
            {
                TrustDistributionPageHandler.ValidateTrustDistribution(this, e);
            }

            /// <summary>
            /// Handles the Finished event of the Wizard control.
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
            private void OnWizardFinished(object sender, System.Windows.RoutedEventArgs e)
            {
                var validator = new TrustDistributionObjectValidator(this.TrustDistributionObject, this.IncomeWindowPageTwoModel.AssignedIncomeQuantityModelsCache.Values);

                if (!validator.Errors.HasErrors)
                {
                    IncomeCollectionViewModel<TrustDistributionObject, TrustDistributionObject>.SyncAssignedQuantities(Session.GetSessionProvider().GetUnitOfWork(), this.TrustDistributionObject, this.IncomeWindowPageTwoModel.AssignedIncomeQuantityModelsCache.Values);

                    Session.GetSessionProvider().GetUnitOfWork().CommitChanges();

                    this.Close();
                }
                else
                {
                    ValidationHelpers.ShowValidationErrors(this, validator.Errors);
                }
            }

            #endregion

            #region Properties

            public SessionWindowBase This
            {
                get
                {
                    return this;
                }
            }

            /// <summary>
            /// Gets the database model object.
            /// </summary>
            /// <value>The database model object.</value>
            public IncomeBaseObject IncomeBaseObject
            {
                get
                {
                    return this.modelObjectSource.SelectedItem();
                }
            }

            /// <summary>
            /// Gets the database model object.
            /// </summary>
            /// <value>The database model object.</value>
            public TrustDistributionObject TrustDistributionObject
            {
                get
                {
                    return this.modelObjectSource.SelectedItem();
                }
            }

            /// <summary>
            /// Gets or sets the income window page one model.
            /// </summary>
            /// <value>The income window page one model.</value>
            public IncomeWindowPageOneModel IncomeWindowPageOneModel
            {
                get
                {
                    return this.incomeWindowPageOneModel;
                }

                set
                {
                    this.SetProperty(ref this.incomeWindowPageOneModel, value, this.GetIncomeWindowPageOneModelName, new ValueHolder<IncomeWindowPageOneModel>(this.IncomeWindowPageOneModel));
                }
            }

            /// <summary>
            /// Gets or sets the income window page two model.
            /// </summary>
            /// <value>The income window page two model.</value>
            public IncomeWindowPageTwoModel IncomeWindowPageTwoModel
            {
                get
                {
                    return this.incomeWindowPageTwoModel;
                }

                set
                {
                    this.SetProperty(ref this.incomeWindowPageTwoModel, value, this.GetIncomeWindowPageTwoModelName, new ValueHolder<IncomeWindowPageTwoModel>(this.IncomeWindowPageTwoModel));
                }
            }

            /// <summary>
            /// Gets the first wizard page.
            /// </summary>
            /// <value>The first wizard page.</value>
            public WizardPage FirstWizardPage
            {
                get
                {
                    return this.firstWizardPage;
                }
            }

            #endregion

            #region Fields

            /// <summary>
            /// Represents the source of the database model object.
            /// </summary>
            private readonly IModelObjectSource<TrustDistributionObject> modelObjectSource;

            /// <summary>
            /// Represents the change log writer of the database model object.
            /// </summary>
            private readonly ChangeLogWriter<TrustDistributionObject> changeLogWriter;

            /// <summary>
            /// Represents the income window page one model.
            /// </summary>
            private IncomeWindowPageOneModel incomeWindowPageOneModel;

            /// <summary>
            /// Represents the income window page two model.
            /// </summary>
            private IncomeWindowPageTwoModel incomeWindowPageTwoModel;
            internal AvalonWizard.WizardPage firstWizardPage;
            internal DevExpress.Xpf.Editors.ButtonEdit quantityButtonEdit;
            internal AvalonWizard.WizardPage secondWizardPage;
            internal System.Windows.Controls.Button assignQuantitiesButton;
            private bool contentLoaded;

            #endregion

            #region Explicit Interface Methods

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
            public void InitializeComponent()
            {
                if (this.contentLoaded)
                {
                    return;
                }

                this.contentLoaded = true;
                System.Uri resourceLocater = new System.Uri(StringResolver.GetString(-997557827), System.UriKind.Relative);
                System.Windows.Application.LoadComponent(this, resourceLocater);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
            internal System.Delegate CreateDelegate(System.Type delegateType, string handler)
            {
                return System.Delegate.CreateDelegate(delegateType, this, handler);
            }

            [
            System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
            [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
            void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
            {
                switch (connectionId)
                {
                    case 1:

                        ((AvalonWizard.Wizard)(target)).Finished += new System.Windows.RoutedEventHandler(this.OnWizardFinished);
                        ((AvalonWizard.Wizard)(target)).Cancelled += new System.Windows.RoutedEventHandler((o, e) => { this.Close(); });

                        return;
                    case 2:

                        this.firstWizardPage = ((AvalonWizard.WizardPage)(target));
                        this.firstWizardPage.Commit += new System.EventHandler<WizardPageConfirmEventArgs>(this.OnFirstWizardPageCommit);

                        return;
                    case 3:
                        this.quantityButtonEdit = ((DevExpress.Xpf.Editors.ButtonEdit)(target));
                        this.quantityButtonEdit.DefaultButtonClick += new System.Windows.RoutedEventHandler((s, e) => IncomeWindowHelper.UpdateQuantity(this));
                        return;
                    case 4:
                        this.secondWizardPage = ((AvalonWizard.WizardPage)(target));
                        return;
                    case 5:
                        this.assignQuantitiesButton = ((System.Windows.Controls.Button)(target));
                        this.assignQuantitiesButton.Click += new System.Windows.RoutedEventHandler((s, e) => IncomeWindowHelper.AssignQuantities(this));
                        return;
                }
                this.contentLoaded = true;
            }

            #endregion

            private string GetIncomeWindowPageOneModelName()
            {
                return this.GetPropertyName(() => this.IncomeWindowPageOneModel);
            }

            private string GetIncomeWindowPageTwoModelName()
            {
                return this.GetPropertyName(() => this.IncomeWindowPageTwoModel);
            }
        }
    }
