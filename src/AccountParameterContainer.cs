/*
 * Wraps an account parameter object so it can be saved to and loaded from XML, and exposes it to
 * the base class through ParameterObject. One constructor creates a new object bound to the unit
 * of work from the context's session provider, and the other takes an existing one. WriteXml emits
 * a Version attribute and then Name and Description elements. ReadXml checks that version, reads
 * the child elements in any order, and rejects unknown ones.
 */
using PortfolioManager.DatabaseModel.Formula;
using System;
using System.Xml;

#pragma warning disable CS1591

/// <summary>
/// A wrapper class for <see cref="AccountParameterObject"/> that supports XML serialization.
/// </summary>
public sealed class AccountParameterContainer : ParameterBase
{
    public AccountParameterContainer(LazyDataContext stateContainingProperties)
        : base(stateContainingProperties)
    {
        accountParameterObject = new AccountParameterObject(stateContainingProperties.GetSessionProvider().GetUnitOfWork());
    }
    public AccountParameterContainer(LazyDataContext stateContainingProperties, AccountParameterObject accountParameterObject)
        : base(stateContainingProperties)
    {
        this.accountParameterObject = accountParameterObject;
    }

    /// <summary>
    /// This value is written as the Version attribute and is also the version ReadXml passes to
    /// ReadVersion when it checks incoming XML.
    /// </summary>
    public static Version ObjectVersion = new Version(1, 0);
    private readonly AccountParameterObject accountParameterObject;

    public AccountParameterObject AccountParameterObject
    {
        get
        {
            return accountParameterObject;
        }
    }
    public override ParameterObject ParameterObject
    {
        get
        {
            return AccountParameterObject;
        }
    }

    public override void ReadXml(XmlReader reader)
    {
        reader.MoveToContent();
        // An empty element such as <X/> has no children and no end tag, so it is skipped whole and
        // the object's values stay as they were.
        if (!reader.IsEmptyElement)
        {
            // The version attribute is checked before ReadStartElement, because that call moves
            // the reader past the element's attributes.
            ObjectXmlSerializer.ReadVersion(reader, ObjectVersion);
            reader.ReadStartElement();
            // The loop runs while child start elements remain, so Name and Description may come in
            // either order; a repeated element overwrites the earlier value.
            while (reader.IsStartElement())
            {
                switch (reader.Name)
                {
                    case "Name":
                        AccountParameterObject.Name = reader.ReadElementContentAsString();
                        break;
                    case "Description":
                        AccountParameterObject.Description = reader.ReadElementContentAsString();
                        break;
                    default:
                        // Any child other than Name or Description stops reading with an
                        // exception.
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
        // Attributes must come before child content, so the version is written first into the
        // element the caller has already opened.
        writer.WriteAttributeString("Version", ObjectVersion.ToString());
        writer.WriteElementString("Name", AccountParameterObject.Name);
        writer.WriteElementString("Description", AccountParameterObject.Description);
    }
}

#pragma warning restore CS1591
