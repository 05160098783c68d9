// Stand-in for DevExpress.Xpf.Bars (DevExpress WPF bars and menus: BarManager, Bar, bar items
// and their links, ToolBarControl). Written from the program's callers and .xaml files only.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using DevExpress.Xpf.Editors.Settings;

namespace DevExpress.Xpf.Bars
{
    /// <summary>Holds the bar items of a window and the bars that show their links; its content is the window's body.</summary>
    public class BarManager : ContentControl
    {
        readonly ObservableCollection<BarItem> items = new ObservableCollection<BarItem>();
        readonly ObservableCollection<Bar> bars = new ObservableCollection<Bar>();

        public ObservableCollection<BarItem> Items { get { return items; } }
        public ObservableCollection<Bar> Bars { get { return bars; } }
    }

    /// <summary>A tool bar: links to items, and items written straight into it.</summary>
    [ContentProperty("Items")]
    public class Bar : FrameworkContentElement
    {
        readonly ObservableCollection<BarItemLinkBase> itemLinks = new ObservableCollection<BarItemLinkBase>();
        readonly ObservableCollection<BarItem> items = new ObservableCollection<BarItem>();

        public string Caption { get; set; }
        /// <summary>A DevExpress.Utils.DefaultBoolean value.</summary>
        public object UseWholeRow { get; set; }
        public BarDockInfo DockInfo { get; set; }
        public ObservableCollection<BarItemLinkBase> ItemLinks { get { return itemLinks; } }
        public ObservableCollection<BarItem> Items { get { return items; } }
    }

    public enum BarContainerType
    {
        Top
    }

    /// <summary>Where a bar is docked.</summary>
    public class BarDockInfo
    {
        public BarContainerType ContainerType { get; set; }
        public int Row { get; set; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : RoutedEventArgs
    {
    }

    /// <summary>A command item; links to it are what bars and menus show.</summary>
    public abstract class BarItem : FrameworkContentElement
    {
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(object), typeof(BarItem));
        public static readonly DependencyProperty GlyphProperty =
            DependencyProperty.Register("Glyph", typeof(ImageSource), typeof(BarItem));

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public ImageSource Glyph
        {
            get { return (ImageSource)GetValue(GlyphProperty); }
            set { SetValue(GlyphProperty, value); }
        }

        /// <summary>Raised by a click in the UI, which this stand-in does not draw.</summary>
        public event ItemClickEventHandler ItemClick;

        public virtual BarItemLink CreateLink()
        {
            return new BarItemLink { Item = this };
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarCheckItem : BarItem
    {
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool?), typeof(BarCheckItem),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool? IsChecked
        {
            get { return (bool?)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }
    }

    public class BarStaticItem : BarItem
    {
    }

    /// <summary>An item holding an editor whose value binds through <see cref="EditValueProperty"/>.</summary>
    public class BarEditItem : BarItem
    {
        public static readonly DependencyProperty EditValueProperty =
            DependencyProperty.Register("EditValue", typeof(object), typeof(BarEditItem));

        public object EditValue
        {
            get { return GetValue(EditValueProperty); }
            set { SetValue(EditValueProperty, value); }
        }

        public BaseEditSettings EditSettings { get; set; }
    }

    /// <summary>A submenu: an item with links of its own.</summary>
    public class BarSubItem : BarItem
    {
        readonly ObservableCollection<BarItemLinkBase> itemLinks = new ObservableCollection<BarItemLinkBase>();

        public ObservableCollection<BarItemLinkBase> ItemLinks { get { return itemLinks; } }
    }

    public abstract class BarItemLinkBase : FrameworkContentElement
    {
    }

    /// <summary>A link to an item, given directly or by the item's name.</summary>
    public class BarItemLink : BarItemLinkBase
    {
        public BarItem Item { get; set; }
        public string BarItemName { get; set; }
    }

    public class BarButtonItemLink : BarItemLink
    {
    }

    public class BarStaticItemLink : BarItemLink
    {
    }

    public class BarCheckItemLink : BarItemLink
    {
    }

    public class BarItemLinkSeparator : BarItemLinkBase
    {
    }

    /// <summary>A tool bar placed in a layout; items are written straight into it.</summary>
    [ContentProperty("Items")]
    public class ToolBarControl : Control
    {
        readonly ObservableCollection<BarItem> items = new ObservableCollection<BarItem>();

        public ObservableCollection<BarItem> Items { get { return items; } }
    }
}
