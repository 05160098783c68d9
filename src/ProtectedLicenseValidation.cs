using System.ComponentModel;

/// <summary>
/// The check behind every ProtectedLicense reader. The code that validates the key is hidden and
/// not in the first commit, so no licence passes it.
/// </summary>
public sealed partial class ProtectedLicense
{
  private void Initialize(string key, int seats, string product)
  {
    licenseKey = key;
    seatCount = seats;
    productCode = product;
  }

  private void ValidateLicense()
  {
    if (!isValid)
    {
      throw new LicenseException(typeof(ProtectedLicense), this);
    }
  }

  public override void Dispose()
  {
  }
}
