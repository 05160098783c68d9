/*
 * Resource class with three dependency properties that markup can set or bind. They are a
 * printing-mode flag, a text-edit style and a currency. Because they are dependency properties,
 * values can come from styles, bindings or inheritance instead of plain fields.
 */
using PortfolioManager.BusinessModel;
using System.Windows;

namespace Views {

	public sealed partial class PrintingEditorResources {

		public PrintingEditorResources() {
			InitializeComponent();
		}

		public bool IsPrintingMode {
			// The cast is safe because the property is registered with type bool and a non-null
			// default.
			get => (bool) GetValue(IsPrintingModeProperty);
			set => SetValue(IsPrintingModeProperty, value);
		}

		/// <summary>
		/// Defaults to false, so printing mode is off unless it is set explicitly.
		/// </summary>
		public static readonly DependencyProperty IsPrintingModeProperty = DependencyProperty.Register("IsPrintingMode", typeof(bool), typeof(PrintingEditorResources), new PropertyMetadata(false));

		public System.Windows.Style TextEditStyle {
			get => (System.Windows.Style) GetValue(TextEditStyleProperty);
			set => SetValue(TextEditStyleProperty, value);
		}

		/// <summary>
		/// Registered without metadata, so it starts at the type's default value until a style is
		/// assigned.
		/// </summary>
		public static readonly DependencyProperty TextEditStyleProperty = DependencyProperty.Register("TextEditStyle", typeof(System.Windows.Style), typeof(PrintingEditorResources));

		public Currency Currency {
			get => (Currency) GetValue(CurrencyProperty);
			set => SetValue(CurrencyProperty, value);
		}

		/// <summary>
		/// Also registered without metadata, so there is no currency until one is set or bound.
		/// </summary>
		public static readonly DependencyProperty CurrencyProperty = DependencyProperty.Register("Currency", typeof(Currency), typeof(PrintingEditorResources));
	}
}
