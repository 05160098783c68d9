/*
 * Moves a CurrencyObject's name, code, culture name and display precision to and from an XML
 * element that carries a Version attribute, with each value in its own child element. Both
 * constructors bind the serializer to one CurrencyObject, either created in the context's unit of
 * work or passed in. ReadXml then fills that same object in place.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using PortfolioManager.DatabaseModel;

/// <summary>
///   XML serializer for <see cref="CurrencyObject" />.
/// </summary>
public sealed class CurrencyObjectSerializer : ObjectXmlSerializer
{
    /// <summary>
    ///   Default initialization.
    /// </summary>
    /// <param name="context">Data context to create the currency object in</param>
    public CurrencyObjectSerializer(LazyDataContext context) : base(context)
    {
        CurrencyObject = new CurrencyObject(context.GetSessionProvider().GetUnitOfWork());
    }

    public CurrencyObjectSerializer(LazyDataContext context, CurrencyObject co) : base(context)
    {
        CurrencyObject = co;
    }

    /// <summary>
    ///   The current version of the file format.
    /// </summary>
    public static Version SchemaVersion = new Version(1, 0);

    public CurrencyObject CurrencyObject { get; }

    /// <inheritdoc />
    public override void ReadXml(XmlReader reader)
    {
        reader.MoveToContent();
        if (!reader.IsEmptyElement)
        {
            // Runs while the reader is still on the start element, where the Version attribute can
            // be read; ReadStartElement then moves past it.
            ReadVersion(reader, SchemaVersion);

            reader.ReadStartElement();

            // Children may come in any order. A repeated child overwrites the earlier value, and a
            // missing one leaves the property as it was. Any other element name ends the read with
            // an exception.
            while (reader.IsStartElement())
            {
                var name = reader.Name;

                switch (name)
                {
                    case "Name":
                        CurrencyObject.Name = reader.ReadElementContentAsString();
                        break;
                    case "CurrencyCode":
                        CurrencyObject.Code = reader.ReadElementContentAsString();
                        break;
                    case "CultureName":
                        CurrencyObject.CultureName = reader.ReadElementContentAsString();
                        break;
                    case "DisplayPrecision":
                        CurrencyObject.DisplayPrecision = reader.ReadElementContentAsInt();
                        break;
                    default:
                        throw XmlHelper.CreateSyntaxException(reader);
                }
            }

            reader.ReadEndElement();
        }
        else
            reader.Skip();
    }

    /// <inheritdoc />
    public override void WriteXml(XmlWriter writer)
    {
        // Schema version
        writer.WriteAttributeString("Version", SchemaVersion.ToString());

        // Attributes must be written before the first child element, so the Version attribute has
        // to come first.
        writer.WriteElementString("Name", CurrencyObject.Name);
        writer.WriteElementString("CurrencyCode", CurrencyObject.Code);
        writer.WriteElementString("CultureName", CurrencyObject.CultureName);
        writer.WriteStartElement("DisplayPrecision");
        writer.WriteValue(CurrencyObject.DisplayPrecision);
        writer.WriteEndElement();
    }
}
