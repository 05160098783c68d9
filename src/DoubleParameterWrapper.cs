/*
 * Wraps a DoubleParameterObject as a ParameterBase and moves its name, description, default,
 * minimum and maximum to and from XML. It either creates a fresh object in the data context's
 * session unit of work or wraps one it is given. WriteXml writes a version attribute followed by
 * five child elements. ReadXml accepts those children in any order, fails on any unknown child,
 * and leaves the object untouched when the element is empty.
 */
using System;
using System.Xml;
using PortfolioManager.DatabaseModel.Formula;

public sealed class DoubleParameterWrapper : ParameterBase
{
    private readonly DoubleParameterObject _doubleParameterObject;

    public DoubleParameterWrapper(LazyDataContext dataContext) : base(dataContext)
    {
        // With no object supplied, a new one is created in the unit of work from the data
        // context's session provider.
        _doubleParameterObject = new DoubleParameterObject(dataContext.GetSessionProvider().GetUnitOfWork());
    }

    public DoubleParameterWrapper(LazyDataContext dataContext, DoubleParameterObject doubleParameterObject) : base(dataContext)
    {
        _doubleParameterObject = doubleParameterObject;
    }

    public DoubleParameterObject DoubleParameterObject
    {
        get { return _doubleParameterObject; }
    }

    public override ParameterObject ParameterObject
    {
        get { return DoubleParameterObject; }
    }

    #region IXmlSerializable
    public override void ReadXml(XmlReader reader)
    {
        reader.MoveToContent();
        // An empty element has no children, so it is skipped and the wrapped object keeps its
        // current values.
        if (!reader.IsEmptyElement)
        {
            // ReadVersion gets the reader before ReadStartElement moves it past the start tag and
            // its attributes.
            ObjectXmlSerializer.ReadVersion(reader, Version);
            reader.ReadStartElement();
            // Each branch consumes its whole child element, which advances the reader so the loop
            // ends at the parent's end tag.
            while (reader.IsStartElement())
            {
                string elementName = reader.Name;
                if (elementName == StringResolver.GetString(-997511652))
                {
                    DoubleParameterObject.Name = reader.ReadElementContentAsString();
                }
                else if (elementName == StringResolver.GetString(-997507515))
                {
                    DoubleParameterObject.Description = reader.ReadElementContentAsString();
                }
                else if (elementName == StringResolver.GetString(-997505228))
                {
                    DoubleParameterObject.DefaultValue = reader.ReadElementContentAsDouble();
                }
                else if (elementName == StringResolver.GetString(-997505923))
                {
                    DoubleParameterObject.MinValue = reader.ReadElementContentAsDouble();
                }
                else if (elementName == StringResolver.GetString(-997505140))
                {
                    DoubleParameterObject.MaxValue = reader.ReadElementContentAsDouble();
                }
                else
                {
                    // A child whose name matches none of the five keys stops reading with an
                    // exception built by XmlHelper.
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
        // The version goes out as an attribute, so the writer must still be inside the open parent
        // element before any child is written.
        writer.WriteAttributeString(StringResolver.GetString(-997511671), Version.ToString());
        writer.WriteElementString(StringResolver.GetString(-997511652), DoubleParameterObject.Name);
        writer.WriteElementString(StringResolver.GetString(-997507515), DoubleParameterObject.Description);
        // WriteValue writes the doubles in XML's culture-independent form, which
        // ReadElementContentAsDouble reads back.
        writer.WriteStartElement(StringResolver.GetString(-997505228));
        writer.WriteValue(DoubleParameterObject.DefaultValue);
        writer.WriteEndElement();
        writer.WriteStartElement(StringResolver.GetString(-997505923));
        writer.WriteValue(DoubleParameterObject.MinValue);
        writer.WriteEndElement();
        writer.WriteStartElement(StringResolver.GetString(-997505140));
        writer.WriteValue(DoubleParameterObject.MaxValue);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Format version written by WriteXml and passed to ReadVersion when reading.
    /// </summary>
    public static Version Version = new Version(1, 0);
    #endregion
}
