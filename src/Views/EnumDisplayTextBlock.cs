/*
 * Shows an enum value as text: whenever the bound EnumValue changes, the display text and tooltip
 * are looked up through EnumDisplayCache and copied onto the TextBlock.
 */
using System.Windows;
using System.Windows.Controls;
namespace Views
{
	public sealed class EnumDisplayTextBlock : TextBlock
	{
		public static readonly DependencyProperty EnumValueProperty =
			DependencyProperty.Register("EnumValue",
										typeof(System.Enum),
										typeof(EnumDisplayTextBlock),
										new FrameworkPropertyMetadata(null, OnEnumValueChange));

		public System.Enum EnumValue
		{
			get { return (System.Enum)GetValue(EnumValueProperty); }
			set { SetValue(EnumValueProperty, value); }
		}

		private static void OnEnumValueChange(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			EnumDisplayTextBlock textbox = (EnumDisplayTextBlock)o;

			// A null value leaves the previous Text and ToolTip in place rather than clearing
			// them.
			if (textbox.EnumValue != null)
			{
				EnumDisplayInfo attribute = EnumDisplayCache.GetEnumDisplay(textbox.EnumValue);

				textbox.Text = attribute.Display;
				textbox.ToolTip = attribute.Description;
			}
		}
	}
}
