using System;
using System.Xml;
using PortfolioManager.DatabaseModel.Formula;

/// <summary>
/// Reads and writes a yes/no formula parameter as XML with a Version attribute and Name,
/// Description and DefaultValue child elements.
/// </summary>
public sealed class BoolParameterSerializer : ParameterBase
{
    public static Version FormatVersion = new Version(1, 0);

    private readonly BoolParameterObject boolParameterObject;

    public BoolParameterSerializer(LazyDataContext dataContext) : base(dataContext)
    {
        boolParameterObject = new BoolParameterObject(dataContext.GetSessionProvider().GetUnitOfWork());
    }

    public BoolParameterSerializer(LazyDataContext dataContext, BoolParameterObject baseObject) : base(dataContext)
    {
        boolParameterObject = baseObject;
    }

    public BoolParameterObject BoolParameterObject => boolParameterObject;

    public override ParameterObject ParameterObject => BoolParameterObject;

    public override void ReadXml(XmlReader reader)
    {
        reader.MoveToContent();
        if (!reader.IsEmptyElement)
        {
            // The version is read from the start element's attributes, so this must come before
            // ReadStartElement moves past them.
            ObjectXmlSerializer.ReadVersion(reader, FormatVersion);
            reader.ReadStartElement();

            // Child elements may come in any order; any unknown element name aborts the whole read
            // with a syntax error.
            while (reader.IsStartElement())
            {
                switch (reader.Name)
                {
                    case "Name":
                        {
                            BoolParameterObject.Name = reader.ReadElementContentAsString();
                            break;
                        }

                    case "Description":
                        {
                            BoolParameterObject.Description = reader.ReadElementContentAsString();
                            break;
                        }

                    case "DefaultValue":
                        {
                            this.BoolParameterObject.DefaultValue = reader.ReadElementContentAsBoolean();
                            break;
                        }

                    default:
                        {
                            throw XmlHelper.CreateSyntaxException(reader);
                        }
                }
            }

            reader.ReadEndElement();
        }
        else
        {
            // An empty element carries no version and no children, so the object keeps its current
            // values.
            reader.Skip();
        }
    }

    public override void WriteXml(XmlWriter writer)
    {
        // The attribute must be written before any child element, because the writer cannot add
        // attributes once content has started.
        writer.WriteAttributeString("Version", FormatVersion.ToString());
        writer.WriteElementString("Name", BoolParameterObject.Name);
        writer.WriteElementString("Description", BoolParameterObject.Description);
        writer.WriteStartElement("DefaultValue");
        // WriteValue emits the XML boolean form, which ReadElementContentAsBoolean reads back.
        writer.WriteValue(this.BoolParameterObject.DefaultValue);
        writer.WriteEndElement();
    }
}
