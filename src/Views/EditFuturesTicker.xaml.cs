/*
 * Edit window for the futures ticker currently selected in the given source, which also supplies
 * the unit of work to the base window. Save validates the selected ticker. On success it commits
 * the session's unit of work and closes; otherwise it shows the errors and keeps the window open.
 * Exit closes without committing.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpo;

using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator.DatabaseModel;

namespace Views
{
    [ViewName("EditFuturesTicker")]
    public sealed partial class FuturesTickerEditWindow
    {
        private readonly IModelObjectSource<FuturesTickerObject> futuresTickerSource;
        private readonly ChangeLogWriter<FuturesTickerObject> changeLogWriter;

        public FuturesTickerEditWindow(ViewContext2 context, IModelObjectSource<FuturesTickerObject> source)
            : base(context, source.GetUnitOfWorkProvider())
        {
            this.futuresTickerSource = source;
            this.changeLogWriter = TickerRepository.CreateChangeLogWriter<FuturesTickerObject>(Session.UserObject, source);
            InitializeComponent();
        }

        /// <summary>
        /// Each read asks the source again, so validation and save act on whichever item is
        /// selected at that moment.
        /// </summary>
        public FuturesTickerObject FuturesTickerObject => this.futuresTickerSource.SelectedItem();

        private void ExitButton_Click(Object s, RoutedEventArgs e)
        {
            this.Close();
        }

        private void SaveButton_Click(Object sender, RoutedEventArgs e)
        {
            var validator = new FuturesTickerObjectValidator(this.FuturesTickerObject, true);
            if (!validator.Errors.HasErrors)
            {
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                this.Close();
            }
            else
            {
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
            }
        }
    }
}
