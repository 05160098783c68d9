/// <summary>
/// The product family of an authenticated licence, as the licence code hands it to the licence
/// window: who sold the licence and where the reseller's installation key file lies.
/// </summary>
public interface IFieldMapper
{
    ResellerContactData ResellerContactData { get; }

    string ResellerInstallationKeyFilePath { get; }
}

/// <summary>
/// How to reach the reseller who gave out a licence.
/// </summary>
public sealed class ResellerContactData
{
    public string ContactName { get; set; }

    public string ContactEmail { get; set; }

    public string ContactPhone { get; set; }
}
