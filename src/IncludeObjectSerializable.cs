using System;
using System.Xml;
using PortfolioManager.DatabaseModel.Formula;

/// <summary>
/// Reads and writes one include script of a formula as XML: a Version attribute and Name, Order
/// and Code child elements.
/// </summary>
public sealed class IncludeObjectSerializable : ObjectXmlSerializer
{
    public static Version SchemaVersion = new Version(1, 0);

    private readonly IncludeObject includeObject;

    public IncludeObjectSerializable(LazyDataContext dataContext)
        : base(dataContext)
    {
        includeObject = new IncludeObject(dataContext.GetSessionProvider().GetUnitOfWork());
    }

    public IncludeObjectSerializable(LazyDataContext dataContext, IncludeObject includeObject)
        : base(dataContext)
    {
        this.includeObject = includeObject;
    }

    public IncludeObject IncludeObject => includeObject;

    public override void ReadXml(XmlReader reader)
    {
        reader.MoveToContent();
        if (!reader.IsEmptyElement)
        {
            ReadVersion(reader, SchemaVersion);
            reader.ReadStartElement();
            while (reader.IsStartElement())
            {
                switch (reader.Name)
                {
                    case "Name":
                        IncludeObject.Name = reader.ReadElementContentAsString();
                        break;
                    case "Order":
                        IncludeObject.Order = reader.ReadElementContentAsInt();
                        break;
                    case "Code":
                        IncludeObject.Code = reader.ReadElementContentAsString();
                        break;
                    default:
                        throw XmlHelper.CreateSyntaxException(reader);
                }
            }
            reader.ReadEndElement();
        }
        else
        {
            reader.Skip();
        }
    }

    public override void WriteXml(XmlWriter writer)
    {
        writer.WriteAttributeString("Version", SchemaVersion.ToString());
        writer.WriteElementString("Name", IncludeObject.Name);
        writer.WriteStartElement("Order");
        writer.WriteValue(IncludeObject.Order);
        writer.WriteEndElement();
        writer.WriteElementString("Code", IncludeObject.Code);
    }
}
