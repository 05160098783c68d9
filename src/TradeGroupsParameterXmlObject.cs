/*
 * Wraps a trade groups formula parameter for XML import and export. One constructor creates a new
 * parameter object in the session's unit of work, and the other wraps an existing one. ReadXml
 * checks the format version, then fills Name and Description from child elements. WriteXml writes
 * the version attribute and those same two elements.
 */
using System;
using System.Xml;
using PortfolioManager.DatabaseModel.Formula;

/// <summary>
/// This object represents trade groups parameter of a formula.
/// </summary>
public sealed class TradeGroupsParameterXmlObject : ParameterBase
{
    public static Version FormatVersion = new Version(1, 0);
    private readonly PortfolioManager.DatabaseModel.Formula.TradeGroupsParameterObject _tradeGroupsParameterObject;

    public TradeGroupsParameterXmlObject(LazyDataContext session)
        : base(session)
    {
        _tradeGroupsParameterObject = new PortfolioManager.DatabaseModel.Formula.TradeGroupsParameterObject(session.GetSessionProvider().GetUnitOfWork());
    }

    public TradeGroupsParameterXmlObject(LazyDataContext session, PortfolioManager.DatabaseModel.Formula.TradeGroupsParameterObject tradeGroupsParameterObject)
        : base(session)
    {
        _tradeGroupsParameterObject = tradeGroupsParameterObject;
    }

    public PortfolioManager.DatabaseModel.Formula.TradeGroupsParameterObject TradeGroupsParameterObject
    {
        get
        {
            return _tradeGroupsParameterObject;
        }
    }

    public override ParameterObject ParameterObject
    {
        get
        {
            return TradeGroupsParameterObject;
        }
    }

    #region im-/export

    public override void ReadXml(XmlReader reader)
    {
        reader.MoveToContent();
        // An empty element such as <X/> has no children or end tag. Skip consumes it, checks no
        // version, and leaves the fields unchanged.
        if (reader.IsEmptyElement == false)
        {
            // The version is read before ReadStartElement because it is an attribute on the start
            // element, and ReadStartElement moves past it.
            ObjectXmlSerializer.ReadVersion(reader, FormatVersion);

            reader.ReadStartElement();

            // Each ReadElementContentAsString moves past its element, so the loop ends at the
            // parent's end tag. Elements may come in any order, and a repeated one overwrites the
            // earlier value.
            while (reader.IsStartElement())
            {
                var name = reader.Name;
                switch (name)
                {
                    case "Name":
                        TradeGroupsParameterObject.Name = reader.ReadElementContentAsString();
                        break;
                    case "Description":
                        TradeGroupsParameterObject.Description = reader.ReadElementContentAsString();
                        break;
                    default:
                        // Any other child element aborts reading.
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
        // The attribute has to be written before any child element.
        writer.WriteAttributeString("Version", FormatVersion.ToString());
        writer.WriteElementString("Name", TradeGroupsParameterObject.Name);
        writer.WriteElementString("Description", TradeGroupsParameterObject.Description);
    }

    #endregion
}
