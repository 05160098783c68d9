/*
 * Reads and writes the name and description of a market parameter object as XML, with a format
 * version attribute on the element. The wrapped object is either created from the data context's
 * unit of work or supplied by the caller, and ParameterObject exposes that same instance to the
 * base class.
 */
using System;
using System.Xml;
using PortfolioManager.DatabaseModel.Formula;

public sealed class MarketParameterSetting : ParameterBase
{
    public static Version FormatVersion = new Version(1, 0);

    private readonly MarketParameterObject _marketParameterObject;

    public MarketParameterSetting(LazyDataContext dataContext) : base(
        dataContext)
    {
        _marketParameterObject = new MarketParameterObject(
            dataContext.GetSessionProvider().GetUnitOfWork());
    }

    public MarketParameterSetting(
        LazyDataContext dataContext,
        MarketParameterObject marketParameterObject) : base(dataContext)
    {
        _marketParameterObject = marketParameterObject;
    }

    public MarketParameterObject GetMarketParameterObject()
    {
        return _marketParameterObject;
    }

    public override ParameterObject ParameterObject
    {
        get
        {
            return GetMarketParameterObject();
        }
    }

    public override void ReadXml(XmlReader reader)
    {
        reader.MoveToContent();

        // An empty element is skipped whole, so Name and Description keep their current values.
        if (!reader.IsEmptyElement)
        {
            // The version is read while the reader is still on the start tag, which is where
            // WriteXml puts it as an attribute.
            ObjectXmlSerializer.ReadVersion(
                reader,
                FormatVersion);

            reader.ReadStartElement();

            // Child elements may come in either order, and a repeated child overwrites the earlier
            // value. Any other element name stops reading with a syntax exception.
            while (reader.IsStartElement())
            {
                string elementName = reader.Name;

                if (elementName == StringResolver.GetString(-997511652))
                {
                    GetMarketParameterObject().Name =
                        reader.ReadElementContentAsString();
                }
                else if (elementName == StringResolver.GetString(-997507515))
                {
                    GetMarketParameterObject().Description =
                        reader.ReadElementContentAsString();
                }
                else
                {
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
        // The attribute has to be written before the child elements, because XmlWriter cannot add
        // attributes once element content has started.
        writer.WriteAttributeString(
            StringResolver.GetString(-997511671),
            FormatVersion.ToString());

        writer.WriteElementString(
            StringResolver.GetString(-997511652),
            GetMarketParameterObject().Name);
        writer.WriteElementString(
            StringResolver.GetString(-997507515),
            GetMarketParameterObject().Description);
    }
}
