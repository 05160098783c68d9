/*
 * Shows the testing data objects in a tree, keeps the selected node in SelectedTestingDataObject,
 * and gives buttons to add, clone, remove or preview an entry. Each action goes through Session's
 * testing data provider and then commits the session unit of work. Add first asks for a domain
 * through a selection dialog. Clone, remove and preview run only when
 * ValidationHelpers.ValidateTestingData accepts the current selection.
 */
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using PortfolioManager.DatabaseModel.Formula;

namespace Views
{    
    [ViewName("TestingData")]
    public sealed partial class TestingDataWindow : SessionWindowBase
    {        
        public TestingDataWindow(ViewContext2 portfolioManagerState) : base(portfolioManagerState, false)
        {
            InitializeComponent();
        }

        /// <summary>
        /// The collection is fetched again on every read; the tree binds to it through the SessionWindowBase
        /// ancestor.
        /// </summary>
        public SortableBindingList<TestingDataObject> TestingDataObjects => Session.GetTestingDataProvider().GetDataCollection().DatabaseModelObjectCollection;

        private TestingDataObject _selectedTestingDataObject;
        public TestingDataObject SelectedTestingDataObject
        {
            get { return _selectedTestingDataObject; }
            // The getter is read before the field is assigned, so the ValueHolder carries the
            // previous selection, not the new value.
            set { this.SetProperty(ref _selectedTestingDataObject, value, () => this.GetPropertyName(() => SelectedTestingDataObject), new ValueHolder<TestingDataObject>(SelectedTestingDataObject)); }
        }
        
        private void Add(object sender, RoutedEventArgs e)
        {
            SelectDomainWindow selectionWindow;
            // Nothing is opened or committed unless the domain dialog was shown and closed with
            // OK.
            if (DialogHelper.TryShowDialog(() => new SelectDomainWindow(), out selectionWindow, this) && selectionWindow.WasOkClicked)
            {
                var repository = Session.GetTestingDataProvider().GetTestingDataObjectSet();
                DialogHelper.ShowOwnedDialog(() => new TestingDataEditWindow(PortfolioManagerState, repository, selectionWindow.SelectedDomainEntry), this);

                // The commit runs once ShowOwnedDialog returns, whatever the edit dialog's
                // outcome, because no result is checked.
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
            }
        }

        private void CloneItem(object sender, RoutedEventArgs e)
        {
            TestingDataObject clonedTestingDataObject;
            if (ValidationHelpers.ValidateTestingData(this, SelectedTestingDataObject))
            {
                IModelHolder<TestingDataObject> editEntity = Session.GetTestingDataProvider().GetTestingDataObjectSet();
                // The selected object is brought into the repository's current unit of work as a
                // nested object, and that copy, not the tree's instance, is loaded and edited.
                clonedTestingDataObject = editEntity.GetModel().CurrentUnitOfWork.GetNestedObject<TestingDataObject>(SelectedTestingDataObject);
                var targetObject = TestingDataProvider.LoadTestingData(editEntity, clonedTestingDataObject);

                // The cast throws InvalidCastException if the object set does not also implement
                // IObjectRepository<TestingDataObject>.
                DialogHelper.ShowOwnedDialog(() => new EditTestingData(PortfolioManagerState, Session.GetTestingDataProvider().GetChildTestingDataCollection((IObjectRepository<TestingDataObject>)editEntity, targetObject)), this);

                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
            }
        }

        private void Remove(object sender, RoutedEventArgs e)
        {
            // Because && short-circuits, the confirmation is asked only after validation passes,
            // and the delete and commit run only if both return true.
            if (ValidationHelpers.ValidateTestingData(this, SelectedTestingDataObject)
                && ValidationHelpers.ConfirmYesNo(this))
            {
                Session.GetTestingDataProvider().GetDataCollection().DeleteItem(SelectedTestingDataObject);
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
            }
        }

        private void Preview(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateTestingData(this, SelectedTestingDataObject))
            {
                // Preview still commits afterwards, so changes made to the nested collection in
                // this dialog are saved.
                DialogHelper.ShowOwnedDialog(() => new EditTestingData(PortfolioManagerState, Session.GetTestingDataProvider().GetNestedTestingDataCollection(SelectedTestingDataObject)), this);
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
            }
        }

        private void TestingDataTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The `as` cast yields null when the selected node is not a TestingDataObject or
            // nothing is selected, so the property becomes null and the other handlers' validation
            // receives null.
            SelectedTestingDataObject = TestingDataTree.SelectedItem as TestingDataObject;
        }
    }
}
