/*
 * Hosts the application settings dialog by passing the window itself to its view model, binding to
 * that view model, and exposing the window's Dispatcher and Close through IDispatcherHost.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Threading;
using PortfolioManager.DatabaseModel;
#pragma warning disable 1591
namespace Views
{
    [SuppressMessage( "ReSharper", "UnusedMember.Global" )]
    [ViewName( "EditAppSettings" )]
    public sealed partial class AppSettingsWindow : LoggingWindowBase, SettingsDialogModel, IDispatcherHost
    {
        private readonly AppSettingsViewModel _viewModel;

        public AppSettingsWindow()
        {
            InitializeComponent();
            // The view model is built before DataContext is set, so bindings resolve against it.
            _viewModel = new AppSettingsViewModel( this );
            DataContext = GetViewModel();
        }

        public AppSettingsViewModel GetViewModel() => _viewModel;

        Dispatcher IDispatcherHost.Dispatcher => Dispatcher;

        void IDispatcherHost.Close()
        {
            Close();
        }
    }
}
