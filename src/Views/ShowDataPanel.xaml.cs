/*
 * User control that exposes an items source, a button visibility and a command as dependency
 * properties so its markup and consumers can bind them. It forwards the click handled by
 * OnShowDataClick to ShowDataClick subscribers with the original sender and arguments.
 */
using System.Collections;
using System.Windows;
using System.Windows.Input;

namespace Views
{
	public sealed partial class ShowDataPanel : NotifyingUserControl
	{
		public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(StringResolver.GetString(-997620115), typeof(IEnumerable), typeof(ShowDataPanel));

		/// <summary>
		/// Defaults to Visible unless a binding or setter changes it.
		/// </summary>
		public static readonly DependencyProperty ShowDataButtonVisibilityProperty = DependencyProperty.Register(StringResolver.GetString(-997619651), typeof(Visibility), typeof(ShowDataPanel), new PropertyMetadata(Visibility.Visible));

		public static readonly DependencyProperty ShowDataCommandProperty = DependencyProperty.Register(StringResolver.GetString(-997619686), typeof(ICommand), typeof(ShowDataPanel));

		public ShowDataPanel()
		{
			InitializeComponent();
		}

		public event RoutedEventHandler ShowDataClick;

		public IEnumerable ItemsSource
		{
			get { return (IEnumerable)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		public Visibility ShowDataButtonVisibility
		{
			get { return (Visibility)GetValue(ShowDataButtonVisibilityProperty); }
			set { SetValue(ShowDataButtonVisibilityProperty, value); }
		}

		public ICommand ShowDataCommand
		{
			get { return (ICommand)GetValue(ShowDataCommandProperty); }
			set { SetValue(ShowDataCommandProperty, value); }
		}

		private void OnShowDataClick(object sender, RoutedEventArgs e)
		{
			// Copying the delegate to a local first prevents a subscriber removed elsewhere
			// between the null check and the call from causing a null invocation.
			var handler = ShowDataClick;
			if (handler != null)
			{
				handler(sender, e);
			}
		}
	}
}
