/*
 * Hands each forward conversion to an engine from ManifestResourceProvider, which runs against a
 * resource stream with a fixed entry string; converting back always throws.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Data;

namespace Views
{
	public sealed class ScriptedConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The engine gets the converter itself, followed by all four Convert arguments in
			// their declared order.
			return ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "(laiIOcYci", new object[] { this, value, targetType, parameter, culture });
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new Exception(StringResolver.GetString(-997586533));
		}
	}
}
