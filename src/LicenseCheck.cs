using System;
using PortfolioManager.License;

/// <summary>
/// The licence check the application runs before its first window, through the program's licence
/// front end (ReportPrinter2 over ModuleHost's licence services). Both run in the built-in
/// interpreter, which also shows the evaluation or licence window when the licence is not valid.
/// </summary>
public static class LicenseCheck
{
    /// <summary>
    /// The licence the check yields, or null when it does not pass: the licence is not valid, or
    /// the licence code refused to run (it then throws, and the refusal is logged).
    /// </summary>
    public static LicenseInfo Run(ILogWriter logger)
    {
        try
        {
            ModuleHost host = ModuleHost.GetInstance();
            using (var licence = new ReportPrinter2(host))
            {
                AuthenticatedLicenseStatusType status = licence.GetResult();
                if (status != AuthenticatedLicenseStatusType.Valid)
                {
                    return null;
                }
                // The product and edition are values only the licence code builds; the licence
                // carries the installed key and the status.
                ActivationLicense installed = host.GetQuaternaryService();
                return new LicenseInfo(installed.GetLicenseKey(), null, null, status.ToString());
            }
        }
        catch (Exception ex)
        {
            logger.LogError("The licence check failed", ex, nameof(Run), "LicenseCheck.cs", 35);
            return null;
        }
    }
}
