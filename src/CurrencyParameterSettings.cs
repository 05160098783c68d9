/*
 * Holds the settings for a currency parameter and reads and writes them as XML. The object it
 * edits is either created from the context's unit of work or passed in by the caller.
 * Serialization uses a version attribute and two child elements, Name and Description.
 */
using System;
using System.Xml;
using PortfolioManager.DatabaseModel.Formula;

public sealed class CurrencyParameterSettings : ParameterBase
{
    private readonly CurrencyParameterObject _currencyParameterObject;

    public CurrencyParameterSettings(LazyDataContext context) : base(context)
    {
        // Builds a fresh parameter object on the unit of work from the context's session provider.
        _currencyParameterObject = new CurrencyParameterObject(context.GetSessionProvider().GetUnitOfWork());
    }

    public CurrencyParameterSettings(LazyDataContext context, CurrencyParameterObject currencyParameterObject) : base(context)
    {
        _currencyParameterObject = currencyParameterObject;
    }

    public static Version FormatVersion = new Version(1, 0);

    public CurrencyParameterObject CurrencyParameterObject => _currencyParameterObject;

    public override ParameterObject ParameterObject => CurrencyParameterObject;

    public override void ReadXml(XmlReader reader)
    {
        reader.MoveToContent();
        var isEmpty = reader.IsEmptyElement;
        // An empty element is skipped and leaves the current values unchanged.
        if (isEmpty) { reader.Skip(); return; }
        ObjectXmlSerializer.ReadVersion(reader, FormatVersion);
        reader.ReadStartElement();
        // Name and Description may appear in any order. Any other child element throws a syntax
        // exception, and a repeated element overwrites the earlier value.
        while (reader.IsStartElement())
        {
            switch (reader.Name)
            {
                // nameof yields just "Name", so this matches the same element name that WriteXml
                // writes.
                case nameof(PortfolioManager.DatabaseModel.CurrencyObject.Name):
                    CurrencyParameterObject.Name = reader.ReadElementContentAsString();
                    break;
                case nameof(PortfolioManager.DatabaseModel.Formula.CurrencyParameterObject.Description):
                    CurrencyParameterObject.Description = reader.ReadElementContentAsString();
                    break;
                default:
                    throw XmlHelper.CreateSyntaxException(reader);
            }
        }
        reader.ReadEndElement();
    }

    public override void WriteXml(XmlWriter writer)
    {
        // The attribute must come before the child elements, since an XmlWriter accepts attributes
        // only before element content. Its value is "1.0" from FormatVersion.
        writer.WriteAttributeString($"{nameof(PortfolioManager.DatabaseModel.Formula.CurrencyParameterObject)}", FormatVersion.ToString());
        writer.WriteElementString(nameof(PortfolioManager.DatabaseModel.Formula.CurrencyParameterObject.Name), CurrencyParameterObject.Name);
        writer.WriteElementString(nameof(PortfolioManager.DatabaseModel.Formula.CurrencyParameterObject.Description), CurrencyParameterObject.Description);
    }
}
