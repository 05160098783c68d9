// Stand-in for DevExpress.Xpf.Docking (DevExpress WPF dock layout: DockLayoutManager, layout
// groups, document group, panels). Written from the program's callers and .xaml files only.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DevExpress.Xpf.Docking
{
    /// <summary>Hosts a tree of layout groups and panels, and groups hidden at the window's sides.</summary>
    [ContentProperty("LayoutRoot")]
    public class DockLayoutManager : Control
    {
        readonly ObservableCollection<AutoHideGroup> autoHideGroups = new ObservableCollection<AutoHideGroup>();

        public LayoutGroup LayoutRoot { get; set; }
        public ObservableCollection<AutoHideGroup> AutoHideGroups { get { return autoHideGroups; } }
    }

    /// <summary>A group of panels and groups, laid out in one direction.</summary>
    [ContentProperty("Items")]
    public class LayoutGroup : Control
    {
        readonly ObservableCollection<FrameworkElement> items = new ObservableCollection<FrameworkElement>();

        public Orientation Orientation { get; set; }
        public GridLength ItemHeight { get; set; }
        public ObservableCollection<FrameworkElement> Items { get { return items; } }
    }

    /// <summary>A group whose panels are shown as documents.</summary>
    public class DocumentGroup : LayoutGroup
    {
    }

    /// <summary>A group of panels hidden at one side of the manager.</summary>
    public class AutoHideGroup : LayoutGroup
    {
        public Dock DockType { get; set; }
    }

    /// <summary>A panel with a caption that shows one piece of content.</summary>
    public class LayoutPanel : ContentControl
    {
        public object Caption { get; set; }
        public bool ShowCloseButton { get; set; }
        public bool ShowCaptionImage { get; set; }
    }
}
