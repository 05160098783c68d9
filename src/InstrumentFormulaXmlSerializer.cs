/*
 * Reads and writes an instrument formula and its output field formulas as XML. A version attribute
 * is written first, then the name, description, instrument type and a list of output field formula
 * elements. Reading reverses this, filling the held formula object in place. Each output field
 * formula is passed to an OutputFieldFormulaRecord that shares this serializer's model state.
 */
using System;
using System.Xml;
using PortfolioManager.DatabaseModel;

public sealed class InstrumentFormulaXmlSerializer : ObjectXmlSerializer
{
    private readonly InstrumentFormulaObject _instrumentFormulaObject;

    /// <summary>
    /// This static field is shared by every instance. Its value is written as the Version attribute
    /// and is passed to ReadVersion when reading.
    /// </summary>
    public static Version FormatVersion = new Version(1, 0);

    public InstrumentFormulaXmlSerializer(LazyDataContext session)
        : base(session)
    {
        // With no formula object given, a new one is created on the session's unit of work so that
        // ReadXml has a target to fill.
        _instrumentFormulaObject = new InstrumentFormulaObject(session.GetSessionProvider().GetUnitOfWork());
    }

    public InstrumentFormulaXmlSerializer(LazyDataContext session, InstrumentFormulaObject instrumentFormulaObject)
        : base(session)
    {
        _instrumentFormulaObject = instrumentFormulaObject;
    }

    public InstrumentFormulaObject InstrumentFormulaObject => _instrumentFormulaObject;

    public override void ReadXml(XmlReader reader)
    {
        reader.MoveToContent();
        // An empty root element is skipped and leaves the formula object unchanged.
        if (reader.IsEmptyElement == false)
        {
            ObjectXmlSerializer.ReadVersion(reader, FormatVersion);
            reader.ReadStartElement();
            // Child elements may come in any order, but any name not matched below throws a syntax
            // exception.
            while (reader.IsStartElement())
            {
                switch (reader.Name)
                {
                    case nameof(InstrumentFormulaObject.Name):
                        InstrumentFormulaObject.Name = reader.ReadElementContentAsString();
                        break;
                    case nameof(InstrumentFormulaObject.Description):
                        InstrumentFormulaObject.Description = reader.ReadElementContentAsString();
                        break;
                    case nameof(InstrumentFormulaObject.InstrumentType):
                        // The instrument type is assigned only when the element parses as an
                        // InstrumentType, so an unreadable value leaves the current type
                        // unchanged.
                        if (XmlHelper.TryReadEnumElement(reader, out InstrumentType value))
                        {
                            InstrumentFormulaObject.InstrumentType = value;
                        }

                        break;
                    case @"OutputFieldFormulaObjects":
                        ReadXmlOutputFieldFormulaObjects(reader);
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

    private void ReadXmlOutputFieldFormulaObjects(XmlReader reader)
    {
        if (reader.IsEmptyElement == false)
        {
            reader.ReadStartElement();
            // The loop ends at the first child not named OutputFieldFormulaObject.
            while (reader.IsStartElement("OutputFieldFormulaObject"))
            {
                OutputFieldFormulaRecord outputFieldFormulaFile = new OutputFieldFormulaRecord(GetModelState());
                outputFieldFormulaFile.ReadXml(reader);
                // Read formulas are appended, so any formulas already in the collection stay in
                // it.
                InstrumentFormulaObject.OutputFieldFormulaObjects.Add(outputFieldFormulaFile.OutputFieldFormulaObject);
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
        // Only the content is written here, so the caller must already have opened the root
        // element for the attribute to land on.
        writer.WriteAttributeString(@"Version", FormatVersion.ToString());
        writer.WriteElementString(nameof(InstrumentFormulaObject.Name), InstrumentFormulaObject.Name);
        writer.WriteElementString(nameof(InstrumentFormulaObject.Description), InstrumentFormulaObject.Description);
        // The enum is written by name through ToString, which is the form TryReadEnumElement reads
        // back.
        writer.WriteElementString(nameof(InstrumentFormulaObject.InstrumentType), InstrumentFormulaObject.InstrumentType.ToString());
        WriteXmlOutputFieldFormulaObjects(writer);
    }

    private void WriteXmlOutputFieldFormulaObjects(XmlWriter writer)
    {
        writer.WriteStartElement("OutputFieldFormulaObjects");
        foreach (OutputFieldFormulaObject outputFieldFormulaObject in InstrumentFormulaObject.OutputFieldFormulaObjects)
        {
            OutputFieldFormulaRecord outputFieldFormulaFile = new OutputFieldFormulaRecord(GetModelState(), outputFieldFormulaObject);
            // Each record is wrapped in the element name that ReadXmlOutputFieldFormulaObjects
            // loops on.
            writer.WriteStartElement("OutputFieldFormulaObject");
            outputFieldFormulaFile.WriteXml(writer);
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }
}
