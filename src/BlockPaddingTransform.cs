/*
 * Block-cipher transform that collects input into a one-block buffer, transforms full blocks as
 * they arrive, and lets the digest object handle the final block's padding. Init must be called
 * first: it resets the buffer and the digest, then initializes the cipher for the chosen
 * direction. ProcessBytes always keeps the last full block buffered, so DoFinal has a block to pad
 * on encryption and a block to unpad on decryption.
 */
using System;
using System.Security.Cryptography;

internal sealed class BlockPaddingTransform : CryptoTransform
{
    private readonly IStreamDigest digest;

    public BlockPaddingTransform(ICipherTransform cipher, IStreamDigest digest)
    {
        this.cipher = cipher;
        this.digest = digest;
        // The buffer holds exactly one cipher block, and bufferOffset counts the data bytes in it.
        buffer = new byte[cipher.GetBlockSize()];
        bufferOffset = 0;
    }

    public override void Init(bool forEncryption, CipherParameters parameters)
    {
        this.forEncryption = forEncryption;
        Reset();
        digest.Reset();
        cipher.Initialize(forEncryption, parameters);
    }

    /// <summary>
    /// With a 16-byte block, 5 buffered bytes and 27 new bytes give a total of 32 and a remainder
    /// of 0. Encryption then returns 48, adding a whole padding block, and decryption returns 32.
    /// With 20 new bytes the total is 25, which rounds up to 32.
    /// </summary>
    public override int GetOutputSize(int length)
    {
        int total = length + bufferOffset;
        int remainder = total % buffer.Length;
        if (remainder == 0)
        {
            if (forEncryption)
                return total + buffer.Length;
            return total;
        }
        return total - remainder + buffer.Length;
    }

    /// <summary>
    /// One block is always held back, so a total of 32 returns 16, and a total of 25 also returns
    /// 16.
    /// </summary>
    public override int GetUpdateOutputSize(int length)
    {
        int total = length + bufferOffset;
        int remainder = total % buffer.Length;
        if (remainder == 0)
            return total - buffer.Length;
        return total - remainder;
    }

    public override int ProcessBytes(byte[] input, int inputOffset, int length, byte[] output, int outputOffset)
    {
        if (length < 0)
            throw new ArgumentException(StringResolver.GetString(-997477462));

        int blockSize = GetBlockSize();
        int outputLength = GetUpdateOutputSize(length);
        if (outputLength > 0)
        {
            if (outputOffset + outputLength > output.Length)
                throw new CryptographicException(StringResolver.GetString(-997477615));
        }

        int written = 0;
        int gap = buffer.Length - bufferOffset;
        // The comparison is strict, so input that only just fills the buffer stays buffered rather
        // than being transformed here.
        if (length > gap)
        {
            Array.Copy(input, inputOffset, buffer, bufferOffset, gap);
            written += cipher.TransformBlock(buffer, 0, output, outputOffset);
            bufferOffset = 0;
            length -= gap;
            inputOffset += gap;
            // Whole blocks are transformed straight from the input. The loop stops while more than
            // a block remains, which leaves the last full block to be copied into the buffer.
            while (length > buffer.Length)
            {
                written += cipher.TransformBlock(input, inputOffset, output, outputOffset + written);
                length -= blockSize;
                inputOffset += blockSize;
            }
        }

        Array.Copy(input, inputOffset, buffer, bufferOffset, length);
        bufferOffset += length;
        return written;
    }

    public override int DoFinal(byte[] output, int outputOffset)
    {
        int blockSize = cipher.GetBlockSize();
        int written = 0;
        if (forEncryption)
        {
            // A full buffer is flushed first and a whole block of padding follows it, which is why
            // room for two blocks is checked.
            if (bufferOffset == blockSize)
            {
                if (outputOffset + 2 * blockSize > output.Length)
                {
                    Reset();
                    throw new CryptographicException(StringResolver.GetString(-997477615));
                }
                written = cipher.TransformBlock(buffer, 0, output, outputOffset);
                bufferOffset = 0;
            }
            // The digest is given the buffer and its count of data bytes, and the whole block it
            // leaves is then encrypted.
            digest.Update(buffer, bufferOffset);
            written += cipher.TransformBlock(buffer, 0, output, outputOffset + written);
            Reset();
        }
        else
        {
            if (bufferOffset == blockSize)
            {
                // The final block is decrypted in place, so the digest can inspect it before
                // anything is copied to the output.
                written = cipher.TransformBlock(buffer, 0, buffer, 0);
                bufferOffset = 0;
            }
            else
            {
                Reset();
                throw new CryptographicException(StringResolver.GetString(-997477500));
            }
            try
            {
                // Finish's result is subtracted from the block length, which gives the number of
                // data bytes to copy. The finally block resets the state even if Finish throws.
                written -= digest.Finish(buffer);
                Array.Copy(buffer, 0, output, outputOffset, written);
            }
            finally
            {
                Reset();
            }
        }
        return written;
    }
}
