/*
 * Implements the .NET RSA abstraction with raw modular arithmetic on BouncyCastle big integers,
 * and builds PKCS#1 v1.5 blocks by hand for encryption (type 2) and signatures (type 1). Key
 * material comes from ImportParameters, or from GenerateKey the first time an export, encryption
 * or signature finds no modulus. Decryption and verification never generate a key. Every block is
 * exactly the constructor's byte size, and PublicOperation and PrivateOperation reject any other
 * length and any value not below the modulus. Public members check disposal first, while the
 * private helpers do not.
 */
using System;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Prng;
using BigInteger = Org.BouncyCastle.Math.BigInteger;

internal sealed class BouncyCastleRsa : RSA
{
    private bool _disposed;
    /// <summary>
    /// Sign and Verify place this between the zero separator and the hash, so its length decides
    /// where the separator falls.
    /// </summary>
    private static readonly byte[] DigestInfoPrefix;
    /// <summary>
    /// Fixed at construction and not changed by importing a key, so every block, ciphertext and
    /// signature length is checked against this value rather than against the imported modulus
    /// length.
    /// </summary>
    private readonly int _keySizeBytes;
    private BigInteger _modulus;
    private BigInteger _publicExponent;
    private BigInteger _p;
    private BigInteger _q;
    private BigInteger _dp;
    private BigInteger _dq;
    private BigInteger _inverseQ;
    private BigInteger _privateExponent;
    /// <summary>
    /// Starts true so that a freshly generated key exports its private parts; ImportParameters
    /// resets it from whether P was supplied.
    /// </summary>
    private bool _hasPrivateKey = true;

    public BouncyCastleRsa(int keySize)
    {
        _disposed = false;
        // Example: 2048 gives 256 bytes, but 1020 gives 127, and 127 * 8 = 1016 differs from 1020,
        // so a size that is not a multiple of 8 is rejected.
        _keySizeBytes = keySize / 8;
        if (_keySizeBytes * 8 != keySize)
        {
            throw new ArgumentException(StringResolver.GetString(-997652065));
        }
    }

    public override void ImportParameters(RSAParameters parameters)
    {
        CheckNotDisposed();
        // The sign argument 1 reads each array as an unsigned big-endian magnitude, so a set high
        // bit in the first byte is not taken as negative.
        _modulus = new BigInteger(1, parameters.Modulus);
        _publicExponent = new BigInteger(1, parameters.Exponent);
        // Only P decides whether ExportParameters includes private parts, while PrivateOperation
        // depends on D alone.
        _hasPrivateKey = parameters.P != null;
        _p = parameters.P != null ? new BigInteger(1, parameters.P) : null;
        _q = parameters.Q != null ? new BigInteger(1, parameters.Q) : null;
        _dp = parameters.DP != null ? new BigInteger(1, parameters.DP) : null;
        _dq = parameters.DQ != null ? new BigInteger(1, parameters.DQ) : null;
        _inverseQ = parameters.InverseQ != null ? new BigInteger(1, parameters.InverseQ) : null;
        _privateExponent = parameters.D != null ? new BigInteger(1, parameters.D) : null;
    }

    public override RSAParameters ExportParameters(bool includePrivateParameters)
    {
        CheckNotDisposed();
        if (_modulus == null)
        {
            // Exporting from an instance that has no key first generates and self-tests a fresh
            // key pair.
            GenerateKey();
        }
        var parameters = new RSAParameters();
        parameters.Modulus = _modulus.ToByteArrayUnsigned();
        parameters.Exponent = _publicExponent.ToByteArrayUnsigned();
        if (includePrivateParameters && _hasPrivateKey)
        {
            parameters.P = _p.ToByteArrayUnsigned();
            parameters.Q = _q.ToByteArrayUnsigned();
            // A value can have fewer significant bytes than its slot, so D is left-padded with
            // zeros to the modulus length and DP, DQ and InverseQ to the prime lengths; for
            // example, a 255-byte D under a 256-byte modulus gains one leading zero.
            parameters.D = ToFixedLength(_privateExponent, parameters.Modulus.Length);
            parameters.DP = ToFixedLength(_dp, parameters.P.Length);
            parameters.DQ = ToFixedLength(_dq, parameters.Q.Length);
            parameters.InverseQ = ToFixedLength(_inverseQ, parameters.Q.Length);
        }
        return parameters;
    }

    public override byte[] EncryptValue(byte[] data)
    {
        CheckNotDisposed();
        // Sends the base class's raw encryption through PKCS#1 v1.5 type 2 padding.
        return EncryptPkcs1(data, false);
    }

    public byte[] EncryptPkcs1(byte[] data, bool useOaep)
    {
        CheckNotDisposed();
        if (useOaep)
        {
            // Only PKCS#1 v1.5 is handled, and an OAEP request fails before any key is generated.
            throw new ArgumentException(StringResolver.GetString(-997650825), StringResolver.GetString(-997650858));
        }
        if (_modulus == null)
        {
            GenerateKey();
        }
        // Example: a 256-byte key and a 32-byte message give 256 - 32 - 3 = 221 padding bytes,
        // where the 3 are the leading 00 02 and the zero separator. At least 11 padding bytes are
        // required, so a 256-byte key carries at most 242 message bytes.
        int paddingLength = _keySizeBytes - data.Length - 3;
        if (paddingLength < 11)
        {
            throw new CryptographicException(StringResolver.GetString(-997650877));
        }
        byte[] block = new byte[_keySizeBytes];
        block[0] = 0;
        block[1] = 2;
        byte[] padding = SecureRandom.CreateRandomBytes(paddingLength);
        for (int i = 0; i < paddingLength; i++)
        {
            // The separator must be the first zero after the header, so each random zero byte is
            // replaced with i % 254 + 1, which always lies in 1..254.
            if (padding[i] == 0)
            {
                padding[i] = (byte)(i % 254 + 1);
            }
        }
        Array.Copy(padding, 0, block, 2, paddingLength);
        block[paddingLength + 2] = 0;
        // Copying to the tail puts the message right after the separator, because 2 +
        // paddingLength + 1 equals _keySizeBytes - data.Length.
        Array.Copy(data, 0, block, _keySizeBytes - data.Length, data.Length);
        return PublicOperation(block);
    }

    public override byte[] DecryptValue(byte[] data)
    {
        CheckNotDisposed();
        return DecryptPkcs1(data, false);
    }

    public byte[] DecryptPkcs1(byte[] data, bool useOaep)
    {
        CheckNotDisposed();
        if (useOaep)
        {
            throw new ArgumentException(StringResolver.GetString(-997650825));
        }
        // PrivateOperation needs a D and an input of exactly _keySizeBytes that is below the
        // modulus, and throws CryptographicException otherwise.
        byte[] block = PrivateOperation(data);
        if (block[0] != 0 || block[1] != 2)
        {
            throw new CryptographicException(StringResolver.GetString(-997650899));
        }
        // The payload starts after the first zero found from index 2 on. The bound stops before
        // the last byte, so a block whose only zero after the header is its final byte is
        // rejected, and an empty payload is never returned.
        for (int i = 2; i < block.Length - 1; i++)
        {
            if (block[i] == 0)
            {
                int start = i + 1;
                int length = block.Length - start;
                byte[] result = new byte[length];
                Array.Copy(block, start, result, 0, length);
                return result;
            }
        }
        throw new CryptographicException(StringResolver.GetString(-997650922));
    }

    public byte[] SignHash(byte[] data, HashAlgorithm hashAlgorithm)
    {
        CheckNotDisposed();
        // Only a SHA256 instance is accepted, which matches the 32-byte hash length that Sign and
        // Verify require.
        CheckHashAlgorithm(hashAlgorithm);
        byte[] hash = hashAlgorithm.ComputeHash(data);
        return Sign(hash);
    }

    public bool VerifyHash(byte[] data, HashAlgorithm hashAlgorithm, byte[] signature)
    {
        CheckNotDisposed();
        CheckHashAlgorithm(hashAlgorithm);
        byte[] hash = hashAlgorithm.ComputeHash(data);
        return Verify(hash, signature);
    }

    public byte[] SignHashByName(byte[] hash, string hashAlgorithmOid)
    {
        CheckNotDisposed();
        // A null or blank OID passes, and the hash is then checked only for its 32-byte length.
        CheckHashAlgorithm(hashAlgorithmOid);
        return Sign(hash);
    }

    public bool VerifyHashByName(byte[] hash, string hashAlgorithmOid, byte[] signature)
    {
        CheckNotDisposed();
        CheckHashAlgorithm(hashAlgorithmOid);
        return Verify(hash, signature);
    }

    public override string KeyExchangeAlgorithm
    {
        get
        {
            CheckNotDisposed();
            return StringResolver.GetString(-997650692);
        }
    }

    public override string SignatureAlgorithm
    {
        get
        {
            CheckNotDisposed();
            return StringResolver.GetString(-997650718);
        }
    }

    public override int KeySize
    {
        get
        {
            CheckNotDisposed();
            return _keySizeBytes * 8;
        }
        set
        {
            CheckNotDisposed();
            // The size is fixed at construction, so setting it always throws, after the disposal
            // check.
            throw new InvalidOperationException(StringResolver.GetString(-997650771));
        }
    }

    private void GenerateKey()
    {
        // KeySize is _keySizeBytes * 8, so the multiple-of-8 check in GenerateKeyParameters always
        // passes when called from here.
        RsaPrivateCrtKeyParameters key = GenerateKeyParameters(KeySize);
        _modulus = key.Modulus;
        _publicExponent = key.PublicExponent;
        _p = key.P;
        _q = key.Q;
        _privateExponent = key.Exponent;
        _dp = key.DP;
        _dq = key.DQ;
        _inverseQ = key.QInv;
        // Self-test: a random value one byte shorter than the key, padded on the left with a zero
        // byte, stays below a full-length modulus. Encrypting and then decrypting it must give it
        // back unchanged, otherwise a CryptographicException is thrown.
        byte[] test = SecureRandom.CreateRandomBytes(_keySizeBytes - 1);
        test = PadLeft(test, _keySizeBytes);
        byte[] encrypted = PublicOperation(test);
        byte[] decrypted = PrivateOperation(encrypted);
        if (!AreEqual(test, 0, decrypted, 0, _keySizeBytes))
        {
            throw new CryptographicException(StringResolver.GetString(-997650812));
        }
    }

    private static RsaPrivateCrtKeyParameters GenerateKeyParameters(int keySize)
    {
        if (keySize % 8 != 0)
        {
            throw new ArgumentException(StringResolver.GetString(-997650592));
        }
        var generator = new RsaKeyPairGenerator();
        var parameters = new Org.BouncyCastle.Crypto.KeyGenerationParameters(
            new Org.BouncyCastle.Security.SecureRandom(new CryptoApiRandomGenerator()), keySize);
        generator.Init(parameters);
        return (RsaPrivateCrtKeyParameters)generator.GenerateKeyPair().Private;
    }

    private static byte[] ToFixedLength(BigInteger value, int length)
    {
        // Pads with zeros on the left; a value longer than the target length throws rather than
        // being truncated.
        byte[] bytes = value.ToByteArrayUnsigned();
        if (bytes.Length == length)
        {
            return bytes;
        }
        if (bytes.Length > length)
        {
            throw new ArgumentException(StringResolver.GetString(-997650628), StringResolver.GetString(-997650659));
        }
        byte[] result = new byte[length];
        Array.Copy(bytes, 0, result, length - bytes.Length, bytes.Length);
        return result;
    }

    private byte[] PublicOperation(byte[] input)
    {
        if (_modulus == null)
        {
            throw new CryptographicException(StringResolver.GetString(-997650666));
        }
        if (input.Length != _keySizeBytes)
        {
            throw new CryptographicException(StringResolver.GetString(-997650448));
        }
        var value = new BigInteger(1, input);
        // Inputs must be strictly less than the modulus, because equal or larger values would wrap
        // around under the modular arithmetic.
        if (value.CompareTo(_modulus) >= 0)
        {
            throw new CryptographicException(StringResolver.GetString(-997650485));
        }
        // ToByteArrayUnsigned drops leading zero bytes of the ModPow result, so PadLeft restores
        // the fixed block length.
        return PadLeft(value.ModPow(_publicExponent, _modulus).ToByteArrayUnsigned(), _keySizeBytes);
    }

    private byte[] PrivateOperation(byte[] input)
    {
        if (_privateExponent == null)
        {
            throw new CryptographicException(StringResolver.GetString(-997650510));
        }
        if (input.Length != _keySizeBytes)
        {
            throw new CryptographicException(StringResolver.GetString(-997650540));
        }
        var value = new BigInteger(1, input);
        if (value.CompareTo(_modulus) >= 0)
        {
            throw new CryptographicException(StringResolver.GetString(-997650485));
        }
        // Uses D directly; the CRT values P, Q, DP, DQ and InverseQ are kept only for export.
        return PadLeft(value.ModPow(_privateExponent, _modulus).ToByteArrayUnsigned(), _keySizeBytes);
    }

    private byte[] Sign(byte[] hash)
    {
        if (_modulus == null)
        {
            GenerateKey();
        }
        if (hash.Length != 32)
        {
            throw new CryptographicException(StringResolver.GetString(-997651345));
        }
        byte[] block = new byte[_keySizeBytes];
        block[0] = 0;
        block[1] = 1;
        // Example layout for a 256-byte key: bytes 0 and 1 are 00 01, bytes from 2 up to separator
        // - 1 are FF, then come a 00 byte, the prefix, and the 32-byte hash filling the last 32
        // bytes.
        int separator = _keySizeBytes - hash.Length - DigestInfoPrefix.Length - 1;
        for (int i = 2; i < separator; i++)
        {
            block[i] = 255;
        }
        block[separator] = 0;
        Array.Copy(DigestInfoPrefix, 0, block, separator + 1, DigestInfoPrefix.Length);
        Array.Copy(hash, 0, block, _keySizeBytes - hash.Length, hash.Length);
        return PrivateOperation(block);
    }

    private bool Verify(byte[] hash, byte[] signature)
    {
        // Malformed input gives false instead of an exception. This includes having no key at all,
        // because the CryptographicException from PublicOperation is caught below.
        if (hash.Length != 32)
        {
            return false;
        }
        if (signature.Length != _keySizeBytes)
        {
            return false;
        }
        try
        {
            byte[] block = PublicOperation(signature);
            if (block[0] != 0 || block[1] != 1)
            {
                return false;
            }
            int separator = _keySizeBytes - hash.Length - DigestInfoPrefix.Length - 1;
            for (int i = 2; i < separator; i++)
            {
                if (block[i] != 255)
                {
                    return false;
                }
            }
            if (block[separator] != 0)
            {
                return false;
            }
            // Verify rebuilds the same layout that Sign produces and requires every byte to match
            // exactly.
            if (!AreEqual(block, separator + 1, DigestInfoPrefix, 0, DigestInfoPrefix.Length))
            {
                return false;
            }
            return AreEqual(block, _keySizeBytes - hash.Length, hash, 0, hash.Length);
        }
        catch (CryptographicException)
        {
            return false;
        }
    }

    private static bool AreEqual(byte[] first, int firstOffset, byte[] second, int secondOffset, int length)
    {
        // Compares length bytes starting at each offset; both ranges must lie within their arrays,
        // or indexing throws.
        int end = firstOffset + length;
        int i = firstOffset;
        int j = secondOffset;
        while (i < end)
        {
            if (first[i] != second[j])
            {
                return false;
            }
            i++;
            j++;
        }
        return true;
    }

    private static byte[] PadLeft(byte[] data, int length)
    {
        // An input already at or beyond the length is returned as the same array, neither copied
        // nor truncated.
        if (data.Length >= length)
        {
            return data;
        }
        byte[] result = new byte[length];
        int offset = length - data.Length;
        for (int i = 0; i < offset; i++)
        {
            result[i] = 0;
        }
        Array.Copy(data, 0, result, offset, data.Length);
        return result;
    }

    private static void CheckHashAlgorithm(HashAlgorithm hashAlgorithm)
    {
        if (!(hashAlgorithm is SHA256))
        {
            throw new ArgumentException(StringResolver.GetString(-997651378));
        }
    }

    private static void CheckHashAlgorithm(string hashAlgorithmOid)
    {
        if (string.IsNullOrWhiteSpace(hashAlgorithmOid))
        {
            return;
        }
        // Case-insensitive match against the OID that CryptoConfig maps from a resolved algorithm
        // name.
        if (string.Compare(hashAlgorithmOid, CryptoConfig.MapNameToOID(StringResolver.GetString(-997651440)), true) == 0)
        {
            return;
        }
        throw new ArgumentException(StringResolver.GetString(-997651378));
    }

    private void CheckNotDisposed()
    {
        if (_disposed)
        {
            throw new ObjectDisposedException(StringResolver.GetString(-997651441));
        }
    }

    protected override void Dispose(bool disposing)
    {
        // Repeated calls do nothing. Key references are cleared only when disposing is true, but
        // the object is marked disposed in both cases, so later public calls throw
        // ObjectDisposedException.
        if (!_disposed)
        {
            if (disposing)
            {
                _modulus = null;
                _publicExponent = null;
                _p = null;
                _q = null;
                _dp = null;
                _dq = null;
                _inverseQ = null;
                _privateExponent = null;
            }
            _disposed = true;
        }
    }
}
