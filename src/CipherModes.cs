/// <summary>
/// Block cipher modes SymmetricCipher knows. CBC is not the default value, so the constructor's
/// SetBlockMode(CBC) marks the settings as pending.
/// </summary>
internal enum BlockMode
{
    CBC = 1
}

/// <summary>
/// Padding of the last block.
/// </summary>
internal enum PaddingKind
{
    None = 0,
    Pkcs7 = 1
}
