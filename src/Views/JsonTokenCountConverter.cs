/*
 * Turns a bound JSON token into a display string holding a child count. Arrays count their direct
 * elements, and properties count the children of their value. Null, a non-token value or any other
 * token type throws. The converter only works one way.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace Views {
    public sealed class JsonTokenCountConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value == null) {
                throw new ArgumentNullException(StringResolver.GetString(-997532816));
            }
            // A soft cast, so a non-token value becomes null and falls into the throw below rather
            // than causing an invalid cast.
            var token = value as JToken;

            if (token == null) {
                throw new Exception(StringResolver.GetString(-997532819));
            }

            switch (token.Type) {
                case JTokenType.Array:
                    return string.Format(StringResolver.GetString(-997469178), token.Children().Count());
                case JTokenType.Property:
                    // A property's only child is its value, so this counts the value's members.
                    // For example, a property whose value is an object with three members yields
                    // 3.
                    return string.Format(StringResolver.GetString(-997532863), token.Children().FirstOrDefault().Children().Count());
                default:
                    throw new Exception(StringResolver.GetString(-997532865));
            }
        }

        /// <summary>
        /// Any binding that writes back through this converter fails here.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException(GetType().Name + StringResolver.GetString(-997533024));
        }
    }
}
