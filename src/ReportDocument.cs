using System.Xml;

/// <summary>
/// Base of DocumentSettings: XML form and change notices, all filled in by the subclass.
/// </summary>
public abstract class ReportDocument
{
    public abstract void WriteXml(XmlWriter writer, bool full);

    public abstract void ReadXml(XmlReader reader);

    protected abstract void OnChanging();

    protected abstract void OnVisibilityChanged(bool isVisible);
}
