using System.Security.Cryptography;

/// <summary>
/// Thrown when a decrypted last block does not carry valid padding.
/// </summary>
internal sealed class InvalidPaddingException : CryptographicException
{
    public InvalidPaddingException(string message)
        : base(message)
    {
    }
}
