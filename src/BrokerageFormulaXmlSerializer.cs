/*
 * Moves a BrokerageFormulaObject to and from XML. The root element carries the format version as
 * an OsVersion attribute and holds Name, Description and a TradeExpenseFormulaObjects list. Each
 * entry in that list is read or written by a TradeExpenseFormulaEntry that shares this
 * serializer's model state. One constructor creates a fresh formula object in a unit of work from
 * the data context, for reading into. The other wraps a formula object it is given.
 */
using System;
using System.Xml;
using PortfolioManager.DatabaseModel;

public sealed class BrokerageFormulaXmlSerializer : ObjectXmlSerializer
{
    /// <summary>
    /// Written as the OsVersion attribute and passed to ReadVersion when reading.
    /// </summary>
    public static Version FormatVersion = new Version(1, 0);

    public BrokerageFormulaXmlSerializer(LazyDataContext databaseUnitOfWork) : base(databaseUnitOfWork) {
        BrokerageFormulaObject = new BrokerageFormulaObject(databaseUnitOfWork.GetSessionProvider().GetUnitOfWork());
    }

    public BrokerageFormulaXmlSerializer(LazyDataContext databaseUnitOfWork, BrokerageFormulaObject brokerageFormulaObject) : base(databaseUnitOfWork) {
        BrokerageFormulaObject = brokerageFormulaObject;
    }

    public BrokerageFormulaObject BrokerageFormulaObject { get; }
    
    /// <summary>
    /// Children of the root may come in any order, and a repeated Name or Description overwrites
    /// the earlier one. Any unknown element throws a syntax exception. An empty root element is
    /// skipped and leaves the object as constructed.
    /// </summary>
    public override void ReadXml(XmlReader reader) {
        reader.MoveToContent();
        if (!reader.IsEmptyElement) {
            // The version is read while the reader still sits on the root element, before
            // ReadStartElement moves past its attributes.
            ReadVersion(reader, FormatVersion);
            reader.ReadStartElement();
            while (reader.IsStartElement()) {
                switch (reader.Name) {
                    case "Name":
                        BrokerageFormulaObject.Name = reader.ReadElementContentAsString();
                        break;
                    case "Description":
                        BrokerageFormulaObject.Description = reader.ReadElementContentAsString();
                        break;
                    case "TradeExpenseFormulaObjects":
                        ReadTradeExpenseFormulaObjects(reader);
                        break;
                    default:
                        throw XmlHelper.CreateSyntaxException(reader);
                }
            }
            reader.ReadEndElement();
        }
        else reader.Skip();
    }

    /// <summary>
    /// Entries are appended to the formula's existing list. The loop stops at the first element not
    /// named TradeExpenseFormulaObject, after which ReadEndElement expects the list's end tag and
    /// XmlReader throws otherwise.
    /// </summary>
    private void ReadTradeExpenseFormulaObjects(XmlReader reader) {
        if (!reader.IsEmptyElement) {
            reader.ReadStartElement();
            while (reader.IsStartElement("TradeExpenseFormulaObject")) {
                TradeExpenseFormulaEntry loader = new TradeExpenseFormulaEntry(GetModelState());
                loader.ReadXml(reader);
                BrokerageFormulaObject.TradeExpenseFormulaObjects.Add(loader.TradeExpenseFormulaObject);
            }
            reader.ReadEndElement();
        }
        else reader.Skip();
    }

    /// <summary>
    /// The caller must already have opened the root element. The attribute has to be written before
    /// any child element, or XmlWriter rejects it.
    /// </summary>
    public override void WriteXml(XmlWriter writer) {
        writer.WriteAttributeString("OsVersion", FormatVersion.ToString());
        writer.WriteElementString("Name", BrokerageFormulaObject.Name);
        writer.WriteElementString("Description", BrokerageFormulaObject.Description);
        WriteTradeExpenseFormulaObjects(writer);
    }

    private void WriteTradeExpenseFormulaObjects(XmlWriter writer) {
        writer.WriteStartElement("TradeExpenseFormulaObjects");
        foreach (TradeExpenseFormulaObject tradeExpenseFormulaObject in BrokerageFormulaObject.TradeExpenseFormulaObjects) {
            // The wrapper element is written here, so the entry's WriteXml writes only what goes
            // inside it.
            TradeExpenseFormulaEntry loader = new TradeExpenseFormulaEntry(GetModelState(), tradeExpenseFormulaObject);
            writer.WriteStartElement("TradeExpenseFormulaObject");
            loader.WriteXml(writer);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
}
