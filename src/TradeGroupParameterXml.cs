/*
 * Reads and writes a trade group parameter's name and description as XML elements, with a version
 * attribute on the containing element. One constructor creates a new parameter object in the
 * context's unit of work, and the other wraps an existing one.
 */
using PortfolioManager.DatabaseModel.Formula;
using System;
using System.Xml.Serialization;

public sealed class TradeGroupParameterXml : ParameterBase
{
	/// <summary>
	/// This version is written as an attribute on output and checked against the input.
	/// </summary>
	public static Version FormatVersion = new Version(1, 0);

	private readonly TradeGroupParameterObject m_tradeGroupParameterObject;

	public TradeGroupParameterObject TradeGroupParameterObject
	{
		get { return m_tradeGroupParameterObject; }
	}

	public TradeGroupParameterXml(LazyDataContext context)
		: base(context)
	{
		m_tradeGroupParameterObject = new TradeGroupParameterObject(context.GetSessionProvider().GetUnitOfWork());
	}

	public TradeGroupParameterXml(LazyDataContext context, TradeGroupParameterObject tradeGroupParameterObject)
		: base(context)
	{
		m_tradeGroupParameterObject = tradeGroupParameterObject;
	}

	public override ParameterObject ParameterObject
	{
		get { return TradeGroupParameterObject; }
	}

	public override void ReadXml(System.Xml.XmlReader reader)
	{
		reader.MoveToContent();
		// An empty element holds no fields, so it is skipped and the object keeps its values.
		if (!reader.IsEmptyElement)
		{
			// The version attribute sits on the start element, so it must be read before
			// ReadStartElement moves past it.
			ObjectXmlSerializer.ReadVersion(reader, FormatVersion);
			reader.ReadStartElement();
			while (reader.IsStartElement())
			{
				switch (reader.Name)
				{
					case ("TradingParameterObject"):
						// The element named "TradingParameterObject" holds the object's Name,
						// matching what WriteXml writes.
						TradeGroupParameterObject.Name = reader.ReadElementContentAsString();
						break;
					case ("Description"):
						TradeGroupParameterObject.Description = reader.ReadElementContentAsString();
						break;
					default:
						// Any other child element stops reading with a syntax exception rather
						// than being skipped.
						throw XmlHelper.CreateSyntaxException(reader);
				}
			}
			reader.ReadEndElement();
			return;
		}
		reader.Skip();
	}

	public override void WriteXml(System.Xml.XmlWriter writer)
	{
		// The attribute must be written before any element, because the writer is still on the
		// containing start tag.
		writer.WriteAttributeString("Version", FormatVersion.ToString());
		writer.WriteElementString("TradingParameterObject", TradeGroupParameterObject.Name);
		writer.WriteElementString("Description", TradeGroupParameterObject.Description);
	}
}
