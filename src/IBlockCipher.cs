/// <summary>
/// Contract for a two-way cipher with an init, transform and finish sequence. Init picks encryption
/// or decryption and takes CipherParameters. Transform and Finish variants accept whole arrays or
/// offset-length segments, and either return a new array or write into a caller's array, returning
/// an int. Size queries help allocate output arrays.
/// </summary>
internal interface IBlockCipher
{
    string GetAlgorithmName();

    void Init(bool forEncryption, CipherParameters parameters);

    int GetBlockSize();

    int GetOutputSize(int inputLength);

    int GetUpdateOutputSize(int inputLength);

    byte[] TransformBytes(byte[] input);

    byte[] TransformSegment(byte[] input, int offset, int length);

    int TransformInto(byte[] input, byte[] output, int outputOffset);

    int TransformSegmentInto(byte[] input, int offset, int length, byte[] output, int outputOffset);

    byte[] Finish();

    byte[] FinishWithBytes(byte[] input);

    byte[] FinishSegment(byte[] input, int offset, int length);

    int FinishInto(byte[] output, int outputOffset);

    int FinishIntoOutput(byte[] input, byte[] output, int outputOffset);

    int FinishSegmentInto(byte[] input, int offset, int length, byte[] output, int outputOffset);

    void Reset();
}
