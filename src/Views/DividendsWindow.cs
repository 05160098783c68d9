using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using PortfolioManager.DatabaseModel;

namespace Views
{
    [ViewName("Dividends")]
    public sealed class DividendsWindow : SessionWindowBase, IComponentConnector
    {
        private DividendObject selectedDividendObject;
        internal Button AddButton;
        internal Button DeleteButton;
        internal Button ShowDetailsButton;
        internal Button EditButton;
        internal Button CloseButton;
        private bool _contentLoaded;

        public DividendsWindow(ViewContext2 context)
            : base(context, true)
        {
            InitializeComponent();
        }

        private void add(object sender, RoutedEventArgs e)
        {
            AddDividendContext context = new AddDividendContext();
            context.owner = this;
            context.dividendObjectQuery = Session.GetDividendQueryFactory().GetIncomeObjectSet();
            DialogHelper.ShowOwnedDialog(new Func<Window>(context.CreateWindow), this);
            Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
        }

        private void delete(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateDividend(this, SelectedDividendObject))
            if (ValidationHelpers.ConfirmYesNo(this))
            {
                DividendQueryFactory.CreateChangeLogWriter(Session.UserObject, Session.GetDividendQueryFactory().GetIncomes());
                Session.GetDividendQueryFactory().GetIncomes().DeleteItem(SelectedDividendObject);
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
            }
        }

        private void edit(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateDividend(this, SelectedDividendObject))
            {
                DialogHelper.ShowOwnedDialog(delegate
                {
                    return new DividendPayoutWindow(PortfolioManagerState, SelectedDividendObject.TypeSafeDividendObjectID);
                }, this);
            }
        }

        private void close(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public SortableBindingList<DividendObject> DividendObjects
        {
            get
            {
                return Session.GetDividendQueryFactory().GetIncomes().DatabaseModelObjectCollection;
            }
        }

        public  DividendObject SelectedDividendObject
        {
            get
            {
                return selectedDividendObject;
            }
            set
            {
                SetProperty<DividendObject, DividendSelection<DividendObject>> (ref selectedDividendObject, value, () => selectedDividendObjectPropertyName(), new DividendSelection<DividendObject>(SelectedDividendObject));
            }
        }

        private Window createEditDividendWindow()
        {
            return new EditDividendWindow(PortfolioManagerState, Session.GetDividendQueryFactory().GetNestedIncomeCollection(SelectedDividendObject));
        }

        private string selectedDividendObjectPropertyName()
        {
            return GetPropertyName(() => SelectedDividendObject);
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
            Uri resourceLocater = new Uri(StringResolver.GetString(-997558127), UriKind.Relative);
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
                AddButton = ((Button)(target));
                AddButton.Click += new RoutedEventHandler(add);
                break;
            case 2:
                DeleteButton = ((Button)(target));
                DeleteButton.Click += new RoutedEventHandler(delete);
                break;
            case 3:
                ShowDetailsButton = ((Button)(target));
                ShowDetailsButton.Click += 
                    (object sender, RoutedEventArgs e) => { if (ValidationHelpers.ValidateDividend(this, SelectedDividendObject)) 
                    { DialogHelper.ShowOwnedDialog(new Func<Window>(createEditDividendWindow), this);
                    Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                    } };
                break;
            case 4:
                EditButton = ((Button)(target));
                EditButton.Click += new RoutedEventHandler(edit);
                break;
            case 5:
                CloseButton = ((Button)(target));
                CloseButton.Click += new RoutedEventHandler(close);
                break;
            default:
                _contentLoaded = true;
                break;
            }
        }

        private sealed class AddDividendContext
        {
            public IModelHolder<DividendObject> dividendObjectQuery;
            public DividendsWindow owner;

            internal Window CreateWindow()
            {
                return new DividendWizardWindow(owner.PortfolioManagerState, dividendObjectQuery);
            }
        }
    }
}
