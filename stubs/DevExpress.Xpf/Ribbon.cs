// Stand-in for DevExpress.Xpf.Ribbon (DevExpress WPF ribbon and ribbon status bar).
// Written from the program's .xaml files only.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DevExpress.Xpf.Bars;

namespace DevExpress.Xpf.Ribbon
{
    public enum RibbonStyle
    {
        Office2010
    }

    [ContentProperty("Categories")]
    public class RibbonControl : Control
    {
        readonly ObservableCollection<RibbonDefaultPageCategory> categories = new ObservableCollection<RibbonDefaultPageCategory>();
        readonly ObservableCollection<BarItemLinkBase> toolbarItemLinks = new ObservableCollection<BarItemLinkBase>();

        public RibbonStyle RibbonStyle { get; set; }
        public bool ShowApplicationButton { get; set; }
        public bool AllowCustomization { get; set; }
        public ObservableCollection<RibbonDefaultPageCategory> Categories { get { return categories; } }
        public ObservableCollection<BarItemLinkBase> ToolbarItemLinks { get { return toolbarItemLinks; } }
    }

    [ContentProperty("Pages")]
    public class RibbonDefaultPageCategory : FrameworkContentElement
    {
        readonly ObservableCollection<RibbonPage> pages = new ObservableCollection<RibbonPage>();

        public ObservableCollection<RibbonPage> Pages { get { return pages; } }
    }

    [ContentProperty("Groups")]
    public class RibbonPage : FrameworkContentElement
    {
        readonly ObservableCollection<RibbonPageGroup> groups = new ObservableCollection<RibbonPageGroup>();

        public string Caption { get; set; }
        public ObservableCollection<RibbonPageGroup> Groups { get { return groups; } }
    }

    [ContentProperty("ItemLinks")]
    public class RibbonPageGroup : FrameworkContentElement
    {
        readonly ObservableCollection<BarItemLinkBase> itemLinks = new ObservableCollection<BarItemLinkBase>();

        public string Caption { get; set; }
        public bool ShowCaptionButton { get; set; }
        public ObservableCollection<BarItemLinkBase> ItemLinks { get { return itemLinks; } }
    }

    public class RibbonStatusBarControl : Control
    {
        readonly ObservableCollection<BarItemLinkBase> leftItemLinks = new ObservableCollection<BarItemLinkBase>();
        readonly ObservableCollection<BarItemLinkBase> rightItemLinks = new ObservableCollection<BarItemLinkBase>();

        public ObservableCollection<BarItemLinkBase> LeftItemLinks { get { return leftItemLinks; } }
        public ObservableCollection<BarItemLinkBase> RightItemLinks { get { return rightItemLinks; } }
    }
}
