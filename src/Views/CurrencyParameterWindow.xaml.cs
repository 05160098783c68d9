/*
 * Dialog for creating a currency parameter. The constructor creates a new CurrencyParameterObject
 * in the given repository, under a session built from that repository's unit-of-work provider, and
 * the form edits it through ParameterObject. Save validates the object against the repository's
 * existing collection. It commits the session's unit of work only when no errors are found;
 * otherwise it shows the errors and leaves the window open.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Validation.Validator.DatabaseModel.Formula;
#pragma warning disable 1591
namespace Views
{
    [SuppressMessage( "ReSharper", "UnusedMember.Global" )]
    [ViewName( "NewCurrencyParameter" )]
    public sealed partial class CurrencyParameterWindow : SessionWindowBase
    {
        private readonly IObjectRepository<ParameterObject> _parentCollection;
        private readonly CurrencyParameterObject _currencyParameter;

        public CurrencyParameterWindow( ViewContext2 parentWindow, IObjectRepository<ParameterObject> databaseModelCollection )
            : base( parentWindow, databaseModelCollection.GetUnitOfWorkProvider() )
        {
            _parentCollection = databaseModelCollection;
            _currencyParameter = databaseModelCollection.CreateObject<CurrencyParameterObject>();

            InitializeComponent();
        }

        public CurrencyParameterObject ParameterObject => _currencyParameter;

        private void CancelButton_OnClick( object sender, RoutedEventArgs e )
        {
            Close();
        }

        private void SaveButton_OnClick( object sender, RoutedEventArgs e )
        {
            var validator = new ParameterObjectValidator( _parentCollection.DatabaseModelObjectCollection, ParameterObject );
            if ( !validator.Errors.HasErrors )
            {
                // The commit runs before Close, so if the commit call throws, the window stays
                // open.
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
                Close();
                return;
            }

            ValidationHelpers.ShowValidationErrors( this, validator.Errors );
        }
    }
}
