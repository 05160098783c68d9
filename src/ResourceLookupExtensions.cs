/*
 * Looks a resource key up in an element's own resources, then in each logical parent's, and
 * finally in the application's resources if no element has it.
 */
using System.Windows;

public static class ResourceLookupExtensions
{
	public static object FindResource(this FrameworkElement frameworkElement, object ressourceKey)
	{
		while (frameworkElement != null)
		{
			object obj = ResourceDictionaryExtensions.GetResourceValue(frameworkElement.Resources, ressourceKey);
			if (obj != null)
			{
				return obj;
			}
			frameworkElement = frameworkElement.Parent as FrameworkElement;
		}
		return ResourceDictionaryExtensions.GetResourceValue(Application.Current.Resources, ressourceKey);
	}
}
