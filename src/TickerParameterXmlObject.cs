/*
 * Serializes a TickerParameterObject's name and description to and from XML. Element and attribute
 * names come from StringResolver by integer key, so reading and writing share the same names.
 * WriteXml writes a version attribute, then the Name and Description elements. ReadXml checks the
 * version, reads the children in any order, and throws on any unknown child.
 */
using System;
using System.Xml;
using PortfolioManager.DatabaseModel.Formula;

public sealed class TickerParameterXmlObject : ParameterBase
{
    private const int VersionAttributeKey = -997511671;
    private const int NameElementKey = -997511652;
    private const int DescriptionElementKey = -997507515;

    private readonly TickerParameterObject tickerParameterObject;

    /// <summary>
    /// Builds a fresh TickerParameterObject bound to the unit of work from the data context's
    /// session provider.
    /// </summary>
    public TickerParameterXmlObject(LazyDataContext dataContext) : base(dataContext)
    {
        this.tickerParameterObject = new TickerParameterObject(dataContext.GetSessionProvider().GetUnitOfWork());
    }

    public TickerParameterXmlObject(LazyDataContext dataContext, TickerParameterObject tickerParameterObject) : base(dataContext)
    {
        this.tickerParameterObject = tickerParameterObject;
    }

    public static Version SchemaVersion = new Version(1, 0);

    public TickerParameterObject TickerParameterObject
    {
        get { return this.tickerParameterObject; }
    }

    public override ParameterObject ParameterObject
    {
        get { return this.TickerParameterObject; }
    }

    public override void ReadXml(XmlReader reader)
    {
        reader.MoveToContent();
        // An empty element has no children, so it is skipped and the object keeps its current name
        // and description.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // The version is an attribute of the start element, so it must be read before
        // ReadStartElement moves past that element.
        ObjectXmlSerializer.ReadVersion(reader, SchemaVersion);
        reader.ReadStartElement();
        // Each ReadElementContentAsString consumes a whole element and moves on. The loop
        // therefore ends at the parent's end tag.
        while (reader.IsStartElement())
        {
            string name = reader.Name;
            if (name == StringResolver.GetString(NameElementKey))
            {
                this.TickerParameterObject.Name = reader.ReadElementContentAsString();
            }
            else if (name == StringResolver.GetString(DescriptionElementKey))
            {
                this.TickerParameterObject.Description = reader.ReadElementContentAsString();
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
        writer.WriteAttributeString(StringResolver.GetString(VersionAttributeKey), SchemaVersion.ToString());
        writer.WriteElementString(StringResolver.GetString(NameElementKey), this.TickerParameterObject.Name);
        writer.WriteElementString(StringResolver.GetString(DescriptionElementKey), this.TickerParameterObject.Description);
    }
}
