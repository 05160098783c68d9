// Types of the values the hidden licence code hands back (ModuleHost, ResourceLicenseProvider,
// ActivationLicense, LicenseInfo). What they hold is in that code, which the first commit does not
// have, so they have no members here.

public abstract class ResolverBase
{
}

public sealed class LicenseData
{
}

public sealed class ValueNode3
{
}

public sealed class SecondaryBootstrapper
{
}

public sealed class Bootstrapper
{
}

public sealed class LicenseKeyProvider
{
}

public sealed class PayloadLoader
{
}

public delegate void ExceptionHandler(object sender, ExceptionEventArgs e);
