/*
 * Base class for XML serializers of model objects that share one LazyDataContext. Subclasses
 * implement ReadXml and WriteXml and use the protected helpers to read or write nested formula and
 * currency objects. Each helper creates a dedicated serializer on the same context; the write
 * helpers wrap its output in an element whose name the caller chooses. ReadVersion checks a
 * version attribute against a ceiling and throws a syntax exception when the attribute is absent,
 * unparsable or newer.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;

public abstract class ObjectXmlSerializer : IXmlSerializable
{
  private readonly LazyDataContext m_ModelState;

  public abstract void ReadXml(XmlReader reader);

  public abstract void WriteXml(XmlWriter writer);

  public ObjectXmlSerializer(LazyDataContext modelState)
  {
    m_ModelState = modelState;
  }

  protected LazyDataContext GetModelState()
  {
    return m_ModelState;
  }

  public System.Xml.Schema.XmlSchema GetSchema()
  {
    // No schema is supplied; IXmlSerializable implementers commonly return null here.
    return null;
  }

  protected FormulaObject ReadFormulaObject(XmlReader reader)
  {
    FormulaObjectXmlSerializer serializer = new FormulaObjectXmlSerializer(GetModelState());
    // The nested serializer reads from the reader's current position, and its result is taken only
    // after ReadXml completes.
    serializer.ReadXml(reader);

    return serializer.FormulaObject;
  }

  protected CurrencyObject ReadCurrencyObject(XmlReader reader)
  {
    CurrencyObjectSerializer serializer = new CurrencyObjectSerializer(GetModelState());
    serializer.ReadXml(reader);

    return serializer.CurrencyObject;
  }

  protected void WriteFormulaObject(XmlWriter writer, string elementName, FormulaObject value)
  {
    FormulaObjectXmlSerializer serializer = new FormulaObjectXmlSerializer(GetModelState(), value);

    // The start and end elements here enclose whatever the nested serializer writes.
    writer.WriteStartElement(elementName);

    serializer.WriteXml(writer);

    writer.WriteEndElement();
  }

  protected void WriteCurrencyObject(XmlWriter writer, string elementName, CurrencyObject value)
  {
    CurrencyObjectSerializer serializer = new CurrencyObjectSerializer(GetModelState(), value);

    writer.WriteStartElement(elementName);

    serializer.WriteXml(writer);

    writer.WriteEndElement();
  }

  protected static Version ReadVersion(XmlReader reader, Version maxVersion)
  {
    Version version;
    // The attribute name comes from StringResolver; a missing or unparsable attribute aborts with
    // a syntax exception.
    if (XmlHelper.TryReadVersionAttribute(reader, StringResolver.GetString(-997511671), out version) == false)
      throw BuildCsvImportXmlDeserializationException(reader);

    // With maxVersion 1.0, a file at 1.1 throws, and 1.0 passes; System.Version also ranks 1.0.0
    // above 1.0.
    if (version > maxVersion)
      throw BuildCsvImportXmlDeserializationFromFutureVersionException(reader);

    return version;
  }

  private static System.Security.XmlSyntaxException BuildCsvImportXmlDeserializationException(XmlReader reader)
  {
    // The message names the element the reader is on when parsing fails.
    String message = String.Format("Error when parsing CsvImport XML file while reading element {0}.", reader.Name);

    return XmlHelper.CreateSyntaxException(reader, message);
  }

  private static System.Security.XmlSyntaxException BuildCsvImportXmlDeserializationFromFutureVersionException(XmlReader reader)
  {
    String message = String.Format("Error when parsing CsvImport XML file while reading element {0}.", reader.Name);

    return XmlHelper.CreateSyntaxException(reader, message);
  }
}
