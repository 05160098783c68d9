/*
 * License whose key, product code and seat count are each returned only after ValidateLicense
 * runs.
 */
using System.ComponentModel;

/// <summary>
///   License granted to the running product.
/// </summary>
public sealed partial class ProtectedLicense : License
{
  private bool isValid;
  private string licenseKey;
  private string productCode;
  private int seatCount;

  /// <summary>
  /// The arguments reach Initialize in a different order: key, then seats, then product.
  /// </summary>
  public ProtectedLicense(string key, int seats, string product)
  {
    Initialize(key, seats, product);
  }

  public override string LicenseKey
  {
    get
    {
      ValidateLicense();
      return licenseKey;
    }
  }

  public string GetProductCode()
  {
    ValidateLicense();
    return productCode;
  }

  public int GetSeatCount()
  {
    ValidateLicense();
    return seatCount;
  }
}
