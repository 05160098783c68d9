/*
 * A window for creating a watch list parameter. The constructor creates a new parameter object
 * through the repository and gives the repository's unit-of-work provider to the session base. OK
 * validates the object against the repository's database model objects. With no errors, it commits
 * the session's unit of work and closes. Otherwise it shows the errors and the window stays open.
 */
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Validation.Validator.DatabaseModel.Formula;
using System.Windows;
using System.Windows.Controls;

namespace Views
{
    [ViewName("NewWatchListParameter")]
    public sealed partial class WatchListParameterWindow : SessionWindowBase
    {
        private readonly IObjectRepository<ParameterObject> parameterObjectCollection;
        private readonly WatchListParameterObject parameterObject;

        public WatchListParameterWindow(ViewContext2 context, IObjectRepository<ParameterObject> parameterObjectCollection) : base(context, parameterObjectCollection.GetUnitOfWorkProvider())
        {
            this.parameterObjectCollection = parameterObjectCollection;
            // This runs before InitializeComponent, so ParameterObject is already set when the
            // markup loads.
            parameterObject = parameterObjectCollection.CreateObject<WatchListParameterObject>();
            InitializeComponent();
        }

        public WatchListParameterObject ParameterObject => parameterObject;

        /// <summary>
        /// Closes without committing.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            ParameterObjectValidator validator = new ParameterObjectValidator(parameterObjectCollection.DatabaseModelObjectCollection, ParameterObject);

            if (!validator.Errors.HasErrors)
            {
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                Close();
            }
            else
            {
                // The window stays open so the user can correct the values and press OK again.
                ValidationHelpers.ShowValidationErrors(this, validator.Errors);
            }
        }
    }
}
