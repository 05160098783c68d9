/*
 * Maps decimal properties to byte-array storage through DecimalConverter. A null value is stored
 * as null, but a null read back from storage becomes decimal.Zero rather than null.
 */
using System;
using DevExpress.Xpo.Metadata;

public sealed class DecimalBytesConverter : ValueConverter
{
    public override object ConvertToStorageType(object value)
    {
        if (value == null)
            return null;
        return DecimalConverter.DecimalToBytes((decimal)value);
    }

    public override object ConvertFromStorageType(object value)
    {
        if (value == null)
            return decimal.Zero;
        return DecimalConverter.DecimalFromBytes((byte[])value);
    }

    public override Type StorageType
    {
        get
        {
            return typeof(byte[]);
        }
    }
}
