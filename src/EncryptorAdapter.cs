/*
 * Adapts an ICryptoTransform to the BlockTransform shape by forwarding each call unchanged to the
 * wrapped transformer, so block sizes and results all come from it.
 */
using System.Security.Cryptography;

internal sealed class EncryptorAdapter : BlockTransform
{
    private ICryptoTransform transformer;

    public EncryptorAdapter(ICryptoTransform transformer)
    {
        this.transformer = transformer;
    }

    /// <summary>
    /// Disposing the adapter also disposes the wrapped transformer, so neither may be used
    /// afterwards.
    /// </summary>
    public override void Dispose()
    {
        this.transformer.Dispose();
    }

    /// <summary>
    /// Reports the input block size, not the output block size.
    /// </summary>
    public override int GetBlockSize() => this.transformer.InputBlockSize;

    public override int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
    {
        return this.transformer.TransformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
    }

    public override byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
    {
        return this.transformer.TransformFinalBlock(inputBuffer, inputOffset, inputCount);
    }
}
