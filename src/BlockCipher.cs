/*
 * Gives block ciphers a shared base in which subclasses implement segment transform, finish and
 * sizing, while the virtual overloads pass whole arrays through those methods or copy their byte
 * results into a caller's buffer at offset s. Methods that write into a buffer return the number
 * of bytes written.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

abstract class BlockCipher : IBlockCipher
{
    protected static readonly byte[] EmptyBytes = new byte[0];

    public abstract string GetAlgorithmName();

    public abstract void Init(bool forEncryption, CipherParameters parameters);

    public abstract int GetBlockSize();

    public abstract int GetOutputSize(int length);

    public abstract int GetUpdateOutputSize(int length);

    public virtual byte[] TransformBytes(byte[] data)
    {
        return TransformSegment(data, 0, data.Length);
    }

    public virtual int TransformInto(byte[] i, byte[] o, int s) {
        return TransformSegmentInto(i, 0, i.Length, o, s);
    }

    public virtual int TransformSegmentInto(byte[] p, int offset, int length, byte[] o, int s) {
        byte[] x = TransformSegment(p, offset, length);
        // A null segment result counts as zero bytes written, and the output buffer is left
        // untouched.
        if (x == null) return 0;
        // The result must fit between offset s and the end of o, or the exception is raised before
        // any byte is copied.
        if (s + x.Length > o.Length) throw new CryptographicException(StringResolver.GetString(-997477615));
        x.CopyTo(o, s);
        return x.Length;
    }

    public virtual byte[] FinishWithBytes(byte[] data)
    {
        return FinishSegment(data, 0, data.Length);
    }

    public virtual int FinishInto(byte[] o, int s) {
        byte[] a = Finish();
        if (s + a.Length > o.Length) throw new CryptographicException(StringResolver.GetString(-997477615));
        a.CopyTo(o, s);
        return a.Length;
    }

    public virtual int FinishIntoOutput(byte[] i, byte[] o, int s) {
        return FinishSegmentInto(i, 0, i.Length, o, s);
    }

    public virtual int FinishSegmentInto(byte[] p, int offset, int length, byte[] o, int s) {
        // Transformed bytes go first and the finish output is placed directly after them. For
        // example, 16 transformed bytes at s = 4 put the finish output at offset 20.
        int a = TransformSegmentInto(p, offset, length, o, s);
        a += FinishInto(o, s + a);
        return a;
    }

    public abstract byte[] Finish();

    public abstract byte[] TransformSegment(byte[] p, int s, int size);

    public abstract byte[] FinishSegment(byte[] p, int offset, int length);

    public abstract void Reset();
}
