/*
 * Window that takes a JSON string, wraps it in a JsonTokenCommand that has this window as its
 * host, and uses that object as its data context.
 */
using System.Windows;
using System.Windows.Controls;

namespace Views
{
    [ViewName("JsonViewer")]
    public partial class JsonViewerWindow : LoggingWindowBase, IViewHost, IDispatcherHost
    {
        private readonly JsonTokenCommand _mToolViewModel;

        public JsonViewerWindow(string jObject)
        {
            InitializeComponent();
            _mToolViewModel = new JsonTokenCommand(this, jObject);
            DataContext = GetViewModel();
        }

        public JsonTokenCommand GetViewModel()
        {
            return _mToolViewModel;
        }
        
    }
}
