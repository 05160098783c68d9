using System.Security;
using System.Text;
using System.Windows.Data;

public sealed class BindingDescriptor2
{
    private readonly NonBlankStringList values;

    private BindingMode bindingMode;

    private string propertyPath;

    private string parameterName;

    public BindingDescriptor2(NonBlankStringList a)
    {
        values = a;
        // Path and label start as empty strings rather than null, so Describe can always test them
        // without a null value set here.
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

    public void SetMode(BindingMode a)
    {
        bindingMode = a;
    }

    public string GetPath()
    {
        return propertyPath;
    }

    public void SetPath(string a)
    {
        propertyPath = a;
    }

    public string GetLabel()
    {
        return parameterName;
    }

    public void SetLabel(string a)
    {
        parameterName = a;
    }

    /// <summary>
    /// Produces a brace-wrapped summary; the label is added only when non-empty and the path only
    /// when not blank, both XML-escaped.
    /// </summary>
    public string Describe()
    {
        StringBuilder a = new StringBuilder();
        a.AppendFormat("{{DynamicWhereFormWithValues Values={0}, Mode={1}", GetSource().Join(), GetMode());
        if (!string.IsNullOrEmpty(GetLabel())) a.AppendFormat(", ParameterName={0}", SecurityElement.Escape(GetLabel()));
        if (!string.IsNullOrWhiteSpace(GetPath())) a.AppendFormat(", PropertyPath={0}", SecurityElement.Escape(GetPath()));
        a.Append('}');
        return a.ToString();
    }
}
