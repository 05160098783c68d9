/*
 * Empty window whose layout comes entirely from its XAML.
 */
using System.Windows;

namespace Views
{
	public sealed partial class ComponentWindow
	{
		public ComponentWindow()
		{
			InitializeComponent();
		}
	}
}
