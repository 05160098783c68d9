using System;

/// <summary>
/// Cipher block chaining over a block cipher: each block is XOR-ed with the previous cipher block
/// (the IV for the first) before encryption, and after decryption.
/// </summary>
internal sealed class BufferedSource : ICipherTransform
{
    private readonly ICipherTransform cipher;
    private readonly int blockSize;
    private byte[] iv;
    private byte[] chain;
    private bool encrypting;

    public BufferedSource(ICipherTransform cipher)
    {
        this.cipher = cipher;
        blockSize = cipher.GetBlockSize();
        iv = new byte[blockSize];
        chain = new byte[blockSize];
    }

    public string GetCipherName()
    {
        return cipher.GetCipherName() + "/CBC";
    }

    /// <summary>
    /// A BufferSegment gives the IV and the key beneath it; a plain key keeps the current IV.
    /// </summary>
    public void Initialize(bool forEncryption, CipherParameters parameters)
    {
        encrypting = forEncryption;
        BufferSegment withIv = parameters as BufferSegment;
        if (withIv != null)
        {
            byte[] bytes = withIv.GetBytes();
            if (bytes.Length != blockSize)
                throw new ArgumentException("The IV must be as long as a block.");
            iv = bytes;
            parameters = withIv.GetBaseStream();
        }
        Reset();
        cipher.Initialize(forEncryption, parameters);
    }

    public int GetBlockSize()
    {
        return blockSize;
    }

    public bool SupportsPartialBlocks()
    {
        return false;
    }

    public int TransformBlock(byte[] input, int inputOffset, byte[] output, int outputOffset)
    {
        if (encrypting)
        {
            for (int i = 0; i < blockSize; i++)
                chain[i] ^= input[inputOffset + i];
            int length = cipher.TransformBlock(chain, 0, output, outputOffset);
            Array.Copy(output, outputOffset, chain, 0, blockSize);
            return length;
        }
        byte[] next = new byte[blockSize];
        Array.Copy(input, inputOffset, next, 0, blockSize);
        int written = cipher.TransformBlock(input, inputOffset, output, outputOffset);
        for (int i = 0; i < blockSize; i++)
            output[outputOffset + i] ^= chain[i];
        chain = next;
        return written;
    }

    public void Reset()
    {
        Array.Copy(iv, chain, blockSize);
        cipher.Reset();
    }
}
