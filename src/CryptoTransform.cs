using System;
using System.Security.Cryptography;

/// <summary>
/// Runs an ICipherTransform over data of any length: input is gathered in a one-block buffer and
/// each full block is transformed. Without padding the data must end on a block boundary.
/// </summary>
internal class CryptoTransform : BlockCipher
{
    protected ICipherTransform cipher;
    protected byte[] buffer;
    protected int bufferOffset;
    protected bool forEncryption;

    protected CryptoTransform()
    {
    }

    public CryptoTransform(ICipherTransform cipher)
    {
        this.cipher = cipher;
        buffer = new byte[cipher.GetBlockSize()];
        bufferOffset = 0;
    }

    public override string GetAlgorithmName()
    {
        return cipher.GetCipherName();
    }

    public override void Init(bool forEncryption, CipherParameters parameters)
    {
        this.forEncryption = forEncryption;
        Reset();
        cipher.Initialize(forEncryption, parameters);
    }

    public override int GetBlockSize()
    {
        return cipher.GetBlockSize();
    }

    public override int GetOutputSize(int length)
    {
        return length + bufferOffset;
    }

    public override int GetUpdateOutputSize(int length)
    {
        int total = length + bufferOffset;
        return total - total % buffer.Length;
    }

    public virtual int ProcessBytes(byte[] input, int inputOffset, int length, byte[] output, int outputOffset)
    {
        if (length < 0)
            throw new ArgumentException("Negative input length.");
        int outputLength = GetUpdateOutputSize(length);
        if (outputLength > 0 && outputOffset + outputLength > output.Length)
            throw new CryptographicException("Output buffer too short.");
        int written = 0;
        while (length > 0)
        {
            int count = Math.Min(buffer.Length - bufferOffset, length);
            Array.Copy(input, inputOffset, buffer, bufferOffset, count);
            bufferOffset += count;
            inputOffset += count;
            length -= count;
            if (bufferOffset == buffer.Length)
            {
                written += cipher.TransformBlock(buffer, 0, output, outputOffset + written);
                bufferOffset = 0;
            }
        }
        return written;
    }

    public virtual int DoFinal(byte[] output, int outputOffset)
    {
        try
        {
            if (bufferOffset != 0)
                throw new CryptographicException("Data is not a whole number of blocks.");
            return 0;
        }
        finally
        {
            Reset();
        }
    }

    public override byte[] TransformSegment(byte[] p, int s, int size)
    {
        int outputLength = GetUpdateOutputSize(size);
        byte[] output = outputLength > 0 ? new byte[outputLength] : null;
        int written = ProcessBytes(p, s, size, output, 0);
        return Trim(output, written);
    }

    public override byte[] Finish()
    {
        byte[] output = new byte[GetOutputSize(0)];
        int written = DoFinal(output, 0);
        return Trim(output, written);
    }

    public override byte[] FinishSegment(byte[] p, int offset, int length)
    {
        byte[] output = new byte[GetOutputSize(length)];
        int written = ProcessBytes(p, offset, length, output, 0);
        written += DoFinal(output, written);
        return Trim(output, written);
    }

    public override void Reset()
    {
        Array.Clear(buffer, 0, buffer.Length);
        bufferOffset = 0;
        cipher.Reset();
    }

    private static byte[] Trim(byte[] output, int length)
    {
        if (output == null || length == output.Length)
            return output;
        byte[] result = new byte[length];
        Array.Copy(output, 0, result, 0, length);
        return result;
    }
}
