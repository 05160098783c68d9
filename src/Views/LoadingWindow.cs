using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Views
{
    /// <summary>
    /// Small borderless window shown while another window is being built; it shows the current
    /// LoadingMessage.
    /// </summary>
    public sealed class LoadingWindow : LoadingIndicatorBase
    {
        private string loadingMessage;

        public LoadingWindow()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;

            var text = new TextBlock { Margin = new Thickness(24) };
            text.SetBinding(TextBlock.TextProperty, new Binding(nameof(LoadingMessage)) { Source = this });
            Content = text;
        }

        public string LoadingMessage
        {
            get { return loadingMessage; }
            set { SetProperty(ref loadingMessage, value, nameof(LoadingMessage)); }
        }
    }
}
