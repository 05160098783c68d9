using System;
using System.Xml;
using PortfolioManager.DatabaseModel.Formula;

public sealed class IntegerParameterDefinition : ParameterBase
{
    public IntegerParameterDefinition(LazyDataContext session) : base(session)
    {
        IntegerParameterObject = new IntegerParameterObject(session.GetSessionProvider().GetUnitOfWork());
    }

    public IntegerParameterDefinition(LazyDataContext session, IntegerParameterObject integerParameterObject)
        : base(session)
    {
        IntegerParameterObject = integerParameterObject;
    }

    public IntegerParameterObject IntegerParameterObject { get; }
    public override ParameterObject ParameterObject => IntegerParameterObject;

    public static Version FormatVersion = new Version("1.0");

    #region XML serialization methods

    public override void ReadXml(XmlReader r)
    {
        r.MoveToContent();
        bool isEmpty = r.IsEmptyElement;
        if (!isEmpty)
        {
            ObjectXmlSerializer.ReadVersion(r, FormatVersion);
            r.ReadStartElement();
            while (r.IsStartElement())
                switch (r.Name)
                {
                    case "Name":
                        IntegerParameterObject.Name = r.ReadElementContentAsString();
                        break;
                    case "Description":
                        IntegerParameterObject.Description = r.ReadElementContentAsString();
                        break;
                    case "DefaultValue":
                        IntegerParameterObject.DefaultValue = r.ReadElementContentAsInt();
                        break;
                    case "MinValue":
                        IntegerParameterObject.MinValue = r.ReadElementContentAsInt();
                        break;

                    case "MaxValue":
                        IntegerParameterObject.MaxValue = r.ReadElementContentAsInt();
                        break;

                    default:
                        throw XmlHelper.CreateSyntaxException(r);
                }
            r.ReadEndElement();
        }
        else
        {
            r.Skip();
        }
    }

    public override void WriteXml(XmlWriter w)
    {
        w.WriteAttributeString("Version", FormatVersion.ToString());
        w.WriteElementString("Name", IntegerParameterObject.Name);
        w.WriteElementString("Description", IntegerParameterObject.Description);
        w.WriteStartElement("DefaultValue");
        w.WriteValue(IntegerParameterObject.DefaultValue);
        w.WriteEndElement();
        w.WriteStartElement("MinValue");
        w.WriteValue(IntegerParameterObject.MinValue);
        w.WriteEndElement();
        w.WriteStartElement("MaxValue");
        w.WriteValue(IntegerParameterObject.MaxValue);
        w.WriteEndElement();
    }

    #endregion
}
