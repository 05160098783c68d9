/*
 * Holds a report document's layout, state, title and version settings as private fields behind get
 * and set methods. Serialization, text and byte checks, the change hook and setup are handed to an
 * engine fetched from ManifestResourceProvider. Each delegated method packs this object and its
 * arguments into an object array. It passes that array, the provider's resource stream and a fixed
 * key string to Execute when nothing comes back, or to Evaluate when the result is cast to the
 * return type. Most accessors call OnChanging before touching their field, so that engine routine
 * runs on reads as well as writes. The label accessors and SetIsEnabled skip it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml;

public sealed class DocumentSettings : ReportDocument
{
    public enum ProtocolVersion
    {
        Version6_0 = 0,
    }
    private bool _saxParsedInternalNames;
    private string _title;
    /// <summary>
    /// SetTitle assigns this from ServiceLocator each time the title changes, and GetCache returns
    /// that instance as it is.
    /// </summary>
    private IRsaCipher _cache;
    private int _width;
    private int _height;
    private int _margin;
    private bool _isVisible;
    private bool _isEnabled;
    private bool _isReadOnly;
    private bool _isSelected;
    private ProtocolVersion _version;
    private string _label;

    /// <summary>
    /// Runs Initialize, the engine routine for setup, before the new object is handed back to the
    /// caller.
    /// </summary>
    public DocumentSettings()
    {
        Initialize();
    }

    public ProtocolVersion GetVersion()
    {
        OnChanging();
        return _version;
    }

    public void SetVersion(ProtocolVersion version)
    {
        OnChanging();
        _version = version;
    }

    public string GetTitle()
    {
        OnChanging();
        return _title;
    }

    public void SetTitle(string title)
    {
        OnChanging();
        // The cipher is resolved again only when the title changes by string value: setting "A"
        // and then "A" resolves once, and setting null on a null title resolves nothing.
        if (title != _title)
        {
            _title = title;
            _cache = ServiceLocator.ResolveService<IRsaCipher>();
        }
    }

    /// <summary>
    /// Unlike most accessors here, the label getter and setter do not call OnChanging, so reading
    /// or writing the label never triggers that engine routine.
    /// </summary>
    public string GetLabel()
    {
        return _label;
    }

    public void SetLabel(string label)
    {
        _label = label;
    }

    public bool GetIsEnabled()
    {
        OnChanging();
        return _isEnabled;
    }

    public void SetIsEnabled(bool isEnabled)
    {
        // Stores the flag without calling OnChanging, while GetIsEnabled does call it.
        _isEnabled = isEnabled;
    }

    public int GetWidth()
    {
        OnChanging();
        return _width;
    }

    public void SetWidth(int width)
    {
        OnChanging();
        _width = width;
    }

    public int GetHeight()
    {
        OnChanging();
        return _height;
    }

    public void SetHeight(int height)
    {
        OnChanging();
        _height = height;
    }

    public int GetMargin()
    {
        OnChanging();
        return _margin;
    }

    public void SetMargin(int margin)
    {
        OnChanging();
        _margin = margin;
    }

    public bool GetIsVisible()
    {
        OnChanging();
        return _isVisible;
    }

    public void SetIsVisible(bool isVisible)
    {
        OnChanging();
        _isVisible = isVisible;
    }

    public bool GetIsReadOnly()
    {
        OnChanging();
        return _isReadOnly;
    }

    public void SetIsReadOnly(bool isReadOnly)
    {
        OnChanging();
        _isReadOnly = isReadOnly;
    }

    public bool GetIsSelected()
    {
        OnChanging();
        return _isSelected;
    }

    public void SetIsSelected(bool isSelected)
    {
        OnChanging();
        _isSelected = isSelected;
    }

    public IRsaCipher GetCache()
    {
        OnChanging();
        return _cache;
    }

    public override void WriteXml(XmlWriter writer, bool full)
    {
        object[] data = { this, writer, full };
        ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "Nn9P^OcYci", data);
    }

    public override void ReadXml(XmlReader reader)
    {
        object[] data = { this, reader };
        ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "imF$WOcYci", data);
    }

    public string Transform(string value)
    {
        object[] data = { this, value };
        // Evaluate returns object, so this cast throws InvalidCastException if the engine's result
        // is not a string.
        return (string) ManifestResourceProvider.GetEngine().Evaluate(ManifestResourceProvider.GetResourceStream(), "h;=K`OcYci", data);
    }

    public bool Matches(string value, string expected)
    {
        object[] data = { this, value, expected };
        // Unboxing to bool throws if the engine returns null or a value of another type.
        return (bool) ManifestResourceProvider.GetEngine().Evaluate(ManifestResourceProvider.GetResourceStream(), "=PoC0OcYci", data);
    }

    public byte[] Compute(byte[] input)
    {
        object[] data = { this, input };
        return (byte[]) ManifestResourceProvider.GetEngine().Evaluate(ManifestResourceProvider.GetResourceStream(), "b1MuFOcYci", data);
    }

    public bool Verify(byte[] input, byte[] expected)
    {
        object[] data = { this, input, expected };
        return (bool) ManifestResourceProvider.GetEngine().Evaluate(ManifestResourceProvider.GetResourceStream(), "VqI?$OcYci", data);
    }

    /// <summary>
    /// An overload, not an override: it adds includeDefaults and uses its own engine key, so
    /// callers holding a ReportDocument reference reach only the two-argument override.
    /// </summary>
    public void WriteXml(XmlWriter writer, bool full, bool includeDefaults)
    {
        object[] data = { this, writer, full, includeDefaults };
        ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "3lI;LOcYci", data);
    }

    public string Describe(bool full, bool includeDefaults)
    {
        object[] data = { this, full, includeDefaults };
        return (string) ManifestResourceProvider.GetEngine().Evaluate(ManifestResourceProvider.GetResourceStream(), "?H8=sOcYci", data);
    }

    /// <summary>
    /// Most accessors in this class call this first, so whatever the engine does here runs on each
    /// of those reads and writes, not only when a value changes.
    /// </summary>
    protected override void OnChanging()
    {
        object[] data = { this };
        ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "%Fp`0OcYci", data);
    }

    protected override void OnVisibilityChanged(bool isVisible)
    {
        object[] data = { this, isVisible };
        ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "J_$*POcYci", data);
    }

    private void Initialize()
    {
        object[] data = { this };
        ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "*n6I@OcYci", data);
    }
}
