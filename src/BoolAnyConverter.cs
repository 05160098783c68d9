/*
 * Multi-binding converter that returns true when any bound value is a Boolean true and skips
 * non-Boolean values; converting back gives the same value to every source.
 */
using System;
using System.Windows.Data;

public sealed class BoolAnyConverter : IMultiValueConverter {
	public object Convert( object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
		foreach (var bValue in values) {
			if (!(bValue is Boolean))
				continue;
			if ((Boolean)bValue)
				return true;
		}
		return false;
	}

	public object[] ConvertBack( object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) {
		var result = new object[targetTypes.Length];
		for (int i = 0; i < result.Length; i++) result[i] = value;
		return result;
	}
}
