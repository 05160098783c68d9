/*
 * Maps a decimal formula parameter to and from XML. The wrapped DecimalParameterObject is either
 * created on the session's unit of work or supplied by the caller, and ParameterObject hands it to
 * the base class as the general parameter type. ReadXml fills Name, Description, DefaultValue,
 * MinValue and MaxValue from child elements, and WriteXml emits a Version attribute followed by
 * those same five elements, so the names written are exactly the names the reader accepts.
 */
using System;

public sealed class DecimalParameterXml : ParameterBase
{
    private readonly PortfolioManager.DatabaseModel.Formula.DecimalParameterObject decimalParameterObject;

    public DecimalParameterXml(LazyDataContext session) : base(session)
    {
        decimalParameterObject = new PortfolioManager.DatabaseModel.Formula.DecimalParameterObject(session.GetSessionProvider().GetUnitOfWork());
    }

    public DecimalParameterXml(LazyDataContext session, PortfolioManager.DatabaseModel.Formula.DecimalParameterObject decimalParameterObject) : base(session)
    {
        this.decimalParameterObject = decimalParameterObject;
    }

    /// <summary>
    /// Written as the Version attribute and passed to ReadVersion on reading; being a non-readonly
    /// static, any code can replace it for all instances.
    /// </summary>
    public static Version XmlVersion = new Version(1, 0);

    public PortfolioManager.DatabaseModel.Formula.DecimalParameterObject DecimalParameterObject
    {
        get
        {
            return decimalParameterObject;
        }
    }

    public override PortfolioManager.DatabaseModel.Formula.ParameterObject ParameterObject
    {
        get
        {
            return this.DecimalParameterObject;
        }
    }

    public override void ReadXml(System.Xml.XmlReader reader)
    {
        reader.MoveToContent();
        // An empty element is skipped, leaving every property unchanged.
        if (!reader.IsEmptyElement)
        {
            // The version check runs while the reader still sits on the start element, since its
            // attributes are no longer reachable after ReadStartElement.
            ObjectXmlSerializer.ReadVersion(reader, XmlVersion);
            reader.ReadStartElement();
            // Children may come in any order or repeat, a later one overwriting an earlier one;
            // any other element name throws, and the loop stops at the closing tag.
            while (reader.IsStartElement())
            {
                switch (reader.Name)
                {
                    case nameof(DecimalParameterObject.Name):
                        this.DecimalParameterObject.Name = reader.ReadElementContentAsString();
                        break;
                    case nameof(DecimalParameterObject.Description):
                        this.DecimalParameterObject.Description = reader.ReadElementContentAsString();
                        break;
                    case nameof(DecimalParameterObject.DefaultValue):
                        // XmlReader parses the content in the invariant xsd:decimal form, so a
                        // culture-specific format such as a comma separator fails.
                        this.DecimalParameterObject.DefaultValue = reader.ReadElementContentAsDecimal();
                        break;
                    case nameof(DecimalParameterObject.MinValue):
                        this.DecimalParameterObject.MinValue = reader.ReadElementContentAsDecimal();
                        break;
                    case nameof(DecimalParameterObject.MaxValue):
                        this.DecimalParameterObject.MaxValue = reader.ReadElementContentAsDecimal();
                        break;
                    default:
                        throw XmlHelper.CreateSyntaxException(reader);
                }
            }
            reader.ReadEndElement();
            return;
        }
        reader.Skip();
    }

    public override void WriteXml(System.Xml.XmlWriter writer)
    {
        // This must come first: attributes cannot follow child content, and the enclosing element
        // is not opened here.
        writer.WriteAttributeString("Version", XmlVersion.ToString());
        writer.WriteElementString(nameof(DecimalParameterObject.Name), this.DecimalParameterObject.Name);
        writer.WriteElementString(nameof(DecimalParameterObject.Description), this.DecimalParameterObject.Description);
        writer.WriteStartElement(nameof(DecimalParameterObject.DefaultValue));
        // WriteValue writes the decimal in the invariant xsd form that ReadElementContentAsDecimal
        // reads back.
        writer.WriteValue(this.DecimalParameterObject.DefaultValue);
        writer.WriteEndElement();
        writer.WriteStartElement(nameof(DecimalParameterObject.MinValue));
        writer.WriteValue(this.DecimalParameterObject.MinValue);
        writer.WriteEndElement();
        writer.WriteStartElement(nameof(DecimalParameterObject.MaxValue));
        writer.WriteValue(this.DecimalParameterObject.MaxValue);
        writer.WriteEndElement();
    }
}
