/*
 * Combines three bound booleans into an enabled state: whether the parent is enabled, whether the
 * control is lockable, and whether it is unlocked.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Data;
#pragma warning disable 1591
namespace Views
{
	[SuppressMessage( "ReSharper", "UnusedMember.Global" )]
    public sealed class LockableEnabledConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Any value that is not a bool, such as an unset binding, yields false, which disables
            // the control.
            if ( !( values[0] is bool ) || !(values[1] is bool) || !(values[2] is bool))
                return false;

            var parentEnabled = (bool) values[0];
            var lockControl = (bool) values[1];
            var unLock = (bool) values[2];
            // Example: parent true, lock true, unlock false gives false; with lock false, the
            // result is just the parent value.
            if ( !lockControl )
                return parentEnabled;

            return parentEnabled & unLock;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
