using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.TradingNote;
using PortfolioManager.Util.PropertyChangedLinker;
using PortfolioManager.Validation.Validator.DatabaseModel;

namespace Views
{
    [ViewName("NewReinvestment")]
    public sealed class NewReinvestmentWindow : SessionWindowBase, ICurrencyConversionView2, INotifyPropertyChanged, IComponentConnector
    {
        private readonly PropertyChangedLinks propertyChangedLinks;

        private readonly IObjectRepository<OpenTradeBaseObject> openTradeRepository;

        private readonly TradingNoteListProvider tradingNoteListProvider;

        private readonly OpenShareTradeObject openShareTradeObject;

        private readonly ChangeLogWriter<OpenTradeBaseObject> changeLogWriter;

        private bool isCurrencyConversionRateEnabled;

        private TradingNoteObject selectedTradingNoteObject;

        internal Button showTradingNotesButton;

        internal Button editTradingNoteButton;

        internal Button addTradingNoteButton;

        internal Button cancelButton;

        internal Button saveButton;

        private bool contentLoaded;

        public SessionWindowBase This => this;

        public OpenShareTradeObject OpenShareTradeObject => openShareTradeObject;

        public bool IsCurrencyConversionRateEnabled
        {
            get
            {
                return isCurrencyConversionRateEnabled;
            }
            set
            {
                this.SetProperty(ref isCurrencyConversionRateEnabled, value, GetIsCurrencyConversionRateEnabledName, new { IsCurrencyConversionRateEnabled });
            }
        }

        public SortableBindingList<BrokerageFormulaObject> BrokerageFormulaObjects => Session.GetBrokerageFormulaQueries().GetFormulaList().DatabaseModelObjectCollection;

        public SortableBindingList<AccountObject> ActiveAccountObjects => Session.GetAccountListModel().ActiveAccountObjects;

        public SortableBindingList<TradeGroupObject> ActiveTradeGroupObjects => Session.GetTradeGroupRepository().ActiveTradeGroupObjects;

        public IObjectRepository<TradingNoteObject> TradingNotesSession => tradingNoteListProvider.TradingNotesSession;

        public TradingNoteObject SelectedTradingNoteObject
        {
            get
            {
                return selectedTradingNoteObject;
            }
            set
            {
                this.SetProperty(ref selectedTradingNoteObject, value, GetSelectedTradingNoteObjectName, new { SelectedTradingNoteObject });
            }
        }

        public NewReinvestmentWindow(ViewContext2 context, IObjectRepository<OpenTradeBaseObject> repository) : base(context, repository.GetUnitOfWorkProvider())
        {
            openTradeRepository = repository;
            openShareTradeObject = repository.CreateObject<OpenShareTradeObject>();
            tradingNoteListProvider = new TradingNoteListProvider(Session.GetSessionProvider(), subscribeToMessages: false, OpenShareTradeObject);
            changeLogWriter = OpenTradeQueryBuilder.CreateChangeLogWriter<OpenTradeBaseObject>(Session.UserObject, repository);
            propertyChangedLinks = new PropertyChangedLinks(RaisePropertyChanged);
            WindowBinder.Initialize(propertyChangedLinks, this);
            WindowBinder.InitializeErrorHelperHelperWindow(this);
            InitializeComponent();
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            OpenShareTradeObjectValidator openShareTradeObjectValidator = new OpenShareTradeObjectValidator(OpenShareTradeObject);

            if (!openShareTradeObjectValidator.Errors.HasErrors)
            {
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();

                Close();
            }
            else
            {
                ValidationHelpers.ShowValidationErrors(this, openShareTradeObjectValidator.Errors);
            }
        }


        private void EditTradingNoteButton_Click(object sender, RoutedEventArgs e)
        {
            if (!ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject))
            {
                return;
            }

            IModelCollection<TradingNoteObject, TradingNoteObject> tradingNoteLink = tradingNoteListProvider.GetNestedTradingNoteCollection(SelectedTradingNoteObject);
            DialogHelper.ShowOwnedDialog(() => new EditTradingNoteWindow(PortfolioManagerState, tradingNoteLink), this);
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (!contentLoaded)
            {
                contentLoaded = true;
                Uri resourceLocator = new Uri(StringResolver.GetString(-997613338), UriKind.Relative);
                Application.LoadComponent(this, resourceLocator);
            }
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        internal Delegate CreateDelegate(Type delegateType, string handler)
        {
            return Delegate.CreateDelegate(delegateType, this, handler);
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    showTradingNotesButton = (Button)target;
                    showTradingNotesButton.Click += (sender, e) =>
                    {
                        IModelHolder<TradingNoteObject> tradingNotes = tradingNoteListProvider.GetTradingNoteObjectSet();
                        DialogHelper.ShowOwnedDialog(() => new TradingNoteWindow(PortfolioManagerState, tradingNotes), this);
                    };
                    break;
                case 2:
                    editTradingNoteButton = (Button)target;
                    editTradingNoteButton.Click += EditTradingNoteButton_Click;
                    break;
                case 3:
                    addTradingNoteButton = (Button)target;
                    addTradingNoteButton.Click += delegate
                    {
                        if (ValidationHelpers.ValidateTradingNote(this, SelectedTradingNoteObject) && ValidationHelpers.ConfirmYesNo(this))
                        {
                            tradingNoteListProvider.TradingNotesSession.DeleteItem(SelectedTradingNoteObject);
                        }
                    };
                    break;
                case 4:
                    cancelButton = (Button)target;
                    cancelButton.Click += delegate
                    {
                        Close();
                    };
                    break;
                case 5:
                    saveButton = (Button)target;
                    saveButton.Click += SaveButton_Click;
                    break;
                default:
                    contentLoaded = true;
                    break;
            }
        }

        private string GetIsCurrencyConversionRateEnabledName()
        {
            return this.GetPropertyName(() => IsCurrencyConversionRateEnabled);
        }

        private string GetSelectedTradingNoteObjectName()
        {
            return this.GetPropertyName(() => SelectedTradingNoteObject);
        }
    }
}
