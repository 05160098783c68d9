/*
 * Converts a bound object into the return value of a public method with no parameters, named by
 * the converter parameter; converting back always throws.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;

namespace Views
{
	public sealed class InvokeMethodConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			string text = parameter as string;
			// A null value or a parameter that is not a string gives UnsetValue, so the binding
			// falls back to its fallback value.
			if (value == null || text == null)
			{
				return DependencyProperty.UnsetValue;
			}
			// For example, the parameter "ToString" finds value.ToString() and returns its result.
			MethodInfo method = value.GetType().GetMethod(text, new Type[0]);
			if (null == method)
			{
				return DependencyProperty.UnsetValue;
			}
			return method.Invoke(value, new object[0]);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException(GetType().Name + StringResolver.GetString(-997533024));
		}
	}
}
