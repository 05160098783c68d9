using System.IO;

/// <summary>
/// The outcome of installing an authenticated licence: on success the installed licence, otherwise
/// the reason and the licence the key described.
/// </summary>
public sealed class AuthenticatedLicenseInstallResult
{
    public AuthenticatedLicenseInstallResult(bool success, string message, ActivationLicense invalidLicense, ActivationLicense authenticatedLicense)
    {
        Success = success;
        Message = message;
        InvalidLicense = invalidLicense;
        AuthenticatedLicense = authenticatedLicense;
    }

    public bool Success { get; }

    public string Message { get; }

    public ActivationLicense InvalidLicense { get; }

    public ActivationLicense AuthenticatedLicense { get; }
}

/// <summary>
/// The person a licence was issued to.
/// </summary>
public sealed class LicenseOwner
{
    public string Name { get; set; }

    public string Email { get; set; }

    public string Phone { get; set; }
}

/// <summary>
/// The outcome of copying a text to the clipboard.
/// </summary>
public sealed class ClipboardCopyResult
{
    public ClipboardCopyResult(string failureReason)
    {
        FailureReason = failureReason;
    }

    public bool Failure => FailureReason != null;

    public string FailureReason { get; }
}

/// <summary>
/// A licence encrypted for storage.
/// </summary>
public sealed class EncryptedAuthenticatedLicense
{
    public EncryptedAuthenticatedLicense(Stream encryptedStream)
    {
        EncryptedStream = encryptedStream;
    }

    public Stream EncryptedStream { get; }
}

/// <summary>
/// A file dialog's answer: whether the user chose a file, and which.
/// </summary>
public sealed class FileDialogResult
{
    public FileDialogResult(bool result, string selectedFile)
    {
        Result = result;
        SelectedFile = selectedFile;
    }

    public bool Result { get; }

    public string SelectedFile { get; }
}

/// <summary>
/// The answer to the licence-saved message: whether the reseller's e-mail address is to be copied.
/// </summary>
public sealed class LicenseSavedPromptResult
{
    public LicenseSavedPromptResult(bool copyEmailAddress)
    {
        CopyEmailAddress = copyEmailAddress;
    }

    public bool CopyEmailAddress { get; }
}
