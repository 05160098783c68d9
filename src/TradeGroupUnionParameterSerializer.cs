/*
 * Serializer for a trade-group-union parameter object that round-trips its name and description as
 * XML child elements, tagged with a schema version attribute. It either wraps a given object or
 * creates one on the data context's unit of work.
 */
using System;
using System.Xml;
using PortfolioManager.DatabaseModel.Formula;

/// <summary>
/// Reads and writes the parameter of a trade group union.
/// </summary>
public sealed class TradeGroupUnionParameterSerializer : ParameterBase
{
    private readonly TradeGroupUnionParameterObject _tradeGroupUnionParameterObject;

    public TradeGroupUnionParameterSerializer(LazyDataContext dataContext)
        : base(dataContext)
    {
        _tradeGroupUnionParameterObject = new TradeGroupUnionParameterObject(dataContext.GetSessionProvider().GetUnitOfWork());
    }

    public TradeGroupUnionParameterSerializer(LazyDataContext dataContext, TradeGroupUnionParameterObject parameterObject)
        : base(dataContext)
    {
        _tradeGroupUnionParameterObject = parameterObject;
    }

    public static Version SchemaVersion = new Version(1, 0);

    public TradeGroupUnionParameterObject TradeGroupUnionParameterObject => _tradeGroupUnionParameterObject;

    public override ParameterObject ParameterObject => TradeGroupUnionParameterObject;

    public override void ReadXml(XmlReader reader)
    {
        // An empty element is skipped without a version check, leaving the name and description as
        // they were.
        reader.MoveToContent();

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        // The version sits on the start element, so it must be read before ReadStartElement moves
        // past its attributes.
        ObjectXmlSerializer.ReadVersion(reader, SchemaVersion);
        reader.ReadStartElement();

        // Children may come in any order or be absent; a repeated element overwrites the earlier
        // value, and any other name aborts with a syntax exception.
        while (reader.IsStartElement())
        {
            string elementName = reader.Name;

            if (elementName == StringResolver.GetString(-997511652))
                TradeGroupUnionParameterObject.Name = reader.ReadElementContentAsString();
            else if (elementName == StringResolver.GetString(-997507515))
                TradeGroupUnionParameterObject.Description = reader.ReadElementContentAsString();
            else
                throw XmlHelper.CreateSyntaxException(reader);
        }

        reader.ReadEndElement();
    }

    public override void WriteXml(XmlWriter writer)
    {
        // XmlWriter needs attributes before child content, so the version attribute goes first.
        writer.WriteAttributeString(StringResolver.GetString(-997511671), SchemaVersion.ToString());
        writer.WriteElementString(StringResolver.GetString(-997511652), TradeGroupUnionParameterObject.Name);
        writer.WriteElementString(StringResolver.GetString(-997507515), TradeGroupUnionParameterObject.Description);
    }
}
