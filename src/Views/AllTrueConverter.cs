/*
 * Multi-binding converter that ANDs every bool among the bound values; non-bool values are
 * skipped, so empty or all-non-bool input yields true. Conversion back throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Views
{
	public sealed class AllTrueConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			bool result = true;
			foreach (object value in values)
			{
				if (value is bool)
				{
					result &= (bool)value;
				}
			}
			return result;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new Exception(StringResolver.GetString(-997586533));
		}
	}
}
