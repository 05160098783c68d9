/*
 * Preview window that shows a print link's document and exposes whether the watermark menu item is
 * enabled.
 */
using System.Windows;
using DevExpress.Xpf.Printing;

namespace Views
{
    /// <summary>
    /// Interaction logic for PrintWindow.xaml
    /// </summary>
    public sealed partial class PrintWindow : DevExpress.Xpf.Core.DXWindow
    {
        private readonly LinkBase _link;
        private readonly bool _isWatermark;

        public PrintWindow(bool isSettingWatermarkMenuEnabled, LinkBase link)
        {
            _link = link;
            _isWatermark = isSettingWatermarkMenuEnabled;
            InitializeComponent();
            // Binding the window to itself lets the markup read IsWatermarkBarItemEnabled.
            DataContext = this;
            documentPreviewControl.DocumentSource = _link;
            _link.CreateDocument(true);
        }

        public bool IsWatermarkBarItemEnabled => _isWatermark;
    }
}
