/*
 * Lets the user pick one parameter data type and hands off to the editor dialog for that type. The
 * caller sets ParameterType before the select button is clicked. buttonSelect_Click then builds
 * the matching dialog from the shared view state and the parameter repository, shows it owned by
 * this window, and closes this window afterwards. The repository given to the constructor also
 * supplies the base class's unit-of-work provider, and every sub-dialog receives that same
 * repository.
 */
using PortfolioManager.DatabaseModel.Formula;
using System.Windows;
using System.Windows.Controls;

namespace Views
{
    /// <summary>
    /// Interaction logic for ParameterEditorWindow2.xaml
    /// </summary>
    [DialogKey("SelectParameter")]
    public sealed partial class ParameterEditorWindow2 : SessionWindowBase
    {
        /// <summary>
        /// Set once in the constructor and passed unchanged to whichever type-specific dialog
        /// buttonSelect_Click opens.
        /// </summary>
        readonly IObjectRepository<ParameterObject> _parameterObjectRepository;

        private FieldDataType _parameterType;

        /// <summary>
        /// Decides which dialog buttonSelect_Click opens. It is a plain property with no
        /// validation, so an unsupported value is caught only when the select button is clicked.
        /// </summary>
        public FieldDataType ParameterType
        {
            get { return _parameterType; }
            set { _parameterType = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ParameterEditorWindow2(ViewContext2 state, IObjectRepository<ParameterObject> parameterObjectRepository) : base (state, parameterObjectRepository.GetUnitOfWorkProvider())
        {
            _parameterObjectRepository = parameterObjectRepository;
            InitializeComponent();
        }

        /// <summary>
        /// Closes this window without opening any sub-dialog.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void buttonSelect_Click(object sender, RoutedEventArgs e)
        {
            // Each case passes ShowOwnedDialog a lambda that builds the dialog, rather than a
            // ready instance, along with this window as the owner. Every dialog gets the same two
            // arguments: the current view state and the shared repository.
            switch (ParameterType)
            {
                case FieldDataType.Double:
                    DialogHelper.ShowOwnedDialog(
                        () => new NewDoubleParameter(PortfolioManagerState, _parameterObjectRepository),
                        this);
                    break;

                case FieldDataType.Decimal:
                    DialogHelper.ShowOwnedDialog(
                        () => new DecimalParameterWindow(PortfolioManagerState, _parameterObjectRepository),
                        this);
                    break;

                // Integer is the one case whose dialog, ParameterObjectDialog, is not named after
                // its data type, so look for it under that name when changing integer parameters.
                case FieldDataType.Integer:
                    DialogHelper.ShowOwnedDialog(
                        () => new ParameterObjectDialog(PortfolioManagerState, _parameterObjectRepository),
                        this);
                    break;

                case FieldDataType.String:
                    DialogHelper.ShowOwnedDialog(
                        () => new StringParameterDialog(PortfolioManagerState, _parameterObjectRepository),
                        this);
                    break;

                case FieldDataType.DateTime:
                    DialogHelper.ShowOwnedDialog(
                        () => new DateTimeParameterWindow(PortfolioManagerState, _parameterObjectRepository),
                        this);
                    break;

                case FieldDataType.Bool:
                    DialogHelper.ShowOwnedDialog(
                        () => new BoolParameterWindow2(PortfolioManagerState, _parameterObjectRepository),
                        this);
                    break;

                case FieldDataType.Account:
                    DialogHelper.ShowOwnedDialog(
                        () => new AccountParameterWindow(PortfolioManagerState, _parameterObjectRepository),
                        this);
                    break;

                case FieldDataType.WatchList:
                    DialogHelper.ShowOwnedDialog(
                        () => new WatchListParameterWindow(PortfolioManagerState, _parameterObjectRepository),
                        this);
                    break;

                case FieldDataType.TradeGroup:
                    DialogHelper.ShowOwnedDialog(
                        () => new NewTradeGroupParameterWindow(PortfolioManagerState, _parameterObjectRepository),
                        this);
                    break;

                // The plural TradeGroups and TradeGroupUnions values each have their own dialogs,
                // separate from the singular TradeGroup and TradeGroupUnion cases.
                case FieldDataType.TradeGroups:
                    DialogHelper.ShowOwnedDialog(
                        () => new TradeGroupsParameterDialog(PortfolioManagerState, _parameterObjectRepository),
                        this);
                    break;

                case FieldDataType.TradeGroupUnion:
                    DialogHelper.ShowOwnedDialog(
                        () => new TradeGroupUnionParameterWindow(PortfolioManagerState, _parameterObjectRepository),
                        this);
                    break;

                case FieldDataType.TradeGroupUnions:
                    DialogHelper.ShowOwnedDialog(
                        () => new TradeGroupUnionsParameterWindow(PortfolioManagerState, _parameterObjectRepository),
                        this);
                    break;

                case FieldDataType.Currency:
                    DialogHelper.ShowOwnedDialog(
                        () => new CurrencyParameterWindow(PortfolioManagerState, _parameterObjectRepository),
                        this);
                    break;

                case FieldDataType.Ticker:
                    DialogHelper.ShowOwnedDialog(
                        () => new TickerParameterWindow(PortfolioManagerState, _parameterObjectRepository),
                        this);
                    break;

                // Any FieldDataType member not listed above throws here with a resolved message.
                // The throw skips the Close call below, so this window stays open.
                default:
                    throw new InvalidEnumException(ParameterType, StringResolver.GetString(-997561997));
            }

            // Reached only after a matching case has called ShowOwnedDialog, so this window closes
            // once that call returns.
            this.Close();
        }
    }
}
