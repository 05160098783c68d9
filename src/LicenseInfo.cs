/// <summary>
/// Holds license details as given; nothing is checked or derived here.
/// </summary>
public sealed class LicenseInfo
{
	private readonly string licenseKey;
	private readonly PayloadDispatcher product;
	private readonly PayloadLoader editionType;
	private readonly string statusText;

	public LicenseInfo(string licenseKey, PayloadDispatcher product, PayloadLoader editionType, string statusText)
	{
		this.licenseKey = licenseKey;
		this.product = product;
		this.editionType = editionType;
		this.statusText = statusText;
	}

	public string GetLicenseKey()
	{
		return licenseKey;
	}

	public PayloadDispatcher GetProduct()
	{
		return product;
	}

	/// <summary>
	/// Returns the edition type passed to the constructor unchanged.
	/// </summary>
	public PayloadLoader EncryptedLicenseEditionType
	{
		get { return editionType; }
	}

	public string LicenseStatusText
	{
		get { return statusText; }
	}
}
