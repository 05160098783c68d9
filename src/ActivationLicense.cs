/*
 * Holds the fields of an activation licence and exposes them through getters, setters and a few
 * properties, each of which calls VerifyState before touching its field. Every other piece of
 * behaviour is handed to the engine returned by ManifestResourceProvider.GetEngine(). This covers
 * initialization, state checking, matching, saving, XML and text reading and writing, and
 * disposal. Each such call passes the resource stream, a string identifier and an object array of
 * arguments. npz is used where a result is returned and cast, and ntg where nothing is returned.
 * Both constructors run initialization through the engine before any accessor can be used.
 */
using System;
using System.ComponentModel;
using System.Xml;

/// <summary>
/// A License subclass whose own members only store and return values; any checks or conversions
/// happen in the engine calls.
/// </summary>
public sealed class ActivationLicense : License
{
    private bool _disposed;

    private string _productName;
    private Bootstrapper _edition;
    private string _licenseKey;
    private int _seatCount;
    private string _owner;
    private string _computerId;
    private string _activationCode;
    private string _supportEmail;
    private DateTime? _issueDate;
    private DateTime? _expiryDate;
    private int? _trialDays;
    private int? _gracePeriodDays;
    private DateTime? _lastCheckDate;
    private bool? _isOffline;
    private string _notes;

    public ActivationLicense()
    {
        // Runs before the four-argument constructor body, because that constructor chains here
        // with this().
        Initialize();
    }

    public ActivationLicense(string productName, string key, string id, string computerid)
        : this()
    {
        // Runs after the parameterless Initialize, so the engine sees this instance twice: once
        // with no values, then with productName, key, id and computerid in that order.
        Initialize(productName, key, id, computerid);
    }

    public string ProductName
    {
        get
        {
            VerifyState();
            return _productName;
        }
        set
        {
            VerifyState();
            _productName = value;
        }
    }

    public Bootstrapper GetEdition()
    {
        VerifyState();
        return _edition;
    }

    public void SetEdition(Bootstrapper value)
    {
        VerifyState();
        _edition = value;
    }

    public string GetLicenseKey()
    {
        VerifyState();
        return _licenseKey;
    }

    public void SetLicenseKey(string value)
    {
        VerifyState();
        _licenseKey = value;
    }

    public override string LicenseKey
    {
        // VerifyState runs twice on each read here, once directly and once inside GetLicenseKey.
        get
        {
            VerifyState();
            return GetLicenseKey();
        }
    }

    /// <summary>
    /// There is no setter, so callers can read the seat count but not change it through a public
    /// member.
    /// </summary>
    public int GetSeatCount()
    {
        VerifyState();
        return _seatCount;
    }

    public string GetOwner()
    {
        VerifyState();
        return _owner;
    }

    /// <summary>
    /// The licence's owner (GetOwner) as the licence window reads it.
    /// </summary>
    public LicenseOwner LicenseOwner
    {
        get
        {
            VerifyState();
            // A new LicenseOwner is built on each read, so setting Name on the returned object
            // leaves _owner unchanged.
            return new LicenseOwner { Name = _owner };
        }
    }

    public string ComputerID
    {
        get
        {
            VerifyState();
            return _computerId;
        }
        set
        {
            VerifyState();
            _computerId = value;
        }
    }

    public string GetActivationCode()
    {
        VerifyState();
        return _activationCode;
    }

    public void SetActivationCode(string value)
    {
        VerifyState();
        _activationCode = value;
    }

    public string GetSupportEmail()
    {
        VerifyState();
        return _supportEmail;
    }

    public void SetSupportEmail(string value)
    {
        VerifyState();
        _supportEmail = value;
    }

    public DateTime? GetIssueDate()
    {
        VerifyState();
        return _issueDate;
    }

    public void SetIssueDate(DateTime? value)
    {
        VerifyState();
        _issueDate = value;
    }

    public DateTime? GetExpiryDate()
    {
        VerifyState();
        return _expiryDate;
    }

    public void SetExpiryDate(DateTime? value)
    {
        VerifyState();
        _expiryDate = value;
    }

    public int? GetTrialDays()
    {
        VerifyState();
        return _trialDays;
    }

    public void SetTrialDays(int? value)
    {
        VerifyState();
        _trialDays = value;
    }

    public int? GetGracePeriodDays()
    {
        VerifyState();
        return _gracePeriodDays;
    }

    public void SetGracePeriodDays(int? value)
    {
        VerifyState();
        _gracePeriodDays = value;
    }

    public bool HasGracePeriod()
    {
        VerifyState();
        // This is true for any stored value, including 0 or a negative number of days; only null
        // means no grace period.
        return GetGracePeriodDays().HasValue;
    }

    public DateTime? GetLastCheckDate()
    {
        VerifyState();
        return _lastCheckDate;
    }

    public void SetLastCheckDate(DateTime? value)
    {
        VerifyState();
        _lastCheckDate = value;
    }

    public bool? GetIsOffline()
    {
        VerifyState();
        return _isOffline;
    }

    public void SetIsOffline(bool? value)
    {
        VerifyState();
        _isOffline = value;
    }

    public string GetNotes()
    {
        VerifyState();
        return _notes;
    }

    public void SetNotes(string value)
    {
        VerifyState();
        _notes = value;
    }

    public bool HasNotes()
    {
        VerifyState();
        // An empty string still counts as notes; only null counts as absent.
        return _notes != null;
    }

    public bool Matches(DocumentSettings type)
    {
        // The engine receives this licence first and the settings second.
        object[] args = new object[] { this, type };
        // The engine result is unboxed to bool, so a null result throws NullReferenceException and
        // a non-bool result throws InvalidCastException.
        return (bool)ManifestResourceProvider.GetEngine().npz(ManifestResourceProvider.GetResourceStream(), ":/$q=OcYci", args);
    }

    public void SaveWithStore(DocumentSettings type)
    {
        object[] args = new object[] { this, type };
        // Nothing is returned, so any failure can only surface as an exception from the engine
        // call.
        ManifestResourceProvider.GetEngine().ntg(ManifestResourceProvider.GetResourceStream(), "a\\A%dOcYci", args);
    }

    public void SaveWithSource(ProtectedLicense source)
    {
        object[] args = new object[] { this, source };
        // It uses the same array shape as SaveWithStore, this licence followed by the source, but
        // a different identifier.
        ManifestResourceProvider.GetEngine().ntg(ManifestResourceProvider.GetResourceStream(), "UJI/@OcYci", args);
    }

    public static ActivationLicense ReadFromXml(XmlTextReader reader)
    {
        object[] args = new object[] { reader };
        // A null engine result passes through the cast as null, while any other type throws
        // InvalidCastException.
        return (ActivationLicense)ManifestResourceProvider.GetEngine().npz(ManifestResourceProvider.GetResourceStream(), ">>(6IOcYci", args);
    }

    public static ActivationLicense LoadFromText(string FileName)
    {
        object[] args = new object[] { FileName };
        return (ActivationLicense)ManifestResourceProvider.GetEngine().npz(ManifestResourceProvider.GetResourceStream(), "ATF'%OcYci", args);
    }

    public static ActivationLicense Parse(string _str)
    {
        object[] args = new object[] { _str };
        return (ActivationLicense)ManifestResourceProvider.GetEngine().npz(ManifestResourceProvider.GetResourceStream(), "\\>5CUOcYci", args);
    }

    public static void WriteToXml(XmlTextWriter writer, ActivationLicense Template)
    {
        object[] args = new object[] { writer, Template };
        // The writer comes first and the licence second in the argument array, the reverse of the
        // instance save methods.
        ManifestResourceProvider.GetEngine().ntg(ManifestResourceProvider.GetResourceStream(), "MPcZ)OcYci", args);
    }

    public static void WriteToPath(string FileName, ActivationLicense Template)
    {
        object[] args = new object[] { FileName, Template };
        ManifestResourceProvider.GetEngine().ntg(ManifestResourceProvider.GetResourceStream(), ":nj5@OcYci", args);
    }

    public static string Serialize(ActivationLicense Template)
    {
        object[] args = new object[] { Template };
        // The result is cast to string, so a non-string engine result throws InvalidCastException.
        return (string)ManifestResourceProvider.GetEngine().npz(ManifestResourceProvider.GetResourceStream(), "SZJ*BOcYci", args);
    }

    private static void WriteElement(XmlTextWriter writer, string name, string value)
    {
        // This is a private helper, and nothing shown here calls it.
        object[] args = new object[] { writer, name, value };
        ManifestResourceProvider.GetEngine().ntg(ManifestResourceProvider.GetResourceStream(), "<32@NOcYci", args);
    }

    private static string ReadElement(XmlTextReader reader)
    {
        object[] args = new object[] { reader };
        return (string)ManifestResourceProvider.GetEngine().npz(ManifestResourceProvider.GetResourceStream(), ">cj9WOcYci", args);
    }

    private string BuildText()
    {
        object[] args = new object[] { this };
        return (string)ManifestResourceProvider.GetEngine().npz(ManifestResourceProvider.GetResourceStream(), "CI\"/NOcYci", args);
    }

    protected void VerifyState()
    {
        object[] args = new object[] { this };
        // Every accessor calls this first, so an exception thrown by the engine stops the read or
        // write before the field is touched.
        ManifestResourceProvider.GetEngine().ntg(ManifestResourceProvider.GetResourceStream(), "DFKhVOcYci", args);
    }

    public sealed override void Dispose()
    {
        object[] args = new object[] { this };
        // This is sealed so subclasses cannot replace disposal; the work is done by the engine
        // with this instance as the only argument.
        ManifestResourceProvider.GetEngine().ntg(ManifestResourceProvider.GetResourceStream(), "5=Up(OcYci", args);
    }

    protected void OnDisposing(bool disposing)
    {
        object[] args = new object[] { this, disposing };
        // The disposing flag is passed through unchanged after this instance.
        ManifestResourceProvider.GetEngine().ntg(ManifestResourceProvider.GetResourceStream(), "%Bbt^OcYci", args);
    }

    private void Initialize()
    {
        object[] args = new object[] { this };
        // This is called only from the parameterless constructor, with this instance as the only
        // argument.
        ManifestResourceProvider.GetEngine().ntg(ManifestResourceProvider.GetResourceStream(), "A42]KOcYci", args);
    }

    private void Initialize(string productName, string productKey, string id, string computerId)
    {
        object[] args = new object[] { this, productName, productKey, id, computerId };
        ManifestResourceProvider.GetEngine().ntg(ManifestResourceProvider.GetResourceStream(), "$V-JJOcYci", args);
    }
}
