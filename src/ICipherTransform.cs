/// <summary>
/// A block cipher transform. Call Initialize before TransformBlock. Its int result is what
/// TransformBlock returns, and GetBlockSize gives the block length.
/// </summary>
internal interface ICipherTransform {
	string GetCipherName();

	void Initialize(bool forEncryption, CipherParameters parameters);

	int GetBlockSize();

	bool SupportsPartialBlocks();

	int TransformBlock(byte[] input, int inputOffset, byte[] output, int outputOffset);

	void Reset();
}
