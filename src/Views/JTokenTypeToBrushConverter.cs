using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;


namespace Views
{
    /// <summary>
    /// Converts a JSON value to a brush depending on its token type.
    /// </summary>
    public sealed class JTokenTypeToBrushConverter : IValueConverter
    {
        #region Functions

        /// <summary>
        /// Returns a brush for the type of the given <see cref="JValue"/>, or the value itself for other types.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value is rejected outright rather than mapped to the null-token brush below.
            if (value == null)
            {
                throw new ArgumentNullException(StringResolver.GetString(-997532737));
            }

            JValue jsonValue = value as JValue;
            // Containers such as objects and arrays are rejected here; only leaf values get a
            // colour.
            if (!(value is JValue))
            {
                throw new Exception(StringResolver.GetString(-997532819));
            }

            switch (jsonValue.Type)
            {
                case JTokenType.String:
                    // A new converter is created per call; the colour text is parsed each time the
                    // binding updates.
                    return new BrushConverter().ConvertFrom(StringResolver.GetString(-997532925));
                case JTokenType.Integer:
                case JTokenType.Float:
                    return new BrushConverter().ConvertFrom(StringResolver.GetString(-997532687));
                case JTokenType.Boolean:
                    return new BrushConverter().ConvertFrom(StringResolver.GetString(-997532689));
                case JTokenType.Null:
                    // A JSON null arrives as a JValue with the Null type, distinct from a CLR null
                    // argument.
                    return new SolidColorBrush(Colors.OrangeRed);
                default:
                    // Other leaf types such as dates return the value unchanged, not a brush.
                    return value;
            }
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; binding back from a brush to a JSON value is not possible.
            throw new NotSupportedException(GetType().Name + StringResolver.GetString(-997533024));
        }

        #endregion
    }
}
