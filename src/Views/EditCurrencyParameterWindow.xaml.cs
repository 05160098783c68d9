/*
 * Dialog for editing the currency parameter currently selected in a parameter collection, sharing
 * that collection's unit of work with its session. Confirm validates the selected parameter
 * against the collection's children. If there are no errors it commits the unit of work and
 * closes; otherwise it shows the errors and stays open. Cancel closes without committing.
 */
#region

using System.Windows;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Validation.Validator.DatabaseModel.Formula;

#endregion

namespace Views
{
    /// <summary>
    /// Interaction logic for EditCurrencyParameterWindow.xaml
    /// </summary>
    [ViewName("EditCurrencyParameter")]
    public sealed partial class CurrencyParameterWindow2 : SessionWindowBase
    {
        #region Fields

        /// <summary>
        /// Supplies both the edited item, which is its current selection, and the unit-of-work
        /// provider passed to the base. ParameterObject casts that selection and throws
        /// InvalidCastException if it is another parameter type.
        /// </summary>
        private readonly IObjectCollection<ParameterObject, ParameterObject> _parameterObjects;

        #endregion

        #region Properties

        /// <summary>
        /// <see cref="CurrencyParameterObject"/>
        /// </summary>
        public CurrencyParameterObject ParameterObject => (CurrencyParameterObject)_parameterObjects.SelectedItem();

        #endregion

        #region Constructors

        public CurrencyParameterWindow2(ViewContext2 portfolioManagerState, IObjectCollection<ParameterObject, ParameterObject> parameterObjects)
            : base(portfolioManagerState, parameterObjects.GetUnitOfWorkProvider())
        {
            _parameterObjects = parameterObjects;
            InitializeComponent();
        }

        #endregion

        #region Methods

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            var validator = new ParameterObjectValidator(_parameterObjects.GetChildren(), ParameterObject);
            if (!validator.Errors.HasErrors)
            {
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                Close();
                return;
            }

            ValidationHelpers.ShowValidationErrors(this, validator.Errors);
        }

        #endregion
    }
}
