using System.Globalization;
using System.Windows.Data;

public sealed partial class ForwardingValueConverter : IValueConverter {
    /// <summary>
    /// Forwards the bound value unchanged.
    /// </summary>
    public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture) {
        return value;
    }

    /// <summary>
    /// One-way converter: any two-way binding that writes back through it throws.
    /// </summary>
    public object ConvertBack(object value, System.Type targetType, object parameter,
                              CultureInfo culture) {
        throw new System.Exception("Cannot converted back");
    }
}
