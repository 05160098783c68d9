/*
 * Creates encrypting and decrypting transforms for a block cipher set up with a mode, padding, key
 * and IV. It first tries a SymmetricAlgorithm type loaded by reflection from an assembly named
 * through StringResolver, and keeps the type in a static field shared by all instances. If no such
 * type can be created, it falls back to an in-process transform chain built from BufferedSource
 * and CryptoTransform, with optional Pkcs7 padding. Setters only store values and mark the
 * settings pending; the values take effect when the next transform is created.
 */
using System;

internal sealed partial class SymmetricCipher : IDisposable {
    private BlockMode _cipherMode;
    private PaddingKind _paddingMode;
    private byte[] _key;
    private byte[] _iv;
    /// <summary>
    /// Shared lookup state. It is null before the first lookup, LoadFailedMarker while a lookup
    /// runs or after one failed, and otherwise the provider type that was found.
    /// </summary>
    private static Type SymmetricProvider;
    /// <summary>
    /// Once true, every later call skips the reflection path and uses the in-process transforms.
    /// </summary>
    private bool _useCachedSymmetricAlgorithm;
    /// <summary>
    /// Set by each setter so that the next CreateCryptoTransform copies the settings onto the
    /// cached algorithm.
    /// </summary>
    private bool _initPending;
    private System.Security.Cryptography.SymmetricAlgorithm _cachedAlgorithm;
    /// <summary>
    /// Stands in SymmetricProvider once the lookup found no provider type.
    /// </summary>
    private sealed class LoadFailedMarker {
    }

    public SymmetricCipher() {
        SetBlockMode(BlockMode.CBC);
    }

    public void Dispose() {
        // Only the cached provider object is released here.
        _cachedAlgorithm?.Dispose();
    }

    /// <summary>
    /// Specifies the mode of encryption. The default is CBC.
    /// </summary>
    public BlockMode GetBlockMode() {
        return _cipherMode;
    }

    public void SetBlockMode(BlockMode value) {
        // Setting the same mode again leaves the pending flag unchanged.
        if (_cipherMode == value) {
            return;
        }
        _cipherMode = value;
        _initPending = true;
    }

    public PaddingKind GetPaddingMode() {
        return _paddingMode;
    }

    public void SetPaddingMode(PaddingKind value) {
        if (_paddingMode == value) {
            return;
        }
        _paddingMode = value;
        _initPending = true;
    }

    /// <summary>
    /// Specifies the symmetric key that is used for encryption and decryption.
    /// </summary>
    public byte[] GetKey() {
        return _key;
    }

    /// <summary>
    /// Stores the caller's array itself, so later changes to its bytes reach the next transform
    /// that applies the key.
    /// </summary>
    public void SetKey(byte[] value) {
        _key = value;
        _initPending = true;
    }

    /// <summary>
    /// Specifies the initialization vector (IV) for the symmetric algorithm.
    /// </summary>
    public byte[] GetIv() {
        return _iv;
    }

    public void SetIv(byte[] value) {
        _iv = value;
        _initPending = true;
    }

    private static System.Security.Cryptography.SymmetricAlgorithm CreateSymmetricCryptoServiceProvider() {
        if (SymmetricProvider != null) {
            if (SymmetricProvider == typeof(LoadFailedMarker)) {
                return null;
            }
            return Activator.CreateInstance( SymmetricProvider ) as System.Security.Cryptography.SymmetricAlgorithm;
        }
        // The marker is written before loading, so a failed lookup makes later calls return null
        // at once instead of trying again.
        System.Threading.Volatile.Write(
                                        ref SymmetricProvider,
                                        typeof( LoadFailedMarker ) );
        System.Reflection.Assembly fipsAssembly = null;
        try {
            var assembly = System.Reflection.Assembly.Load( StringResolver.GetString( -997478126 ) );
            fipsAssembly = assembly;
        } catch {
            // Ignore exception as they are handled below
        }
        if( fipsAssembly == null ) {
            return null;
        }
        try {
            // Tries two type names in turn. The first one that can be created becomes the shared
            // provider type.
            var t = fipsAssembly.GetType( StringResolver.GetString( -997477959 ) );
            if (t != null) {
                var result = Activator.CreateInstance(t) as System.Security.Cryptography.SymmetricAlgorithm;
                System.Threading.Volatile.Write(ref SymmetricProvider, t);
                return result;
            }
        } catch {
            // Ignore failure loading the class
        }
        try {
            var t = fipsAssembly.GetType( StringResolver.GetString( -997478011 ) );
            if (t != null) {
                var result = Activator.CreateInstance(t) as System.Security.Cryptography.SymmetricAlgorithm;
                System.Threading.Volatile.Write(
                    ref SymmetricProvider,
                    t );
                return result;
            }
        } catch {
            // Ignore failure loading the class
        }
        // Neither type was found, so the marker stays and callers use the fallback path.
        return null;
    }

    private static System.Security.Cryptography.CipherMode ConvertCipherMode(BlockMode cipherMode) {
        if (cipherMode == BlockMode.CBC) {
            return System.Security.Cryptography.CipherMode.CBC;
        }
        // Only CBC has a platform mapping; any other mode throws.
        throw new System.InvalidOperationException(StringResolver.GetString(-997476781));
    }

    private static System.Security.Cryptography.PaddingMode ConvertPaddingMode(PaddingKind paddingMode) {
        if (paddingMode == PaddingKind.None) {
            return System.Security.Cryptography.PaddingMode.None;
        }
        if (paddingMode == PaddingKind.Pkcs7) {
            return System.Security.Cryptography.PaddingMode.PKCS7;
        }
        throw new System.InvalidOperationException(StringResolver.GetString(-997476812));
    }

    /// <summary>
    /// Creates a symmetric encryptor object using the current key and initialization vector (IV).
    /// </summary>
    /// <returns>
    /// A symmetric encryptor object.
    /// </returns>
    public BlockTransform CreateEncryptor() {
        return CreateCryptoTransform(true);
    }

    /// <summary>
    /// Creates a symmetric decryptor object using the current key and initialization vector (IV).
    /// </summary>
    /// <returns>
    /// A symmetric decryptor object.
    /// </returns>
    public BlockTransform CreateDecryptor() {
        return CreateCryptoTransform(false);
    }

    private BlockTransform CreateCryptoTransform(bool encrypt) {
        if (!_useCachedSymmetricAlgorithm) {
            // Settings are applied when _initPending is set, or when no algorithm was cached
            // before this call.
            var forceInit = _initPending || _cachedAlgorithm == null;
            if( _cachedAlgorithm == null ) {
                _cachedAlgorithm = CreateSymmetricCryptoServiceProvider();
                if( _cachedAlgorithm == null ) {
                    // No provider could be created, so this flag sends every later call straight
                    // to the fallback.
                    _useCachedSymmetricAlgorithm = true;
                }
            }
            if( _cachedAlgorithm != null ) {
                if (forceInit) {
                    _cachedAlgorithm.Key = GetKey();
                    _cachedAlgorithm.IV = GetIv();
                    _cachedAlgorithm.Mode = ConvertCipherMode(GetBlockMode());
                    _cachedAlgorithm.Padding = ConvertPaddingMode(GetPaddingMode());
                }
                // Each call wraps a new transform from the same cached algorithm in an
                // EncryptorAdapter.
                return new EncryptorAdapter(encrypt ? _cachedAlgorithm.CreateEncryptor() : _cachedAlgorithm.CreateDecryptor());
            }
        }
        // Fallback path. Builds a transform over an in-memory source and adds a padding stage only
        // when padding is not None.
        var engine = new BufferedSource(new MemorySource());
        CryptoTransform algo;
        if (GetPaddingMode() != PaddingKind.None) {
            algo = new BlockPaddingTransform(engine, GetPadding(GetPaddingMode()));
        } else {
            algo = new CryptoTransform(engine);
        }

        // Key and IV go to Init together as one parameter, along with the direction.
        var cipherKeyParam = new BufferSegment(new ByteBuffer(GetKey()), GetIv());
        algo.Init(encrypt, cipherKeyParam);

        return new CryptoTransformWrapper(algo);
    }

    private static IStreamDigest GetPadding(PaddingKind paddingMode) {
        switch (paddingMode) {
            case PaddingKind.None:
                // CreateCryptoTransform calls this only when padding is not None, so it never
                // takes this branch.
                return null;
            case PaddingKind.Pkcs7:
                return new Pkcs7Padding();
        }
        throw new System.InvalidOperationException(StringResolver.GetString(-997476812));
    }
}
