/*
 * Merges up to five WPF styles into a single style that XAML can bind to through MergedStyle.
 * Setting any of Style1 to Style5 runs StyleChanged, which calls MergeStyles on the owning
 * instance. MergeStyles skips the null slots, builds a fresh Style whose TargetType comes from the
 * first slot that is set, and passes each set slot, in slot order, to StyleExtensions.MergeStyle
 * with that new style. The class derives from Freezable, so it has to supply CreateInstanceCore.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PortfolioManager.UI.AttachedProperty
{
    public class CompoundStyle : Freezable
    {
        /// <summary>
        /// Each of the five slots has the same callback, so a change to any one of them rebuilds
        /// the whole merged result.
        /// </summary>
        public static readonly DependencyProperty Style1Property = DependencyProperty.Register("Style1", typeof(Style), typeof(CompoundStyle), new PropertyMetadata(new PropertyChangedCallback(StyleChanged)));
        public static readonly DependencyProperty Style2Property = DependencyProperty.Register("Style2", typeof(Style), typeof(CompoundStyle), new PropertyMetadata(new PropertyChangedCallback(StyleChanged)));
        public static readonly DependencyProperty Style3Property = DependencyProperty.Register("Style3", typeof(Style), typeof(CompoundStyle), new PropertyMetadata(new PropertyChangedCallback(StyleChanged)));
        public static readonly DependencyProperty Style4Property = DependencyProperty.Register("Style4", typeof(Style), typeof(CompoundStyle), new PropertyMetadata(new PropertyChangedCallback(StyleChanged)));
        public static readonly DependencyProperty Style5Property = DependencyProperty.Register("Style5", typeof(Style), typeof(CompoundStyle), new PropertyMetadata(new PropertyChangedCallback(StyleChanged)));

        /// <summary>
        /// No callback here, so MergedStyle is only written by MergeStyles or by outside code.
        /// </summary>
        public static readonly DependencyProperty MergedStyleProperty = DependencyProperty.Register("MergedStyle", typeof(Style), typeof(CompoundStyle));

        protected override Freezable CreateInstanceCore()
        {
            return new CompoundStyle();
        }

        public Style Style1
        {
            get { return (Style)GetValue(Style1Property); }
            set { SetValue(Style1Property, value); }
        }

        public Style Style2
        {
            get { return (Style)GetValue(Style2Property); }
            set { SetValue(Style2Property, value); }
        }

        public Style Style3
        {
            get { return (Style)GetValue(Style3Property); }
            set { SetValue(Style3Property, value); }
        }

        public Style Style4
        {
            get { return (Style)GetValue(Style4Property); }
            set { SetValue(Style4Property, value); }
        }

        public Style Style5
        {
            get { return (Style)GetValue(Style5Property); }
            set { SetValue(Style5Property, value); }
        }

        public Style MergedStyle
        {
            get { return (Style)GetValue(MergedStyleProperty); }
            set { SetValue(MergedStyleProperty, value); }
        }

        private static void StyleChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            ((CompoundStyle)dependencyObject).MergeStyles();
        }

        /// <summary>
        /// Rebuilds MergedStyle from the current slots. For example, with only Style2 = A
        /// (TargetType Button) and Style4 = B, it creates new Style(typeof(Button)) and then merges
        /// A first and B second. If every slot is null, MergedStyle keeps its previous value rather
        /// than being cleared.
        /// </summary>
        private void MergeStyles()
        {
            List<Style> styles = new List<Style> { Style1, Style2, Style3, Style4, Style5 };
            IEnumerable<Style> definedStyles = styles.Where(x => x != null);

            if (definedStyles.Any())
            {
                // The TargetType of the first set slot is used as it is, even if later slots
                // target other types.
                Style style = new Style(definedStyles.First().TargetType);
                
                foreach (Style currentStyle in definedStyles)
                {
                    StyleExtensions.MergeStyle(style, currentStyle);
                }

                // A new Style instance is assigned on every rebuild, so anything bound to
                // MergedStyle receives a new object.
                MergedStyle = style;
            }
        }
    }
}
