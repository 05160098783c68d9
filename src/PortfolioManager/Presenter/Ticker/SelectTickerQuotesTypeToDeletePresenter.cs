/*
 * Collects the ticker quote types a user picks for deletion in a dialog. CancelClicked starts true
 * and only the OK command clears it before closing, so the caller reads it after the dialog closes
 * to tell a confirm from a cancel.
 */
using PortfolioManager.TickerDataUtil;
using System.Collections.Generic;
using System.Windows.Input;

namespace PortfolioManager.Presenter.Ticker
{
   public class SelectTickerQuotesTypeToDeletePresenter : ModelHolderBase<IPresentedView>
   {
      private IList<TickerQuotesType> selectedTickerQuotesTypes;
      private bool cancelClicked;
      private readonly ICommand okCommand;
      private readonly ICommand cancelCommand;

      public SelectTickerQuotesTypeToDeletePresenter(IPresentedView view) : base(view)
      {
         // Starts as an empty list, so the selection reads as empty rather than null until the
         // view sets one.
         selectedTickerQuotesTypes = new List<TickerQuotesType>();
         // Closing through the cancel command, or any other way, leaves this true; only
         // OkCommandExecute sets it false.
         CancelClicked = true;

         okCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(OkCommandExecute);
         cancelCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(() => { GetModel().Close(); });
      }

      public IList<TickerQuotesType> SelectedTickerQuotesTypes
      {
         get { return selectedTickerQuotesTypes; }
         set
         {
            SetProperty(ref selectedTickerQuotesTypes, value, () => this.GetPropertyName(() => SelectedTickerQuotesTypes), new { SelectedTickerQuotesTypes });
         }
      }

      public bool CancelClicked
      {
         get { return cancelClicked; }
         private set { cancelClicked = value; }
      }

      public ICommand OkCommand
      {
         get { return okCommand; }
      }

      public ICommand CancelCommand
      {
         get { return cancelCommand; }
      }

      private void OkCommandExecute()
      {
         // Cleared before Close so the flag is already false when the caller checks it after the
         // dialog ends.
         CancelClicked = false;
         GetModel().Close();
      }
   }
}
