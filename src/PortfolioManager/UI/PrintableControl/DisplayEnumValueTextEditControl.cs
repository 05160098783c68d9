/*
 * A DevExpress TextEdit that shows an enum value as text. Whenever EnumValue changes to a value
 * that is not null, the control looks up its display entry in EnumDisplayCache, writes the display
 * text to Text and puts the description in the tooltip.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Editors;


namespace PortfolioManager.UI.PrintableControl
{
    public sealed class DisplayEnumValueTextEditControl : TextEdit
    {
        /// <summary>
        /// The default is null, so the callback does not run until a value is actually set.
        /// </summary>
        public static readonly DependencyProperty EnumValueProperty = DependencyProperty.Register("EnumValue", typeof(Enum), typeof(DisplayEnumValueTextEditControl), new FrameworkPropertyMetadata(null, OnEnumValueChanged));

        #region Property

        public Enum EnumValue
        {
            get { return (Enum)GetValue(EnumValueProperty); }
            set { SetValue(EnumValueProperty, value); }
        }
        #endregion

        #region Event Handler

        private static void OnEnumValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var displayEnumValueTextEditControl = (DisplayEnumValueTextEditControl)d;

            // When the value becomes null, Text and ToolTip keep whatever they showed for the
            // previous value.
            if (displayEnumValueTextEditControl.EnumValue != null)
            {
                var displayValue = EnumDisplayCache.GetEnumDisplay(displayEnumValueTextEditControl.EnumValue);

                displayEnumValueTextEditControl.Text = displayValue.Display;
                displayEnumValueTextEditControl.ToolTip = displayValue.Description;
            }
        }
        #endregion
    }
}
