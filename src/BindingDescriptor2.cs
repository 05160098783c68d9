/*
 * Holds a list of non-blank strings with a binding mode, a property path and a parameter label,
 * and renders them as a brace-wrapped text through Describe. Describe reads the current values
 * each time, so setters may be called in any order.
 */
using System.Security;
using System.Text;
using System.Windows.Data;

public sealed class BindingDescriptor2
{
    private readonly NonBlankStringList values;

    private BindingMode bindingMode;

    private string propertyPath;

    private string parameterName;

    public BindingDescriptor2(NonBlankStringList values)
    {
        this.values = values;
        // Starts in Default mode with an empty path and label, so Describe leaves out both
        // optional parts until they are set.
        SetMode(BindingMode.Default);
        SetPath(string.Empty);
        SetLabel(string.Empty);
    }

    public NonBlankStringList GetSource()
    {
        return values;
    }

    public BindingMode GetMode()
    {
        return bindingMode;
    }

    public void SetMode(BindingMode mode)
    {
        bindingMode = mode;
    }

    public string GetPath()
    {
        return propertyPath;
    }

    public void SetPath(string path)
    {
        propertyPath = path;
    }

    public string GetLabel()
    {
        return parameterName;
    }

    public void SetLabel(string label)
    {
        parameterName = label;
    }

    public string Describe()
    {
        StringBuilder builder = new StringBuilder();
        // The doubled brace writes one literal "{".
        builder.AppendFormat("{{DynamicWhereFormWithValues Values={0}, Mode={1}", GetSource().Join(), GetMode());
        // A whitespace-only label is still written, but such a path is not. Label and path are
        // XML-escaped, e.g. "a<b" becomes "a&lt;b"; the joined values are not escaped.
        if (!string.IsNullOrEmpty(GetLabel())) builder.AppendFormat(", ParameterName={0}", SecurityElement.Escape(GetLabel()));
        if (!string.IsNullOrWhiteSpace(GetPath())) builder.AppendFormat(", PropertyPath={0}", SecurityElement.Escape(GetPath()));
        builder.Append('}');
        return builder.ToString();
    }
}
