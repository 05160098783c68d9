/*
 * Binding converter that shows how many elements a sequence holds, giving 0 for null; it is
 * one-way, so ConvertBack always throws.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Data;

namespace Views
{
	public sealed class ElementCountConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
			{
				return 0;
			}
			// A non-null value that is not IEnumerable makes this cast throw.
			return CollectionExtensions.CountElements((IEnumerable)value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new Exception(StringResolver.GetString(-997586533));
		}
	}
}
