/*
 * Presents the user list for an IUserCollectionView. It offers commands to add, edit and delete
 * users, to set or clear a user's default flag, to show currencies, and a main command that checks
 * the selected user's license before closing the view. User data comes from a UserManager the
 * constructor builds on its own SessionCommitter. Every data-changing command ends by committing
 * that manager's unit of work. Commands that need a user act on SelectedUserObject, set by the
 * view.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.Presenter.User
{
    public class UsersPresenter : ModelHolderBase<IUserCollectionView>
	{
		readonly UserManager _UserDataModel;
        readonly ICommand _CurrenciesCommand;
        readonly ICommand _MainCommand;
        readonly ICommand _EditUserCommand;
        readonly ICommand _DeleteUserCommand;
        readonly ICommand _NewUserCommand;
        readonly ICommand _MakeUserDefaultCommand;
        readonly ICommand _ClearDefaultUserCommand;
        /// <summary>
        /// Handed to the license check in the main command.
        /// </summary>
        readonly LicenseInfo _LicenseState;
		
		UserObject _SelectedUserObject;
        
        public UsersPresenter(IUserCollectionView view, LicenseInfo licenseState) : base(view)
        {
			_LicenseState = licenseState;
			// The flags are passed as given; this manager is the presenter's only store of user
			// data and the target of every commit here.
			SessionCommitter baseModel = new SessionCommitter(false);
			_UserDataModel = new UserManager(baseModel, false);

			_CurrenciesCommand = new RelayCommand(() =>
			{
				// Shows currencies only; nothing is changed or committed.
				GetModel().ShowCurrencies();
			});

            // Bound to a named method that validates the selection and checks the license before
            // closing.
            _MainCommand = new RelayCommand(SwitchEditUserCommand);

            _EditUserCommand = new RelayCommand(() =>
            {
                // Edit runs, and commits, only when ValidateRecord accepts the selection state and
                // selected user.
                if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedUserObject))
                {
                    IModelCollection<UserObject, UserObject> userSynchronizer = _UserDataModel.GetNestedUserCollection(SelectedUserObject);
                    GetModel().ShowEditUserWindow(userSynchronizer);
                    _UserDataModel.GetUnitOfWorkProvider().CommitChanges();
                }
            });

            _DeleteUserCommand = new RelayCommand(() =>
            {
                // Because && short-circuits, the user confirms only after validation; deletion and
                // commit require both to pass.
                if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedUserObject) && ValidationHelper.ConfirmAction(GetModel().GetSelectionState()))
                {
                    _UserDataModel.GetUsers().DeleteItem(SelectedUserObject);
                    _UserDataModel.GetUnitOfWorkProvider().CommitChanges();
                }
            });

            _NewUserCommand = new RelayCommand(() =>
            {
                // Commits as soon as ShowNewUserWindow returns, with no check of the window's
                // result.
                IModelHolder<UserObject> tuoSynchronizer = _UserDataModel.GetUserObjectSet();
                GetModel().ShowNewUserWindow(tuoSynchronizer);
                _UserDataModel.GetUnitOfWorkProvider().CommitChanges();
            });
            
            _MakeUserDefaultCommand = new RelayCommand(() =>
            {
                // Making a user the default or clearing the flag needs a valid selection but no
                // confirmation, and commits straight away.
                if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedUserObject))
                {
                    _UserDataModel.SetDefaultUser(SelectedUserObject);
                    _UserDataModel.GetUnitOfWorkProvider().CommitChanges();
                }
            });

            _ClearDefaultUserCommand = new RelayCommand(() => 
            { 
                if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedUserObject))
                {
                    _UserDataModel.ResetDefaultFlag(SelectedUserObject); 
                    _UserDataModel.GetUnitOfWorkProvider().CommitChanges(); 
                }
            });
        }

        public ICommand CurrenciesCommand { get { return _CurrenciesCommand; } }
        public ICommand MainCommand { get { return _MainCommand; } }
        public ICommand EditUserCommand { get { return _EditUserCommand; } }        
        public ICommand DeleteUserCommand { get { return _DeleteUserCommand; } }
        public ICommand NewUserCommand { get { return _NewUserCommand; } }
        public ICommand MakeUserDefaultCommand { get { return _MakeUserDefaultCommand; } }
        public ICommand ClearDefaultUserCommand { get { return _ClearDefaultUserCommand; } }

        private void SwitchEditUserCommand()
        {
            // The user's ID is read only after ValidateRecord returns true. The view is closed
            // only when IsUserLicensed also returns true for that ID and the license state;
            // otherwise it stays open.
            if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedUserObject))
            {
                if (GetModel().IsUserLicensed(SelectedUserObject.TypeSafeUserObjectID, _LicenseState))
                {
                    GetModel().Close();
                }
            }
        }

        public UserObject SelectedUserObject
        {
            get { return _SelectedUserObject; }
            set
            {
                // Holds the user that the selection-based commands act on.
                SetProperty(ref _SelectedUserObject, value, () => GetPropertyName(() => SelectedUserObject), new { SelectedUserObject });
            }
        }
		
		/// <summary>
		/// Fetched from the manager on each read, not stored.
		/// </summary>
		public SortableBindingList<UserObject> UserObjects { get { return _UserDataModel.GetUsers().DatabaseModelObjectCollection; } }
	}
}
