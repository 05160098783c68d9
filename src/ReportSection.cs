using System.Collections.Generic;
using System.Security;
using System.Text;

/// <summary>
/// One element of the print-preview markup: an element named by a namespace prefix and a type
/// name, with namespace mappings, plain (escaped) property values and bound properties. The note
/// is written as a comment before the element.
/// </summary>
public sealed class ReportSection
{
    private readonly string prefix;
    private readonly string typeName;
    private readonly Dictionary<string, string> parameters = new Dictionary<string, string>();
    private readonly Dictionary<string, string> escapedValues = new Dictionary<string, string>();
    private readonly Dictionary<string, BindingDescriptor2> children = new Dictionary<string, BindingDescriptor2>();
    private string note;

    public ReportSection(string prefix, string typeName)
    {
        this.prefix = prefix;
        this.typeName = typeName;
    }

    public void SetNote(string value)
    {
        note = value;
    }

    /// <summary>Namespace prefix to namespace mappings written as xmlns attributes.</summary>
    public IDictionary<string, string> GetParameters()
    {
        return parameters;
    }

    /// <summary>Property values written as escaped attribute text.</summary>
    public IDictionary<string, string> GetEscapedValues()
    {
        return escapedValues;
    }

    /// <summary>Properties written as binding markup.</summary>
    public IDictionary<string, BindingDescriptor2> GetChildren()
    {
        return children;
    }

    public string BuildDescription()
    {
        var a = new StringBuilder();
        if (!string.IsNullOrEmpty(note)) a.AppendFormat("<!-- {0} -->", note.Replace("--", "- -"));
        a.AppendFormat("<{0}:{1}", prefix, typeName);
        foreach (var p in parameters) a.AppendFormat(" xmlns:{0}=\"{1}\"", p.Key, SecurityElement.Escape(p.Value));
        foreach (var p in escapedValues) a.AppendFormat(" {0}=\"{1}\"", p.Key, SecurityElement.Escape(p.Value ?? string.Empty));
        foreach (var p in children) a.AppendFormat(" {0}=\"{1}\"", p.Key, p.Value.Describe());
        a.Append(" />");
        return a.ToString();
    }
}
