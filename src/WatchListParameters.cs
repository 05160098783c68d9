/// <summary>
/// Defines a database query that is based on a watchlist.
/// </summary>
public sealed class WatchListParameters : ParameterBase
{
    #region Public
    /// <summary>
    /// The format version of the serialized object.
    /// </summary>
    public static System.Version FormatVersion = new System.Version(1, 0);

    public PortfolioManager.DatabaseModel.Formula.WatchListParameterObject WatchListParameterObject
    {
        get { return this.watchListParameterObject; }
    }

    public override PortfolioManager.DatabaseModel.Formula.ParameterObject ParameterObject
    {
        get { return this.WatchListParameterObject; }
    }

    /// <summary>
    /// Expects a version check, then name and description child elements in any order; an empty
    /// element is skipped and leaves the object unchanged.
    /// </summary>
    public override void ReadXml(System.Xml.XmlReader reader)
    {
        reader.MoveToContent();

        bool isEmptyTag = reader.IsEmptyElement;
        if (!isEmptyTag)
        {
            // Called while the reader is still on the wrapping element, before ReadStartElement
            // moves past it; WriteXml writes the version as an attribute of that element.
            ObjectXmlSerializer.ReadVersion(reader, WatchListParameters.FormatVersion);

            // Read couples...
            reader.ReadStartElement();

            // Loops until the reader reaches the end tag; a repeated element simply overwrites the
            // earlier value.
            while (reader.IsStartElement())
            {
                string elementName = reader.Name;
                if (elementName == StringResolver.GetString(-997511652))
                {
                    this.WatchListParameterObject.Name = reader.ReadElementContentAsString();
                }
                else if (elementName == StringResolver.GetString(-997507515))
                {
                    this.WatchListParameterObject.Description = reader.ReadElementContentAsString();
                }
                else
                {
                    // Any unknown child element aborts the read.
                    throw XmlHelper.CreateSyntaxException(reader);
                }
            }
            reader.ReadEndElement();
        }
        else
        {
            // Skip moves past the self-closing element so that the caller's reader is left on the
            // next node.
            reader.Skip();
        }
    }

    public override void WriteXml(System.Xml.XmlWriter writer)
    {
        // Uses the same resolved element names as ReadXml, so the two must stay in step; the
        // version attribute has to be written before any child element.
        writer.WriteAttributeString(StringResolver.GetString(-997511671), WatchListParameters.FormatVersion.ToString());

        // Write data...
        writer.WriteElementString(StringResolver.GetString(-997511652), this.WatchListParameterObject.Name);
        writer.WriteElementString(StringResolver.GetString(-997507515), this.WatchListParameterObject.Description);
    }
    #endregion

    #region Private
    private readonly PortfolioManager.DatabaseModel.Formula.WatchListParameterObject watchListParameterObject;

    /// <summary>
    /// Constructor...
    /// </summary>
    public WatchListParameters(LazyDataContext dataContext)
        : base(dataContext)
    {
        // Creates a new parameter object in the session provider's current unit of work.
        this.watchListParameterObject = new PortfolioManager.DatabaseModel.Formula.WatchListParameterObject(dataContext.GetSessionProvider().GetUnitOfWork());
    }

    /// <summary>
    /// Constructor...
    /// </summary>
    public WatchListParameters(LazyDataContext dataContext, PortfolioManager.DatabaseModel.Formula.WatchListParameterObject watchListParameterObject)
        : base(dataContext)
    {
        // Wraps an existing parameter object, so ReadXml writes into that object directly.
        this.watchListParameterObject = watchListParameterObject;
    }
    #endregion
}
