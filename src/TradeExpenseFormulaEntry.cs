/*
 * Reads and writes a trade expense formula object as XML child elements, with a version attribute
 * on the enclosing element. One constructor creates a new formula object in the data context's
 * unit of work; the other wraps an existing object. ReadXml takes child elements in any order,
 * sets only the fields it finds and throws on an unknown name. WriteXml writes the fields in a
 * fixed order and writes the currency only when IsCurrencyDifferent is true.
 */
using System.Xml;
using PortfolioManager.DatabaseModel;

public sealed class TradeExpenseFormulaEntry : ObjectXmlSerializer
{
	private readonly TradeExpenseFormulaObject mTradeExpenseFormulaObject;

	public TradeExpenseFormulaEntry(LazyDataContext dataContext)
		: base(dataContext)
	{
		// A new object in the session's unit of work, meant to be filled by ReadXml.
		this.mTradeExpenseFormulaObject = new TradeExpenseFormulaObject(dataContext.GetSessionProvider().GetUnitOfWork());
	}

	public TradeExpenseFormulaEntry(LazyDataContext dataContext, TradeExpenseFormulaObject tradeExpenseFormulaObject)
		: base(dataContext)
	{
		this.mTradeExpenseFormulaObject = tradeExpenseFormulaObject;
	}

	/// <summary>
	/// WriteXml writes this as the Version attribute, and ReadXml passes it to ReadVersion.
	/// </summary>
	public static System.Version Version = new System.Version(1, 0);

	public TradeExpenseFormulaObject TradeExpenseFormulaObject
	{
		get { return this.mTradeExpenseFormulaObject; }
	}

	public override void ReadXml(XmlReader reader)
	{
		reader.MoveToContent();
		// An empty element has no fields, so Skip moves past it and the object keeps its current
		// values, with no version check.
		if (!reader.IsEmptyElement)
		{
			// The version attribute is read while the reader is still on the start element, before
			// ReadStartElement moves into the children.
			ReadVersion(reader, Version);
			reader.ReadStartElement();
			// Each branch consumes its whole element, so the next loop pass starts at the next
			// sibling; the loop ends at the closing tag.
			while (reader.IsStartElement())
			{
				var name = reader.Name;
				switch (name)
				{
					case "Name":
						TradeExpenseFormulaObject.Name = reader.ReadElementContentAsString();
						break;
					case "Description":
						TradeExpenseFormulaObject.Description = reader.ReadElementContentAsString();
						break;
					case "Order":
						TradeExpenseFormulaObject.Order = reader.ReadElementContentAsInt();
						break;
					case "TradeExpenseType":
						TradeExpenseType validate;
						// If TryReadEnumElement returns false, TradeExpenseType keeps its previous
						// value instead of the read failing.
						if (XmlHelper.TryReadEnumElement(reader, out validate))
						{
							TradeExpenseFormulaObject.TradeExpenseType = validate;
						}
						break;
					case "IsCurrencyDifferent":
						TradeExpenseFormulaObject.IsCurrencyDifferent = reader.ReadElementContentAsBoolean();
						break;
					case "CurrencyObject":
						TradeExpenseFormulaObject.CurrencyObject = ReadCurrencyObject(reader);
						break;
					case "FormulaObject":
						TradeExpenseFormulaObject.FormulaObject = ReadFormulaObject(reader);
						break;
					case "IsEnabled":
						TradeExpenseFormulaObject.IsEnabled = reader.ReadElementContentAsBoolean();
						break;
					default:
						// Any unexpected child element stops reading with an exception instead of
						// being skipped.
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
		// The attribute has to come first, because XmlWriter cannot add attributes once child
		// content has started.
		writer.WriteAttributeString("Version", Version.ToString());
		writer.WriteElementString("Name", TradeExpenseFormulaObject.Name);
		writer.WriteElementString("Description", TradeExpenseFormulaObject.Description);
		writer.WriteStartElement("Order");
		writer.WriteValue(TradeExpenseFormulaObject.Order);
		writer.WriteEndElement();
		writer.WriteElementString("TradeExpenseType", TradeExpenseFormulaObject.TradeExpenseType.ToString());
		writer.WriteStartElement("IsCurrencyDifferent");
		writer.WriteValue(TradeExpenseFormulaObject.IsCurrencyDifferent);
		writer.WriteEndElement();
		// With IsCurrencyDifferent false, no currency element is written, so reading the XML back
		// leaves CurrencyObject as it was.
		if (TradeExpenseFormulaObject.IsCurrencyDifferent)
		{
			WriteCurrencyObject(writer, "CurrencyObject", TradeExpenseFormulaObject.CurrencyObject);
		}
		WriteFormulaObject(writer, "FormulaObject", TradeExpenseFormulaObject.FormulaObject);
		writer.WriteStartElement("IsEnabled");
		writer.WriteValue(TradeExpenseFormulaObject.IsEnabled);
		writer.WriteEndElement();
	}
}
