/*
 * Reads a FormulaObject's name, description, domain key, code, include list and parameter list
 * from XML into a held FormulaObject, and writes the same fields back out. Reading walks child
 * elements by name and rejects any name it does not know. Each parameter kind is read by its own
 * serializer, chosen by element name. Writing chooses that serializer by the parameter's runtime
 * type and uses element names that match what the reader accepts. All nested serializers are built
 * with the model state from GetModelState.
 */
using System;
using System.Xml;

using PortfolioManager.DatabaseModel.Formula;

public sealed class FormulaObjectXmlSerializer
	: ObjectXmlSerializer
{
	/// <summary>
	/// Set once in a constructor. ReadXml fills this object and WriteXml reads from it.
	/// </summary>
	private readonly FormulaObject formulaObject;

	/// <summary>
	/// Creates a new FormulaObject on the unit of work taken from the context's session provider,
	/// so ReadXml has an object to populate.
	/// </summary>
	public FormulaObjectXmlSerializer(LazyDataContext dataContext)
		: base(dataContext)
	{
		this.formulaObject = new FormulaObject(dataContext.GetSessionProvider().GetUnitOfWork());
	}

	/// <summary>
	/// Wraps an existing FormulaObject. ReadXml adds to its IncludeObjects and ParameterObjects
	/// collections and does not clear them first.
	/// </summary>
	public FormulaObjectXmlSerializer(LazyDataContext dataContext, FormulaObject formulaObject)
		: base(dataContext)
	{
		this.formulaObject = formulaObject;
	}
	/// <summary>
	/// Written as the Version attribute by WriteXml and passed to ReadVersion when reading.
	/// </summary>
	public static System.Version SchemaVersion = new System.Version(1, 0);
	public FormulaObject FormulaObject { get { return this.formulaObject; } }
	#region IXmlSerializable Members

	public override void ReadXml(System.Xml.XmlReader reader)
	{
		// Skips whitespace, comments and the declaration so the checks below look at the element
		// itself.
		reader.MoveToContent();
		// An empty element such as <Formula /> has no children and no end tag, so Skip consumes it
		// and the object is left unchanged.
		if (!(reader.IsEmptyElement))
		{
			// The version attribute must be read while the reader is still on the start tag,
			// before ReadStartElement moves past it.
			ReadVersion(reader, SchemaVersion);
			reader.ReadStartElement();
			// Child elements may come in any order. Each case consumes its whole element, and
			// continue then re-tests the next sibling.
			while (reader.IsStartElement())
			{
				System.String s = reader.Name;
				switch (s)
				{
					case "Name": this.FormulaObject.Name = reader.ReadElementContentAsString(); continue;
					case "Description": this.FormulaObject.Description = reader.ReadElementContentAsString(); continue;
					// The content must parse as an int, or the reader throws. This matches the
					// WriteValue output in WriteXml.
					case "DomainKey": this.FormulaObject.DomainKey = reader.ReadElementContentAsInt(); continue;
					case "Code": this.FormulaObject.Code = reader.ReadElementContentAsString(); continue;
					case "IncludeObjects": this.ReadIncludeObjects(reader); continue;
					case "ParameterObjects": this.ReadParameterObjects(reader); continue;
				}
				// Reached only when no case matched, because every case ends in continue. One
				// unknown child element aborts the whole read.
				throw XmlHelper.CreateSyntaxException(reader);
			}
			// Consumes the closing tag. The loop stops only when the reader is no longer on a
			// start element.
			reader.ReadEndElement();
		}
		else { reader.Skip(); };
	}

	/// <summary>
	/// Each child element's name picks a fresh serializer bound to the current model state.
	/// ReadParameterObject then reads the element and collects the result.
	/// </summary>
	private void ReadParameterObjects(System.Xml.XmlReader reader)
	{
		if (!(reader.IsEmptyElement))
		{
			reader.ReadStartElement();
			while (reader.IsStartElement())
			{
				System.String s = reader.Name;
				switch (s)
				{
					case "AccountParameterObject": this.ReadParameterObject(reader, new AccountParameterContainer(this.GetModelState())); continue;
					case "BoolParameterObject": this.ReadParameterObject(reader, new BoolParameterSerializer(this.GetModelState())); continue;
					case "CurrencyParameterObject": this.ReadParameterObject(reader, new CurrencyParameterSettings(this.GetModelState())); continue;
					case "DateTimeParameterObject": this.ReadParameterObject(reader, new DateTimeFormulaParameter(this.GetModelState())); continue;
					case "DecimalParameterObject": this.ReadParameterObject(reader, new DecimalParameterXml(this.GetModelState())); continue;
					case "DoubleParameterObject": this.ReadParameterObject(reader, new DoubleParameterWrapper(this.GetModelState())); continue;
					case "IntegerParameterObject": this.ReadParameterObject(reader, new IntegerParameterDefinition(this.GetModelState())); continue;
					case "MarketParameterObject": this.ReadParameterObject(reader, new MarketParameterSetting(this.GetModelState())); continue;
					case "StringParameterObject": this.ReadParameterObject(reader, new StringParameter(this.GetModelState())); continue;
					case "TickerParameterObject": this.ReadParameterObject(reader, new TickerParameterXmlObject(this.GetModelState())); continue;
					case "TradeGroupParameterObject": this.ReadParameterObject(reader, new TradeGroupParameterXml(this.GetModelState())); continue;
					case "TradeGroupsParameterObject": this.ReadParameterObject(reader, new TradeGroupsParameterXmlObject(this.GetModelState())); continue;
					case "TradeGroupUnionParameterObject": this.ReadParameterObject(reader, new TradeGroupUnionParameterSerializer(this.GetModelState())); continue;
					case "TradeGroupUnionsParameterObject": this.ReadParameterObject(reader, new TradeGroupUnionsFormula(this.GetModelState())); continue;
					case "WatchListParameterObject": this.ReadParameterObject(reader, new WatchListParameters(this.GetModelState())); continue;
				}
				// An unrecognised parameter element stops the read. Parameters already read stay
				// in the FormulaObject.
				throw XmlHelper.CreateSyntaxException(reader);
			}
			reader.ReadEndElement();
		}
		else { reader.Skip(); };
	}

	/// <summary>
	/// The serializer's ReadXml consumes the whole element. Its ParameterObject is appended, so
	/// document order is kept in the collection.
	/// </summary>
	private void ReadParameterObject(System.Xml.XmlReader reader, ParameterBase parameter)
	{
		parameter.ReadXml(reader);
		this.FormulaObject.ParameterObjects.Add(parameter.ParameterObject);
	}

	/// <summary>
	/// Only IncludeObject children are read. If another element appears, the loop ends and
	/// ReadEndElement throws, because the reader is not on the closing tag.
	/// </summary>
	private void ReadIncludeObjects(System.Xml.XmlReader reader)
	{
		if (!(reader.IsEmptyElement))
		{
			reader.ReadStartElement();
			while (reader.IsStartElement("IncludeObject"))
			{
				// A new serializer is created per element, and its IncludeObject is appended once
				// ReadXml has consumed that element.
				IncludeObjectSerializable includeSerializer = new IncludeObjectSerializable(this.GetModelState());
				includeSerializer.ReadXml(reader);
				this.FormulaObject.IncludeObjects.Add(includeSerializer.IncludeObject);
			}
			reader.ReadEndElement();
		}
		else { reader.Skip(); };
	}

	/// <summary>
	/// Writes no enclosing element. The Version attribute has to come first, so the caller must
	/// already have opened the outer start tag and must close it afterwards.
	/// </summary>
	public override void WriteXml(System.Xml.XmlWriter writer)
	{
		writer.WriteAttributeString("Version", SchemaVersion.ToString());
		writer.WriteElementString("Name", this.FormulaObject.Name);
		writer.WriteElementString("Description", this.FormulaObject.Description);
		// WriteValue formats the int in XML form, which ReadElementContentAsInt parses back.
		writer.WriteStartElement("DomainKey");
		writer.WriteValue(this.FormulaObject.DomainKey);
		writer.WriteEndElement();
		writer.WriteElementString("Code", this.FormulaObject.Code);
		// Includes are written before parameters. The reader accepts either order.
		this.WriteIncludeObjects(writer);
		this.WriteParameterObjects(writer);
	}
	/// <summary>
	/// The IncludeObjects element is written even for an empty list. It then comes out as an empty
	/// element, which the reader skips.
	/// </summary>
	private void WriteIncludeObjects(System.Xml.XmlWriter writer)
	{
		writer.WriteStartElement("IncludeObjects");
		foreach (IncludeObject includeObject in this.FormulaObject.IncludeObjects)
		{
			IncludeObjectSerializable includeSerializer = new IncludeObjectSerializable(this.GetModelState(), includeObject);
			writer.WriteStartElement("IncludeObject");
			includeSerializer.WriteXml(writer);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}
	/// <summary>
	/// A chain of type tests where the first match wins. Each branch writes an element name that
	/// ReadParameterObjects maps back to the same serializer class.
	/// </summary>
	private void WriteParameterObjects(System.Xml.XmlWriter writer)
	{
		writer.WriteStartElement("ParameterObjects");
		foreach (ParameterObject parameterObject in this.FormulaObject.ParameterObjects)
		{
			// Each branch casts to the concrete type, wraps it in its serializer and writes it
			// inside an element named after the parameter type.
			if (parameterObject is AccountParameterObject) { AccountParameterObject account = (AccountParameterObject)parameterObject; AccountParameterContainer serializer = new AccountParameterContainer(this.GetModelState(), account); writer.WriteStartElement("AccountParameterObject"); serializer.WriteXml(writer); writer.WriteEndElement(); }
			else if (parameterObject is BoolParameterObject) { BoolParameterObject boolParameter = (BoolParameterObject)parameterObject; BoolParameterSerializer serializer = new BoolParameterSerializer(this.GetModelState(), boolParameter); writer.WriteStartElement("BoolParameterObject"); serializer.WriteXml(writer); writer.WriteEndElement(); }
			else if (parameterObject is CurrencyParameterObject) { CurrencyParameterObject currency = (CurrencyParameterObject)parameterObject; CurrencyParameterSettings serializer = new CurrencyParameterSettings(this.GetModelState(), currency); writer.WriteStartElement("CurrencyParameterObject"); serializer.WriteXml(writer); writer.WriteEndElement(); }
			else if (parameterObject is DateTimeParameterObject) { DateTimeParameterObject dateTime = (DateTimeParameterObject)parameterObject; DateTimeFormulaParameter serializer = new DateTimeFormulaParameter(this.GetModelState(), dateTime); writer.WriteStartElement("DateTimeParameterObject"); serializer.WriteXml(writer); writer.WriteEndElement(); }
			else if (parameterObject is DecimalParameterObject) { DecimalParameterObject decimalParameter = (DecimalParameterObject)parameterObject; DecimalParameterXml serializer = new DecimalParameterXml(this.GetModelState(), decimalParameter); writer.WriteStartElement("DecimalParameterObject"); serializer.WriteXml(writer); writer.WriteEndElement(); }
			else if (parameterObject is DoubleParameterObject) { DoubleParameterObject doubleParameter = (DoubleParameterObject)parameterObject; DoubleParameterWrapper serializer = new DoubleParameterWrapper(this.GetModelState(), doubleParameter); writer.WriteStartElement("DoubleParameterObject"); serializer.WriteXml(writer); writer.WriteEndElement(); }
			else if (parameterObject is IntegerParameterObject) { IntegerParameterObject integerParameter = (IntegerParameterObject)parameterObject; IntegerParameterDefinition serializer = new IntegerParameterDefinition(this.GetModelState(), integerParameter); writer.WriteStartElement("IntegerParameterObject"); serializer.WriteXml(writer); writer.WriteEndElement(); }
			else if (parameterObject is MarketParameterObject) { MarketParameterObject market = (MarketParameterObject)parameterObject; MarketParameterSetting serializer = new MarketParameterSetting(this.GetModelState(), market); writer.WriteStartElement("MarketParameterObject"); serializer.WriteXml(writer); writer.WriteEndElement(); }
			else if (parameterObject is StringParameterObject) { StringParameterObject stringParameter = (StringParameterObject)parameterObject; StringParameter serializer = new StringParameter(this.GetModelState(), stringParameter); writer.WriteStartElement("StringParameterObject"); serializer.WriteXml(writer); writer.WriteEndElement(); }
			else if (parameterObject is TickerParameterObject) { TickerParameterObject ticker = (TickerParameterObject)parameterObject; TickerParameterXmlObject serializer = new TickerParameterXmlObject(this.GetModelState(), ticker); writer.WriteStartElement("TickerParameterObject"); serializer.WriteXml(writer); writer.WriteEndElement(); }
			else if (parameterObject is TradeGroupParameterObject) { TradeGroupParameterObject tradeGroup = (TradeGroupParameterObject)parameterObject; TradeGroupParameterXml serializer = new TradeGroupParameterXml(this.GetModelState(), tradeGroup); writer.WriteStartElement("TradeGroupParameterObject"); serializer.WriteXml(writer); writer.WriteEndElement(); }
			else if (parameterObject is TradeGroupsParameterObject) { TradeGroupsParameterObject tradeGroups = (TradeGroupsParameterObject)parameterObject; TradeGroupsParameterXmlObject serializer = new TradeGroupsParameterXmlObject(this.GetModelState(), tradeGroups); writer.WriteStartElement("TradeGroupsParameterObject"); serializer.WriteXml(writer); writer.WriteEndElement(); }
			else if (parameterObject is TradeGroupUnionParameterObject) { TradeGroupUnionParameterObject tradeGroupUnion = (TradeGroupUnionParameterObject)parameterObject; TradeGroupUnionParameterSerializer serializer = new TradeGroupUnionParameterSerializer(this.GetModelState(), tradeGroupUnion); writer.WriteStartElement("TradeGroupUnionParameterObject"); serializer.WriteXml(writer); writer.WriteEndElement(); }
			else if (parameterObject is TradeGroupUnionsParameterObject) { TradeGroupUnionsParameterObject tradeGroupUnions = (TradeGroupUnionsParameterObject)parameterObject; TradeGroupUnionsFormula serializer = new TradeGroupUnionsFormula(this.GetModelState(), tradeGroupUnions); writer.WriteStartElement("TradeGroupUnionsParameterObject"); serializer.WriteXml(writer); writer.WriteEndElement(); }
			else if (parameterObject is WatchListParameterObject) { WatchListParameterObject watchList = (WatchListParameterObject)parameterObject; WatchListParameters serializer = new WatchListParameters(this.GetModelState(), watchList); writer.WriteStartElement("WatchListParameterObject"); serializer.WriteXml(writer); writer.WriteEndElement(); }
			else
			{
				// Any ParameterObject subtype not listed above throws here. Parameters already
				// written stay in the output.
				throw new Exception(string.Format("{0}: The type {1} has not been implemented", "ParameterObjects", parameterObject.GetType()));
			}
		}
		writer.WriteEndElement();
	}

	#endregion IXmlSerializable Members
}
