/*
 * Converts a JSON scalar for one-way WPF display. String tokens are passed through a format
 * string, JSON null tokens become a fixed text, and other scalar types pass through unchanged.
 */
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors.Settings;
using PortfolioManager.Core;
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace Views
{
    public sealed class JsonValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A C# null is rejected here, whereas a JSON null token arrives as a JValue and is
            // handled in the switch below.
            if (value == null)
            {
                throw new ArgumentNullException(StringResolver.GetString(-997532707));
            }

            Newtonsoft.Json.Linq.JValue v = value as Newtonsoft.Json.Linq.JValue;

            // Only JValue scalars are accepted, so JSON objects and arrays throw here.
            if (v == null)
            {
                throw new Exception(StringResolver.GetString(-997532819));
            }

            switch (v.Type)
            {
                case Newtonsoft.Json.Linq.JTokenType.String:
                    return String.Format(StringResolver.GetString(-997532714), v.Value);
                case Newtonsoft.Json.Linq.JTokenType.Null:
                    return StringResolver.GetString(-997532734);
                default:
                    // Numbers, booleans and dates return the original JValue itself, not its
                    // unwrapped Value.
                    return value;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException(this.GetType().Name + StringResolver.GetString(-997533024));
        }
    }
}
