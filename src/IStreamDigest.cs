/// <summary>
/// Block padding used by BlockPaddingTransform: Update pads the last block from the given offset,
/// Finish returns how many padding bytes a decrypted last block carries.
/// </summary>
internal interface IStreamDigest
{
    string PaddingName { get; }

    void Reset();

    int Update(byte[] input, int offset);

    int Finish(byte[] input);
}
