/*
 * Wraps a StringParameterObject and serializes its name, description and default value as XML
 * child elements under a version attribute. One constructor creates a fresh object in the data
 * context's unit of work, the other wraps an existing one.
 */
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

public sealed class StringParameter : ParameterBase
{
    public static Version SchemaVersion = new Version(1, 0);

    public StringParameter(LazyDataContext dataContext) : base(dataContext)
    {
        this.StringParameterObject = new StringParameterObject(dataContext.GetSessionProvider().GetUnitOfWork());
    }

    public StringParameter(LazyDataContext dataContext, StringParameterObject stringParameterObject)
        : base(dataContext)
    {
        this.StringParameterObject = stringParameterObject;
    }

    public StringParameterObject StringParameterObject { get; private set; }

    public override ParameterObject ParameterObject
    {
        get { return StringParameterObject; }
    }

    public override void ReadXml(XmlReader reader)
    {
        reader.MoveToContent();

        // An empty element is skipped and leaves the object's values unchanged.
        if (!reader.IsEmptyElement)
        {
            // The version is checked against SchemaVersion before any child is read.
            ObjectXmlSerializer.ReadVersion(reader, SchemaVersion);

            reader.ReadStartElement();

            // Children may come in any order; a repeated one overwrites the earlier value, and any
            // other element name throws.
            while (reader.IsStartElement())
            {
                switch (reader.Name)
                {
                    case "Name":
                        StringParameterObject.Name = reader.ReadElementContentAsString();
                        break;
                    case "Description":
                        StringParameterObject.Description = reader.ReadElementContentAsString();
                        break;
                    case "DefaultValue":
                        StringParameterObject.DefaultValue = reader.ReadElementContentAsString();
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
        // The attribute must be written before the child elements; the enclosing element itself is
        // opened and closed by the caller.
        writer.WriteAttributeString("Version", SchemaVersion.ToString());

        writer.WriteElementString("Name", StringParameterObject.Name);
        writer.WriteElementString("Description", StringParameterObject.Description);
        writer.WriteElementString("DefaultValue", StringParameterObject.DefaultValue);
    }
}
