/*
 * Wraps a date-time formula parameter object and round-trips its name, description and default
 * value through XML tagged with a schema version. ReadXml fills the wrapped object in place, and
 * WriteXml emits the attribute and elements ReadXml expects.
 */
using System;
using System.Xml;
using PortfolioManager.DatabaseModel.Formula;

public sealed class DateTimeFormulaParameter : ParameterBase
{
    private readonly DateTimeParameterObject dateTimeParameterObject;

    public DateTimeFormulaParameter(LazyDataContext context) : base(context)
    {
        // Creates a fresh parameter object bound to the context's current unit of work; the other
        // constructor wraps an existing one.
        dateTimeParameterObject = new DateTimeParameterObject(context.GetSessionProvider().GetUnitOfWork());
    }

    public DateTimeFormulaParameter(LazyDataContext context, DateTimeParameterObject parameterObject) : base(context)
    {
        dateTimeParameterObject = parameterObject;
    }

    public static Version SchemaVersion = new Version(1, 0);

    public DateTimeParameterObject DateTimeParameterObject
    {
        get { return dateTimeParameterObject; }
    }

    public override ParameterObject ParameterObject
    {
        get { return DateTimeParameterObject; }
    }

    public override void ReadXml(XmlReader reader)
    {
        reader.MoveToContent();
        // An empty element has no version or children, so it is skipped and the wrapped object
        // keeps its values.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        // The version attribute must be checked before ReadStartElement moves past the start tag
        // and its attributes.
        ObjectXmlSerializer.ReadVersion(reader, SchemaVersion);
        reader.ReadStartElement();
        // Children may come in any order; each read consumes its element, and an unrecognised name
        // throws.
        while (reader.IsStartElement())
        {
            string name = reader.Name;
            if (name == StringResolver.GetString(-997511652))
            {
                DateTimeParameterObject.Name = reader.ReadElementContentAsString();
            }
            else if (name == StringResolver.GetString(-997507515))
            {
                DateTimeParameterObject.Description = reader.ReadElementContentAsString();
            }
            else if (name == StringResolver.GetString(-997505228))
            {
                DateTimeParameterObject.DefaultValue = reader.ReadElementContentAsDateTime();
            }
            else
            {
                throw XmlHelper.CreateSyntaxException(reader);
            }
        }
        reader.ReadEndElement();
    }

    public override void WriteXml(XmlWriter writer)
    {
        // The attribute goes first because the writer can't add attributes once child content has
        // started.
        writer.WriteAttributeString(StringResolver.GetString(-997511671), SchemaVersion.ToString());
        writer.WriteElementString(StringResolver.GetString(-997511652), DateTimeParameterObject.Name);
        writer.WriteElementString(StringResolver.GetString(-997507515), DateTimeParameterObject.Description);
        writer.WriteStartElement(StringResolver.GetString(-997505228));
        writer.WriteValue(DateTimeParameterObject.DefaultValue);
        writer.WriteEndElement();
    }
}
