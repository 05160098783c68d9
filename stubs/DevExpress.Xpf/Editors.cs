// Stand-in for DevExpress.Xpf.Editors, DevExpress.Xpf.Editors.Settings and the namespaces
// DevExpress.Xpf.Editors.Validation(.Native) (DevExpress WPF editors: text, button and combo box
// editors, their settings objects, SearchControl). Written from the program's callers and .xaml
// files only.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DevExpress.Xpf.Editors
{
    /// <summary>An editor of one value.</summary>
    public abstract class BaseEdit : Control
    {
        public static readonly DependencyProperty EditValueProperty =
            DependencyProperty.Register("EditValue", typeof(object), typeof(BaseEdit),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public object EditValue
        {
            get { return GetValue(EditValueProperty); }
            set { SetValue(EditValueProperty, value); }
        }
    }

    /// <summary>An editor that shows its value as text.</summary>
    public abstract class TextEditBase : BaseEdit
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(TextEditBase),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }

    public class TextEdit : TextEditBase
    {
    }

    /// <summary>A text editor with buttons beside the text; the default one raises <see cref="DefaultButtonClick"/>.</summary>
    public class ButtonEdit : TextEdit
    {
        readonly ObservableCollection<ButtonInfo> buttons = new ObservableCollection<ButtonInfo>();

        public bool IsTextEditable { get; set; } = true;
        public ObservableCollection<ButtonInfo> Buttons { get { return buttons; } }

        /// <summary>Raised by a click on the default button in the UI, which this stand-in does not draw.</summary>
        public event RoutedEventHandler DefaultButtonClick;
    }

    /// <summary>A button of a <see cref="ButtonEdit"/>.</summary>
    public class ButtonInfo : FrameworkContentElement
    {
        /// <summary>Raised by a click in the UI, which this stand-in does not draw.</summary>
        public event RoutedEventHandler Click;
    }

    public class ProcessNewValueEventArgs : EventArgs
    {
        public ProcessNewValueEventArgs(string displayText)
        {
            DisplayText = displayText;
        }

        public string DisplayText { get; private set; }
        public bool Handled { get; set; }
    }

    public delegate void ProcessNewValueEventHandler(DependencyObject sender, ProcessNewValueEventArgs e);

    /// <summary>An editor that picks its value from a list; text not in the list raises <see cref="ProcessNewValue"/>.</summary>
    public abstract class LookUpEditBase : ButtonEdit
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(object), typeof(LookUpEditBase));

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public string DisplayMember { get; set; }

        /// <summary>Raised when the user enters text that no item shows, which this stand-in does not take.</summary>
        public event ProcessNewValueEventHandler ProcessNewValue;
    }

    public class ComboBoxEdit : LookUpEditBase
    {
    }

    /// <summary>A search box.</summary>
    public class SearchControl : Control
    {
    }

    /// <summary>A list of items; with <see cref="SelectionMode"/> Multiple, its value is the list of the selected items' values.</summary>
    public class ListBoxEdit : BaseEdit
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(object), typeof(ListBoxEdit));

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        public SelectionMode SelectionMode { get; set; }
    }
}

namespace DevExpress.Xpf.Editors.Settings
{
    /// <summary>Settings of an editor placed in a grid cell or bar item.</summary>
    public abstract class BaseEditSettings : DependencyObject
    {
    }

    public class TextEditSettings : BaseEditSettings
    {
    }

    public class CheckEditSettings : BaseEditSettings
    {
    }

    public class DateEditSettings : TextEditSettings
    {
        public string Mask { get; set; }
        public bool MaskUseAsDisplayFormat { get; set; }
    }

    public class ComboBoxEditSettings : TextEditSettings
    {
        public bool IsTextEditable { get; set; } = true;
        public object ItemsSource { get; set; }
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        public ControlTemplate EditNonEditableTemplate { get; set; }
        public DataTemplate ItemTemplate { get; set; }
    }
}

namespace DevExpress.Xpf.Editors.Validation
{
    /// <summary>The program imports this namespace but takes nothing from it.</summary>
    public static class ValidationNamespace
    {
    }
}

namespace DevExpress.Xpf.Editors.Validation.Native
{
    /// <summary>The program imports this namespace but takes nothing from it.</summary>
    public static class ValidationNativeNamespace
    {
    }
}
