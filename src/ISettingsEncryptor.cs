using System;
using System.Collections;
using System.Security.Cryptography;

/// <summary>
/// Disposable helper that creates encrypt and decrypt transforms, reads and writes a setting
/// through an IRsaCipher, and converts strings and Hashtables to and from bytes.
/// </summary>
internal interface ISettingsEncryptor : IDisposable
{
    void Clear();

    ICryptoTransform CreateEncryptor();

    ICryptoTransform CreateDecryptor();

    string ReadSetting(IRsaCipher cipher);

    void WriteSetting(IRsaCipher cipher, string value);

    byte[] SerializeTable(Hashtable table);

    Hashtable DeserializeTable(byte[] data);

    byte[] ToBytes(string value);

    string FromBytes(byte[] data);
}
