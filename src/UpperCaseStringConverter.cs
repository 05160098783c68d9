/*
 * XPO converter that stores values as invariant upper-case strings and passes null through. Values
 * come back exactly as stored, so the original casing is lost.
 */
using System;
using DevExpress.Xpo.Metadata;

public sealed class UpperCaseStringConverter : ValueConverter
{
    public override object ConvertToStorageType(object value) {
        if (value == null)
            return null;
        return value.ToString().ToUpperInvariant();
    }

    public override object ConvertFromStorageType(object value) {
        return value;
    }

    public override Type StorageType => typeof(string);
}
