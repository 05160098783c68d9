using System;

public sealed class NullAwareTypeConverter : CsvHelper.TypeConversion.DefaultTypeConverter
{
    private readonly string[] nullValues;
    private readonly Type targetType;
    private readonly Type underlyingType;
    private readonly CsvHelper.TypeConversion.ITypeConverter innerConverter;

    public NullAwareTypeConverter(Type type, params string[] nullValues)
    {
        targetType = type;
        this.nullValues = nullValues;
        underlyingType = Nullable.GetUnderlyingType(type);
        // Only Nullable<T> types are accepted. Any other type has no underlying type and is
        // rejected here.
        if (UnderlyingType() == null)
            throw new ArgumentException(StringResolver.GetString(-997612137));
        innerConverter = new CsvHelper.TypeConversion.TypeConverterCache().GetConverter(UnderlyingType());
    }

    public Type TargetType()
    {
        return targetType;
    }

    public Type UnderlyingType()
    {
        return underlyingType;
    }

    public CsvHelper.TypeConversion.ITypeConverter InnerConverter()
    {
        return innerConverter;
    }

    public override object ConvertFromString(string text, CsvHelper.IReaderRow row, CsvHelper.Configuration.MemberMapData memberMapData)
    {
        // Null, an empty string, or an exact case-sensitive match with one of the configured
        // markers all read as null. Any other text is parsed by the underlying type's converter.
        if (string.IsNullOrEmpty(text))
            return null;
        foreach (string nullValue in nullValues)
        {
            if (nullValue == text)
                return null;
        }
        return InnerConverter().ConvertFromString(text, row, memberMapData);
    }

    /// <summary>
    /// Writing goes straight to the underlying converter, so a null value is written in whatever
    /// way that converter writes it, never as one of the markers.
    /// </summary>
    public override string ConvertToString(object value, CsvHelper.IWriterRow row, CsvHelper.Configuration.MemberMapData memberMapData) => InnerConverter().ConvertToString(value, row, memberMapData);

    public bool CanConvertFrom(Type type) => type == typeof(string);
}
