/*
 * Edits the stock ticker currently selected in a source, exposing the session's currencies for
 * binding; saving validates the ticker, then commits the session's unit of work and closes, or
 * shows the errors and keeps the window open.
 */
using System.Windows;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator.DatabaseModel;

namespace Views
{
    /// <summary>
    /// Interaction logic for EditStockTickerViewModelCommand.xaml
    /// </summary>
    [ViewName("EditStockTicker")]
    public sealed partial class StockTickerEditWindow : SessionWindowBase
    {
        private readonly IModelObjectSource<StockTickerObject> _source;
        private readonly ChangeLogWriter<StockTickerObject> _changeLogWriter;
        /// <summary>
        /// Reads the source's selection on every access rather than caching it.
        /// </summary>
        public StockTickerObject StockTickerObject => _source.SelectedItem();
        public StockTickerEditWindow(ViewContext2 context, IModelObjectSource<StockTickerObject> source) : base(context, source.GetUnitOfWorkProvider())
        {
            _source = source;
            _changeLogWriter = TickerRepository.CreateChangeLogWriter<StockTickerObject>(Session.UserObject, source);
            InitializeComponent();
        }

        public SortableBindingList<CurrencyObject> CurrencyObjects => Session.GetCurrencySource().GetCurrencyHolder().DatabaseModelObjectCollection;

        private void _cancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without committing anything.
            Close();
        }

        private void _save_Click(object sender, RoutedEventArgs e)
        {
            
            var validator = new StockTickerObjectValidator(this.StockTickerObject, true);
            if (!validator.Errors.HasErrors)
            {
                // Commits through the session provider's unit of work, not the provider taken from
                // the source in the constructor.
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                Close();
            }
            else
            {
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
            }
        }
        
    }
}
