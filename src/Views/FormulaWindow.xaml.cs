/*
 * Subclasses AccountSelector and, in a static constructor run once per type, builds a
 * DependencyRegistry2 from the account-list and selected-account properties.
 */
using System.Windows;

namespace Views
{
	public sealed class ActiveAccountSelector : AccountSelector
	{
		private static readonly DependencyRegistry2 dependencyRegistry;

		static ActiveAccountSelector()
		{
			dependencyRegistry = new DependencyRegistry2(typeof(ActiveAccountSelector), AccountSelector.AccountObjectsProperty, new DependencyProperty[] { AccountSelector.SelectedAccountObjectProperty });
		}
	}
}
