/// <summary>
/// The RSA key that encrypts the settings files (resolved from ServiceLocator and handed to the
/// settings encryptor, whose work runs in the hidden licence code).
/// </summary>
public interface IRsaCipher
{
}
