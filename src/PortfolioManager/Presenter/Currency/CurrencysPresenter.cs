/*
 * Backs a currency list with new, edit and delete commands. The presenter builds its own
 * SessionCommitter and CurrencySource, and every change goes through that source's holder and
 * unit-of-work provider. Each command ends with CommitChanges, so the edits a window makes, or a
 * deletion, are stored right away. Edit and delete act on SelectedCurrencyObject only after
 * ValidationHelper.ValidateRecord accepts it, and delete also needs the user's confirmation.
 */
namespace PortfolioManager.Presenter.Currency
{
    using System.Linq.Expressions;
    using System.Windows.Input;
    using DatabaseModel;
    using GalaSoft.MvvmLight.CommandWpf;

    public class CurrencysPresenter : ModelHolderBase<ICurrencyCollectionView>
    {
        /// <summary>
        /// This source is made in the constructor rather than passed in, so the currency list and
        /// every commit here go through this one instance.
        /// </summary>
        private readonly CurrencySource _currencySource;

        private CurrencyObject _currencyObject;
        private readonly ICommand _newCurrencyCommand;
        private readonly ICommand _editCurrencyCommand;
        private readonly ICommand _deleteCurrencyCommand;

        public CurrencysPresenter(ICurrencyCollectionView view) : base(view)
        {
            var sessionCommitter = new SessionCommitter(false);
            _currencySource = new CurrencySource(sessionCommitter, false);

            _newCurrencyCommand = new RelayCommand(() =>
            {
                // The holder goes to the view before the commit, so the dialog runs against
                // uncommitted data.
                IModelHolder<CurrencyObject> currencyHolder = _currencySource.GetCurrencyObjectSet();
                GetModel().ShowNewCurrencyWindow(currencyHolder);
                // Commits once the dialog returns, so the saved changes are stored.
                _currencySource.GetUnitOfWorkProvider().CommitChanges();
            });
            _editCurrencyCommand = new RelayCommand(() =>
            {
                // When validation fails, no window opens and nothing is committed.
                if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedCurrencyObject))
                {
                    // The edit window gets a nested collection that the source builds for the
                    // selected currency, not the currency object itself.
                    IModelCollection<CurrencyObject, CurrencyObject> editableCurrency = _currencySource.GetNestedCurrencyCollection(SelectedCurrencyObject);
                    GetModel().ShowEditCurrencyWindow(editableCurrency);
                    _currencySource.GetUnitOfWorkProvider().CommitChanges();
                }
            });
            _deleteCurrencyCommand = new RelayCommand(() =>
            {
                // ConfirmAction runs only if ValidateRecord passes; if either returns false, the
                // currency stays and no commit happens.
                if (ValidationHelper.ValidateRecord(GetModel().GetSelectionState(), SelectedCurrencyObject) &&
                    ValidationHelper.ConfirmAction(GetModel().GetSelectionState()))
                {
                    // The selected currency is deleted through the holder's DeleteItem; a commit follows
                    // right after.
                    _currencySource.GetCurrencyHolder().DeleteItem(SelectedCurrencyObject);
                    _currencySource.GetUnitOfWorkProvider().CommitChanges();
                }
            });
        }

        /// <summary>
        /// Each get reads the list from the source's holder again, so rows added or removed through
        /// that holder appear in this list.
        /// </summary>
        public SortableBindingList<CurrencyObject> CurrencyObjects => _currencySource.GetCurrencyHolder().DatabaseModelObjectCollection;

        public CurrencyObject SelectedCurrencyObject
        {
            get { return _currencyObject; }
            set
            {
                SetProperty(ref _currencyObject, value,
                    () => this.GetPropertyName(() => SelectedCurrencyObject),
                    new { SelectedCurrencyObject });
            }
        }

        public ICommand NewCurrencyCommand => _newCurrencyCommand;
        public ICommand EditCurrencyCommand => _editCurrencyCommand;
        public ICommand DeleteCurrencyCommand => _deleteCurrencyCommand;
    }
}
