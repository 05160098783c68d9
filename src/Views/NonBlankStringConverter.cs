using System;
using System.Windows.Data;
using System.Globalization;

namespace Views
{
    /// <summary>
    /// One-way converter for bindings that need a flag for text with content.
    /// </summary>
    public sealed class NonBlankStringConverter : IValueConverter
    {
        /// <summary>
        /// Evaluates whether a string holds any character other than white space.
        /// </summary>
        /// <returns>True if the string is neither null, empty nor made of white space only, otherwise false.</returns>
        public object Convert(object inValue, Type inType, object inParameter, CultureInfo inCulture) =>
            !string.IsNullOrWhiteSpace(inValue as string);

        /// <summary>
        /// Conversion back has no meaning, so a two-way binding throws here.
        /// </summary>
        public object ConvertBack(object inValue, Type inType, object inParameter, CultureInfo inCulture) =>
            throw new Exception("StringNullOrWhitespaceToBoolConverter is a one way data bind to boolean.");
    }
}
