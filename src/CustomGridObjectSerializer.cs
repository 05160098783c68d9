/*
 * Reads and writes a custom grid and its columns as XML on top of ObjectXmlSerializer. ReadXml
 * checks the version, then takes child elements by name in any order and fills the held grid
 * object. For each column element it uses a CustomGridColumnSerializer built from the same model
 * state, and adds the column that serializer produced. WriteXml emits the version attribute, the
 * three scalar elements and then a wrapper element holding one element per column. The grid object
 * is either passed in or created in a new unit of work from the data context.
 */
using System;
using System.Windows;
using System.Xml.Serialization;
using System.ComponentModel;

using PortfolioManager.DatabaseModel;

using DevExpress.Xpo;
using DevExpress.Data.Filtering;


/// <summary>
/// Reads and writes a custom grid with its columns as XML.
/// </summary>
public sealed class CustomGridObjectSerializer : ObjectXmlSerializer
{
    /// <summary>
    /// Written as an attribute on output (Version(1, 0) gives "1.0") and passed to ReadVersion on
    /// input.
    /// </summary>
    public static Version SerializerVersion = new Version(1, 0);

    private readonly CustomGridObject _CustomGridObject;

    /// <summary>
    /// Initializes a new instance of the CustomGridObjectSerializer class.
    /// </summary>
    public CustomGridObjectSerializer(LazyDataContext dataContext)
        : base(dataContext)
    {
        // A grid created here lives in a fresh unit of work from the data context's session
        // provider.
        _CustomGridObject = new CustomGridObject(dataContext.GetSessionProvider().GetUnitOfWork());
    }


    /// <summary>
    /// Initializes a new instance of the CustomGridObjectSerializer class.
    /// </summary>
    public CustomGridObjectSerializer(LazyDataContext dataContext, CustomGridObject customGridObject)
        : base(dataContext)
    {
        _CustomGridObject = customGridObject;
    }


    public CustomGridObject CustomGridObject => _CustomGridObject;


    
    #region IXmlSerializable Members

    public override void ReadXml(System.Xml.XmlReader reader)
    {
        // Skips whitespace and declarations so IsEmptyElement describes the grid element itself.
        reader.MoveToContent();
        Boolean isEmptyElement = reader.IsEmptyElement;
        if (!isEmptyElement)
        {
            // The version is read while the reader is still on the start tag, because
            // ReadStartElement moves past its attributes.
            ReadVersion(reader, SerializerVersion);
            reader.ReadStartElement();

            // The loop ends at the grid's end tag, which is the first node that is not a start
            // element.
            while (reader.IsStartElement())
            {
                switch (reader.Name)
                {
                    case "Name":
                        CustomGridObject.Name = reader.ReadElementContentAsString();
                        break;
                    case "Description":
                        CustomGridObject.Description = reader.ReadElementContentAsString();
                        break;
                    case "CustomGridTargetType":
                        CustomGridTargetType customGridTargetType;
                        // If the enum text cannot be parsed, the current target type is kept.
                        if (XmlHelper.TryReadEnumElement(reader, out customGridTargetType))
                        {
                            CustomGridObject.CustomGridTargetType = customGridTargetType;
                        }
                        break;
                    case "CustomGridColumnObjects": ReadCustomGridColumnObjectsXml(reader);
                        break;
                    // Any unexpected element name aborts the whole read.
                    default: throw XmlHelper.CreateSyntaxException(reader);
                }
            }

            reader.ReadEndElement();
        }
        else
        {
            reader.Skip();
        }
    }

    private void ReadCustomGridColumnObjectsXml(System.Xml.XmlReader reader)
    {
        Boolean isEmptyElement = reader.IsEmptyElement;
        // An empty wrapper has no end tag, so pairing ReadStartElement with ReadEndElement would
        // fail; Skip consumes it instead.
        if (!isEmptyElement)
        {
            reader.ReadStartElement();
            // Any other element name stops the loop, and ReadEndElement then throws, because the
            // reader is not on an end tag.
            while (reader.IsStartElement("CustomGridColumnObject"))
            {
                CustomGridColumnSerializer columnSerializer = new CustomGridColumnSerializer(GetModelState());
                columnSerializer.ReadXml(reader);
                // Columns are appended after any already in the collection.
                CustomGridObject.CustomGridColumnObjects.Add(columnSerializer.CustomGridColumnObject);
            }
            reader.ReadEndElement();
        }
        else
        {
            reader.Skip();
        }
    }

    public override void WriteXml(System.Xml.XmlWriter writer)
    {
        // The attribute has to come before any element content; the caller writes the enclosing
        // start tag.
        writer.WriteAttributeString(StringResolver.GetString(-997511671), SerializerVersion.ToString());
        writer.WriteElementString("Name", CustomGridObject.Name);
        writer.WriteElementString("Description", CustomGridObject.Description);
        writer.WriteElementString("CustomGridTargetType", CustomGridObject.CustomGridTargetType.ToString());
        WriteCustomGridColumnObjectsWriteXml(writer);
    }

    private void WriteCustomGridColumnObjectsWriteXml(System.Xml.XmlWriter writer)
    {
        writer.WriteStartElement("CustomGridColumnObjects");
        foreach (CustomGridColumnObject gridColumnObject in CustomGridObject.CustomGridColumnObjects)
        {
            CustomGridColumnSerializer columnSerializer = new CustomGridColumnSerializer(GetModelState(), gridColumnObject);
            // The column's wrapper element is written here while the column serializer writes only
            // its content; on reading, the column serializer consumes the whole element.
            writer.WriteStartElement("CustomGridColumnObject");
            columnSerializer.WriteXml(writer);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    #endregion
}
