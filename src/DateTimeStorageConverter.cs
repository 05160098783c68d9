/*
 * Converts values to a DateTime storage type, dropping seconds and fractions on the way in and
 * passing stored values back unchanged on the way out.
 */
using System.Diagnostics;
using System.Windows;
using System;
using DevExpress.Xpo.Metadata;

/// <summary>
/// A value converter that stores DateTime values truncated to the minute.
/// </summary>
public sealed class DateTimeStorageConverter : ValueConverter
{
    public override object ConvertToStorageType(object value)
    {
        if (value != null)
        {
            // Example: 10:15:42.7 becomes 10:15:00.0; the rebuilt DateTime has Unspecified Kind,
            // and null stays null.
            DateTime dt = Convert.ToDateTime(value);
            return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, 0);
        }

        return null;
    }

    public override object ConvertFromStorageType(object value)
    {
        return value;
    }

    [Conditional("DEBUG")]
    private void CheckValue(object value)
    {
        if (value != null)
        {
            DateTime dt = Convert.ToDateTime(value);
        }
    }

    public override Type StorageType
    {
        get
        {
            return typeof(DateTime);
        }
    }
}
