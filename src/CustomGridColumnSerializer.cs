using System;
using System.Xml;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Reads and writes one custom grid column with its formula as XML, with a Version attribute on the
/// element the caller opened.
/// </summary>
public sealed class CustomGridColumnSerializer : ObjectXmlSerializer
{
    private readonly CustomGridColumnObject _customGridColumnObject;

    public static Version FormatVersion = new Version(1, 0);

    public CustomGridColumnSerializer(LazyDataContext dataContext)
        : base(dataContext)
    {
        _customGridColumnObject = new CustomGridColumnObject(dataContext.GetSessionProvider().GetUnitOfWork());
    }

    public CustomGridColumnSerializer(LazyDataContext dataContext, CustomGridColumnObject customGridColumnObject)
        : base(dataContext)
    {
        _customGridColumnObject = customGridColumnObject;
    }

    public CustomGridColumnObject CustomGridColumnObject => _customGridColumnObject;

    public override void ReadXml(XmlReader reader)
    {
        reader.MoveToContent();
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        ReadVersion(reader, FormatVersion);
        reader.ReadStartElement();
        while (reader.IsStartElement())
        {
            switch (reader.Name)
            {
                case nameof(CustomGridColumnObject.Name):
                    CustomGridColumnObject.Name = reader.ReadElementContentAsString();
                    break;
                case nameof(CustomGridColumnObject.Description):
                    CustomGridColumnObject.Description = reader.ReadElementContentAsString();
                    break;
                case nameof(CustomGridColumnObject.Order):
                    CustomGridColumnObject.Order = reader.ReadElementContentAsInt();
                    break;
                case nameof(CustomGridColumnObject.IsEnabled):
                    CustomGridColumnObject.IsEnabled = reader.ReadElementContentAsBoolean();
                    break;
                case nameof(CustomGridColumnObject.ColumnFormatType):
                    if (XmlHelper.TryReadEnumElement(reader, out ColumnFormatType columnFormatType))
                    {
                        CustomGridColumnObject.ColumnFormatType = columnFormatType;
                    }
                    break;
                case nameof(CustomGridColumnObject.ColumnValueType):
                    if (XmlHelper.TryReadEnumElement(reader, out ColumnValueType columnValueType))
                    {
                        CustomGridColumnObject.ColumnValueType = columnValueType;
                    }
                    break;
                case nameof(CustomGridColumnObject.FormulaObject):
                    CustomGridColumnObject.FormulaObject = ReadFormulaObject(reader);
                    break;
                default:
                    throw XmlHelper.CreateSyntaxException(reader);
            }
        }

        reader.ReadEndElement();
    }

    public override void WriteXml(XmlWriter writer)
    {
        writer.WriteAttributeString(@"Version", FormatVersion.ToString());
        writer.WriteElementString(nameof(CustomGridColumnObject.Name), CustomGridColumnObject.Name);
        writer.WriteElementString(nameof(CustomGridColumnObject.Description), CustomGridColumnObject.Description);
        writer.WriteStartElement(nameof(CustomGridColumnObject.Order));
        writer.WriteValue(CustomGridColumnObject.Order);
        writer.WriteEndElement();
        writer.WriteStartElement(nameof(CustomGridColumnObject.IsEnabled));
        writer.WriteValue(CustomGridColumnObject.IsEnabled);
        writer.WriteEndElement();
        writer.WriteElementString(nameof(CustomGridColumnObject.ColumnFormatType), CustomGridColumnObject.ColumnFormatType.ToString());
        writer.WriteElementString(nameof(CustomGridColumnObject.ColumnValueType), CustomGridColumnObject.ColumnValueType.ToString());
        WriteFormulaObject(writer, nameof(CustomGridColumnObject.FormulaObject), CustomGridColumnObject.FormulaObject);
    }
}
