/*
 * Reads and writes the settings of one CSV column mapping as XML. The output is a format version
 * attribute followed by elements for the use-column-name flag, the column name, the column index,
 * the preprocess flag and the preprocessing code. Both directions work on the held
 * CsvDataColumnObject. The first constructor creates that object from the context's unit of work,
 * and the second takes it from the caller. Element names come from StringResolver, and ReadXml
 * accepts the elements in any order.
 */
using System;
using System.Xml;
using PortfolioManager.DatabaseModel.ImportTransaction;

public sealed class CsvColumnSerializer : ObjectXmlSerializer {
    private readonly CsvDataColumnObject _csvDataColumnObject;

    /// <summary>
    /// WriteXml writes this version as an attribute, and ReadXml passes it to ReadVersion.
    /// </summary>
    public static Version FormatVersion = new Version(1, 0);

    public CsvColumnSerializer(LazyDataContext dataContext) : base(dataContext) {
        _csvDataColumnObject = new CsvDataColumnObject(dataContext.GetSessionProvider().GetUnitOfWork());
    }

    public CsvColumnSerializer(LazyDataContext dataContext, CsvDataColumnObject csvDataColumnObject) : base(dataContext) {
        _csvDataColumnObject = csvDataColumnObject;
    }

    public CsvDataColumnObject CsvDataColumnObject {
        get {
            return _csvDataColumnObject;
        }
    }

    public override void ReadXml(XmlReader reader) {
        reader.MoveToContent();
        // An empty element carries no settings, so the object keeps its current values.
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        ReadVersion(reader, FormatVersion);
        reader.ReadStartElement();
        // Reads child elements until the end tag. If an element repeats, the last value wins.
        while (reader.IsStartElement()) {
            string name = reader.Name;
            if (name == StringResolver.GetString(-997503478)) {
                CsvDataColumnObject.UseColumnName = reader.ReadElementContentAsBoolean();
            } else if (name == StringResolver.GetString(-997503264)) {
                CsvDataColumnObject.ColumnName = reader.ReadElementContentAsString();
            } else if (name == StringResolver.GetString(-997503234)) {
                CsvDataColumnObject.ColumnIndex = reader.ReadElementContentAsInt();
            } else if (name == StringResolver.GetString(-997503306)) {
                CsvDataColumnObject.PreprocessValues = reader.ReadElementContentAsBoolean();
            } else if (name == StringResolver.GetString(-997503329)) {
                CsvDataColumnObject.PreprocessingCode = reader.ReadElementContentAsString();
            } else {
                // Any unrecognised element stops reading with a syntax exception.
                throw XmlHelper.CreateSyntaxException(reader);
            }
        }
        reader.ReadEndElement();
    }

    public override void WriteXml(XmlWriter writer) {
        // The attribute has to come first, because an XmlWriter cannot add attributes once child
        // content has been written.
        writer.WriteAttributeString(StringResolver.GetString(-997511671), FormatVersion.ToString());
        writer.WriteStartElement(StringResolver.GetString(-997503478));
        writer.WriteValue(CsvDataColumnObject.UseColumnName);
        writer.WriteEndElement();
        writer.WriteElementString(StringResolver.GetString(-997503264), CsvDataColumnObject.ColumnName);
        writer.WriteStartElement(StringResolver.GetString(-997503234));
        writer.WriteValue(CsvDataColumnObject.ColumnIndex);
        writer.WriteEndElement();
        writer.WriteStartElement(StringResolver.GetString(-997503306));
        writer.WriteValue(CsvDataColumnObject.PreprocessValues);
        writer.WriteEndElement();
        writer.WriteElementString(StringResolver.GetString(-997503329), CsvDataColumnObject.PreprocessingCode);
    }
}
