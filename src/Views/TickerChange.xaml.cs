/*
 * A window for moving trades from one ticker to another as of an effective date. It binds to a
 * TickerChangeModel and to the session's ticker list. OK runs validation, then either saves and
 * closes or shows the errors and stays open. Cancel closes without saving.
 */
using System.Windows;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.Window.Trade.Adjustment.TickerChange;
using PortfolioManager.Validation.Validator.UI.Window.Trade.Adjustment.TickerChange;

namespace Views
{
    [ViewName("TickerChange")]
    public sealed partial class TickerChange : SessionWindowBase
    {
        public TickerChange(ViewContext2 viewContext) : base(viewContext, false)
        {
            // Created before InitializeComponent so bindings evaluated while the XAML loads see
            // the model; the property raises no change notification.
            _tickerChangeModel = new TickerChangeModel();
            InitializeComponent();
        }

        /// <summary>
        /// Queries the session's ticker repository on every read; nothing is cached here.
        /// </summary>
        public SortableBindingList<TickerBaseObject> TickerBaseObjects { get { return Session.GetTickerRepository().GetTickers().DatabaseModelObjectCollection; } }

        public TickerChangeModel TickerChangeModel => _tickerChangeModel;

        private readonly TickerChangeModel _tickerChangeModel;

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            var validator = new TickerChangeModelValidator(TickerChangeModel);
            if (!validator.Errors.HasErrors)
            {
                SaveTradeAdjustmentModel(Session.UserObject.TypeSafeUserObjectID, TickerChangeModel);
                Close();
            }
            else
            {
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
            }
        }

        /// <summary>
        /// Open and closed trades are updated by two separate calls, open first. If neither flag is
        /// set, nothing is written, yet OK still closes the window.
        /// </summary>
        private static void SaveTradeAdjustmentModel(ModelKey<UserObject> userObjectID, TickerChangeModel tickerChangeModel)
        {
            if (tickerChangeModel.IncludeOpenTrades)
            {
                OpenTradeQueryBuilder.AssignTickerToOpenTrades(userObjectID, tickerChangeModel.SelectedFromTickerBaseObject, tickerChangeModel.SelectedToTickerBaseObject, tickerChangeModel.EffectiveDateTime,
                    tickerChangeModel.ApplyToAllUsers);
            }
            if (tickerChangeModel.IncludeClosedTrades)
            {
                CloseTradesRepository.AssignTickerToCloseTrades(userObjectID, tickerChangeModel.SelectedFromTickerBaseObject,
                    tickerChangeModel.SelectedToTickerBaseObject, tickerChangeModel.EffectiveDateTime,
                    tickerChangeModel.ApplyToAllUsers);
            }
        }
    }
}
