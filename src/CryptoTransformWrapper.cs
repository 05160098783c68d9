/// <summary>
/// Adapts an IBlockCipher to the BlockTransform API by forwarding the block size, per-segment and
/// final-segment calls straight to the cipher.
/// </summary>
internal sealed class CryptoTransformWrapper : BlockTransform
{
	private readonly IBlockCipher _cipher;

	public CryptoTransformWrapper(IBlockCipher cipher)
	{
		_cipher = cipher;
	}

	public override void Dispose()
	{
		// Disposal resets the wrapped cipher and releases nothing else.
		_cipher.Reset();
	}

	public override int GetBlockSize()
	{
		return _cipher.GetBlockSize();
	}

	public override int TransformBlock(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
	{
		return _cipher.TransformSegmentInto(input, inputOffset, count, output, outputOffset);
	}

	public override byte[] TransformFinalBlock(byte[] input, int inputOffset, int count)
	{
		return _cipher.FinishSegment(input, inputOffset, count);
	}
}
