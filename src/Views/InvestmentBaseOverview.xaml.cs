/*
 * Holds three WPF pieces. One user control exposes trading notes and another exposes a decimal
 * value with text alignment, both as dependency properties for XAML binding. A value converter
 * hands each conversion to a script engine loaded from a manifest resource.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Views
{
    public sealed partial class TradingNotesControl : NotifyingUserControl
    {
        /// <summary>
        /// Bindings set the dependency property directly, bypassing this wrapper; the cast requires
        /// an IEnumerable&lt;TradingNoteWrapper&gt; or null, which is the default since no metadata
        /// is given.
        /// </summary>
        public IEnumerable<TradingNoteWrapper> TradingNotes
        {
            get => (IEnumerable<TradingNoteWrapper>)GetValue(TradingNotesProperty); 
            set => SetValue(TradingNotesProperty, value);
        }

        // Using a DependencyProperty as the backing store for TradingNotes.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TradingNotesProperty =DependencyProperty.Register("TradingNotes", typeof(IEnumerable<TradingNoteWrapper>), typeof(TradingNotesControl));
        public TradingNotesControl()
        {
            InitializeComponent();
        }
    }
    public sealed class ScriptValueConverter : IValueConverter 
    {
        /// <summary>
        /// Each call fetches the engine and the resource stream anew. It passes this converter and
        /// all five conversion arguments in order and returns the engine's result unchanged.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) => 
            ManifestResourceProvider.GetEngine().Invoke(ManifestResourceProvider.GetResourceStream(), "mt-jkOcYci", new object[] { this, value, targetType, parameter, culture });
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new System.Exception("Not yet implemented");
    }
    public sealed partial class DecimalTextControl : NotifyingUserControl
    {
        public DecimalTextControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to TextAlignment.Left when nothing is bound or set.
        /// </summary>
        public static readonly DependencyProperty TextAlignmentProperty =DependencyProperty.Register("TextAlignment", typeof(TextAlignment), typeof(DecimalTextControl),new PropertyMetadata(TextAlignment.Left));

        public TextAlignment TextAlignment
        {
            get => (TextAlignment)GetValue(TextAlignmentProperty); 
            set => SetValue(TextAlignmentProperty, value); 
        }

        /// <summary>
        /// Registered as object so a value of any type can be bound without a conversion step; it
        /// defaults to null.
        /// </summary>
        public static readonly DependencyProperty DecimalValueProperty =DependencyProperty.Register("DecimalValue", typeof(object), typeof(DecimalTextControl));
        public object DecimalValue
        {
            get => GetValue(DecimalValueProperty); 
            set => SetValue(DecimalValueProperty, value);
        }
    }
}
