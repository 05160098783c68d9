using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Security;

/// <summary>
/// Contains routines that help work with an XML.
/// </summary>
internal sealed class XmlHelper
{
    #region Methods

    /// <summary>
    /// Determines whether the specified string is well-formed XML.
    /// </summary>
    /// <param name="s">The string to check.</param>
    /// <returns><see langword="true"/> if an XML string is correct; otherwise, <see langword="false"/>.</returns>
    public static bool IsWellFormedXml(string s)
    {
        // A null string throws ArgumentNullException from GetBytes before any reading starts; an
        // empty string yields an empty stream, which is not a well-formed document.
        Encoding encoding = Encoding.UTF8;
        return IsWellFormedXml(new MemoryStream(encoding.GetBytes(s)));
    }

    /// <summary>
    /// Determines whether the specified stream holds well-formed XML.
    /// </summary>
    /// <param name="s">The stream to check.</param>
    /// <returns><see langword="true"/> if an XML string is correct; otherwise, <see langword="false"/>.</returns>
    /// <exception cref="System.ArgumentNullException">
    /// s is <see langword="null"/>.
    /// </exception>
    public static bool IsWellFormedXml(Stream s)
    {
        // Only an XmlException counts as malformed; any other exception, such as an I/O failure on
        // the stream, still reaches the caller.
        bool isCorrect = false;
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.CheckCharacters = true;
        // Document conformance requires exactly one root element, so a bare fragment such as two
        // sibling elements is reported as not well formed.
        settings.ConformanceLevel = ConformanceLevel.Document;
        // A DOCTYPE is skipped rather than rejected, so its declarations are neither expanded nor
        // checked.
        settings.DtdProcessing = DtdProcessing.Ignore;
        settings.IgnoreComments = true;
        settings.IgnoreProcessingInstructions = true;
        settings.IgnoreWhitespace = true;
        settings.ValidationFlags = System.Xml.Schema.XmlSchemaValidationFlags.None;
        settings.ValidationType = ValidationType.None;

        // The reader closes the caller's stream when disposed, because CloseInput is left at its
        // default only for the reader itself; the stream position also ends wherever reading
        // stopped.
        using (XmlReader reader = XmlReader.Create(s, settings))
        {
            try
            {
                // Reading every node to the end is what surfaces syntax errors, since the reader
                // reports them lazily.
                while (reader.Read())
                {
                }

                isCorrect = true;
            }
            catch (XmlException)
            {
                isCorrect = false;
            }
        }

        return isCorrect;
    }

    public static void SetAttribute(XmlNode parentNode, string attributeName, string value)
    {
        // OwnerDocument is null when parentNode is itself an XmlDocument, so the parent must be an
        // element or other node inside a document.
        XmlAttribute attrib = parentNode.OwnerDocument.CreateAttribute(attributeName);
        attrib.Value = value;
        // Append replaces an existing attribute with the same name instead of adding a duplicate.
        parentNode.Attributes.Append(attrib);
    }

    public static XmlElement AppendElement(XmlNode parentNode, string elementName)
    {
        XmlElement element = parentNode.OwnerDocument.CreateElement(elementName);
        parentNode.AppendChild(element);
        return element;
    }

    /// <summary>
    /// Extract the content of an Version XML entry and convert it to a Version class
    /// instance.
    /// </summary>
    /// <param name="xmlReader">The XML to parse.</param>
    /// <param name="attributeName">The attributeName.</param>
    /// <param name="version">The version element.</param>
    /// <returns><b>true</b> if operation is successful; <b>false</b> otherwise.</returns>
    public static bool TryReadVersionAttribute(XmlReader xmlReader, string attributeName, out Version version)
    {
        // A missing attribute gives null, which Version.TryParse rejects, so the method returns
        // false.
        string data = xmlReader.GetAttribute(attributeName);
        return Version.TryParse(data, out version);
    }

    public static bool TryReadEnumElement<T>(XmlReader reader, out T val) where T : struct
    {
        // Enum.TryParse also accepts numeric text and values not defined in T, so a true result
        // does not mean the value is a named member.
        return Enum.TryParse(reader.ReadElementContentAsString(), out val);
    }

    public static T ReadEnumElement<T>(XmlReader reader) where T : struct
    {
        // Unknown names throw ArgumentException; the reader advances past the element in both enum
        // methods.
        return (T) Enum.Parse(typeof(T), reader.ReadElementContentAsString());
    }

    /// <summary>
    /// Returns an <see cref="XmlSyntaxException"/> regarding
    /// <paramref name="reader"/>.
    /// </summary>
    /// <param name="reader">An XML reader that produced an error.</param>
    /// <returns>An <see cref="XmlSyntaxException"/> instance.</returns>
    public static XmlSyntaxException CreateSyntaxException(XmlReader reader)
    {
        string message = string.Format(StringResolver.GetString(-997649651), reader.Name);

        return CreateSyntaxException(reader, message);
    }

    /// <summary>
    /// Returns an <see cref="XmlSyntaxException"/> using the specified error message.
    /// </summary>
    /// <param name="reader">An XML reader that produced an error.</param>
    /// <param name="message">The message.</param>
    /// <returns>An <see cref="XmlSyntaxException"/> instance.</returns>
    public static XmlSyntaxException CreateSyntaxException(XmlReader reader, string message)
    {
        // Readers that implement IXmlLineInfo carry a line number into the exception; others give
        // a message only.
        if (reader is IXmlLineInfo)
        {
            return new XmlSyntaxException(((IXmlLineInfo)reader).LineNumber, message);
        }
        else
        {
            return new XmlSyntaxException(message);
        }
    }

    #endregion
}
