/*
 * Lets the user pick a testing data object from the session's provider collection. OK validates
 * the selection, clears CancelClicked and closes, while Cancel just closes. Callers read
 * CancelClicked and SelectedTestingDataObject once the window has closed.
 */
namespace Views
{
    #region Using Directives
    using PortfolioManager.DatabaseModel.Formula;
    #endregion
    
    /// <summary>
    /// Interaction logic for SelectTestingDataObjectDialog.xaml
    /// </summary>
    [DialogKey("SelectTestingData")]
    public sealed partial class TestingDataSelectionDialog : SessionWindowBase
    {
        #region Constructors
        public TestingDataSelectionDialog(ViewContext2 owner)
            : base(owner, false)
        {
            // Starts true so that any close other than a validated OK, including the title-bar
            // close, reports a cancellation.
            this.CancelClicked = true;
            this.InitializeComponent();
        }
        #endregion

        #region Event handler
        private void CancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        private void OkButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // When validation fails the dialog stays open and CancelClicked stays true.
            if (!ValidationHelpers.ValidateTestingData(this, this.SelectedTestingDataObject)) return;
            this.CancelClicked = false;
            this.Close();
        }
        #endregion

        #region Properties
        public SortableBindingList<TestingDataObject> TestingDataObjects
        {
            // Fetched from the session's provider on every read, since nothing is cached here.
            get { return Session.GetTestingDataProvider().GetDataCollection().DatabaseModelObjectCollection; }
        }

        private TestingDataObject selectedTestingDataObject;
        public TestingDataObject SelectedTestingDataObject
        {
            get
            {
                return this.selectedTestingDataObject;
            }
            set
            {
                // Setting the same object again raises no PropertyChanged.
                if (this.selectedTestingDataObject == value)  return;
                this.selectedTestingDataObject = value;
                this.RaisePropertyChanged(nameof(SelectedTestingDataObject));
            }
        }

        #region CancelClicked
        private bool cancelClicked;
        /// <summary>
        /// Backed by a plain field, so changes raise no notification.
        /// </summary>
        public bool CancelClicked 
        {
            get
            {
                return this.cancelClicked;
            }
            set
            {
                this.cancelClicked = value;
            }
        }

        #endregion
        #endregion
    }
}
