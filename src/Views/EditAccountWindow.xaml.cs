using PortfolioManager.DatabaseModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;


namespace Views
{
    /// <summary>
    /// Interaction logic for EditAccountWindow.xaml
    /// </summary>
    [ViewName("EditAccount")]
    public sealed partial class EditAccountWindow : WindowLauncher, IValidatable, IAccountEntity, ICollectionView, IDispatcherHost
    {
        #region Variables

        /// <summary>
        /// The view model.
        /// </summary>
        readonly AccountDataSource viewModel;

        #endregion


        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="EditAccountWindow"/> class.
        /// </summary>
        /// <param name="state"></param>
        /// <param name="account"></param>
        public EditAccountWindow(ViewContext2 state, IModelObjectSource<AccountObject> account)
        {
            this.InitializeComponent();

            // The view model is given this window so it can reach the dispatcher and close it
            // through the host interface.
            this.viewModel = new AccountDataSource(this, state, account);
            // Set after the view model exists so bindings never see a null context.
            this.DataContext = this.GetViewModel();
        }

        #endregion


        #region Functions

        /// <summary>
        /// Gets the view model of the window.
        /// </summary>
        public AccountDataSource GetViewModel() => this.viewModel;

        /// <summary>
        /// Gets the dispatcher of the window.
        /// </summary>
        Dispatcher IDispatcherHost.Dispatcher
        {
            // Explicit implementation forwards to the dispatcher the window already owns.
            get { return this.Dispatcher; }
        }

        /// <summary>
        /// Closes the window.
        /// </summary>
        void IDispatcherHost.Close()
        {
            // Routes a close requested by the view model to the window's own close.
            this.Close();
        }

        #endregion
    }
}
