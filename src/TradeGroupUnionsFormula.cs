using System;
using System.Xml;
using PortfolioManager.DatabaseModel.Formula;

/// <summary>
/// This object represents trade group unions parameter of a formula.
/// </summary>
public sealed class TradeGroupUnionsFormula : ParameterBase
{
    public static Version FormatVersion = new Version(1, 0);
    private readonly TradeGroupUnionsParameterObject _tradeGroupUnionsParameterObject;

    public TradeGroupUnionsFormula(LazyDataContext session)
        : base(session)
    {
        _tradeGroupUnionsParameterObject = new TradeGroupUnionsParameterObject(session.GetSessionProvider().GetUnitOfWork());
    }

    public TradeGroupUnionsFormula(LazyDataContext session, TradeGroupUnionsParameterObject tradeGroupUnionsParameterObject)
        : base(session)
    {
        _tradeGroupUnionsParameterObject = tradeGroupUnionsParameterObject;
    }

    public TradeGroupUnionsParameterObject TradeGroupUnionsParameterObject
    {
        get
        {
            return _tradeGroupUnionsParameterObject;
        }
    }

    public override ParameterObject ParameterObject
    {
        get
        {
            return TradeGroupUnionsParameterObject;
        }
    }

    #region im-/export

    public override void ReadXml(XmlReader reader)
    {
        reader.MoveToContent();
        if (reader.IsEmptyElement == false)
        {
            ObjectXmlSerializer.ReadVersion(reader, FormatVersion);

            reader.ReadStartElement();

            while (reader.IsStartElement())
            {
                var name = reader.Name;
                switch (name)
                {
                    case "Name":
                        TradeGroupUnionsParameterObject.Name = reader.ReadElementContentAsString();
                        break;
                    case "Description":
                        TradeGroupUnionsParameterObject.Description = reader.ReadElementContentAsString();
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
        writer.WriteAttributeString("Version", FormatVersion.ToString());
        writer.WriteElementString("Name", TradeGroupUnionsParameterObject.Name);
        writer.WriteElementString("Description", TradeGroupUnionsParameterObject.Description);
    }

    #endregion
}
