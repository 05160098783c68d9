    namespace Views
    {
        using PortfolioManager.DatabaseModel.Formula;
        using PortfolioManager.Validation.Validator.DatabaseModel.Formula;

        [ViewName("NewTradeGroupUnionParameter")]
        public sealed class TradeGroupUnionParameterWindow : SessionWindowBase, System.Windows.Markup.IComponentConnector
        {
            #region Fields

            /// <summary>
            /// Represents the parameter object repository.
            /// </summary>
            private readonly IObjectRepository<ParameterObject> parameterRepository;

            /// <summary>
            /// Represents the trade group parameter object.
            /// </summary>
            private readonly TradeGroupUnionParameterObject parameterObject;

            internal System.Windows.Controls.Button cancelButton;
            internal System.Windows.Controls.Button okButton;
            private bool contentLoaded;

            #endregion

            /// <summary>
            /// Initializes a new instance of the <see cref="TradeGroupUnionParameterWindow"/> class.
            /// </summary>
            /// <param name="owner">The owner.</param>
            /// <param name="parameterRepository">The parameter object repository.</param>
            public TradeGroupUnionParameterWindow(ViewContext2 owner, IObjectRepository<ParameterObject> parameterRepository)
                : base(owner, parameterRepository.GetUnitOfWorkProvider())
            {
                this.parameterRepository = parameterRepository;
                this.parameterObject = parameterRepository.CreateObject<TradeGroupUnionParameterObject>();
                this.InitializeComponent();
            }

            /// <summary>
            /// Gets the parameter object.
            /// </summary>
            /// <value>The parameter object.</value>
            public TradeGroupUnionParameterObject ParameterObject
            {
                get
                {
                    return this.parameterObject;
                }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
            public void InitializeComponent()
            {
                if (this.contentLoaded)
                {
                    return;
                }

                this.contentLoaded = true;
                System.Uri resourceLocater = new System.Uri(StringResolver.GetString(-997561594), System.UriKind.Relative);
                System.Windows.Application.LoadComponent(this, resourceLocater);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
            internal System.Delegate CreateDelegate(System.Type delegateType, string handler)
            {
                return System.Delegate.CreateDelegate(delegateType, this, handler);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
            [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
            void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
            {
                switch (connectionId)
                {
                    case 1:
                        this.cancelButton = ((System.Windows.Controls.Button)(target));
                        this.cancelButton.Click += new System.Windows.RoutedEventHandler((s, e) => { this.Close(); });
                        return;
                    case 2:
                        this.okButton = ((System.Windows.Controls.Button)(target));
                        this.okButton.Click += new System.Windows.RoutedEventHandler((s, e) =>
                        {
                            var validator = new ParameterObjectValidator(this.parameterRepository.DatabaseModelObjectCollection, this.ParameterObject);

                            if (!validator.Errors.HasErrors)
                            {
                                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();

                                this.Close();
                            }
                            else
                            {
                                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
                            }
                        });
                        return;
                }
                this.contentLoaded = true;
            }
        }
    }
