// Stand-in for the licence server the program's licence window talks to (authenticating a computer
// with an authentication key, releasing it again) and for the licensing library's check of such a
// key. Neither can be had here, so this stand-in refuses everything: no key is valid and every
// request is refused. Written from the program's callers only.

/// <summary>
/// The licensing library's check of an authentication key's form: every key is refused.
/// </summary>
public static class AuthenticatedLicenseUtility
{
    public static bool IsValidAuthenticationKey(string authenticationKey)
    {
        return false;
    }
}

/// <summary>
/// The licence server: every request is refused, with the reason given back.
/// </summary>
public static class LicenseServer
{
    public const string Refusal = "The licence server refused the request.";

    public static bool Authenticate(string productName, string authenticationKey, out string failureReason)
    {
        failureReason = Refusal;
        return false;
    }

    public static bool Deauthenticate(string productName, string computerId, out string failureReason)
    {
        failureReason = Refusal;
        return false;
    }
}
