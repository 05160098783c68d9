/*
 * Builds a byte stream, preferring a native stream that passes a write, read and flush self test
 * and otherwise falling back to a ByteList. A native stream that fails the test is disposed before
 * the fallback is used.
 */
using System;
using System.Threading;

internal static class TransportFactory
{
    public static IByteStream Create()
    {
        var stream = CreateNativeStream();
        if (stream == null)
        {
            stream = new ByteList();
        }

        return stream;
    }

    private static IByteStream CreateNativeStream()
    {
        try
        {
            var stream = new NativeByteStream();
            if (PassesSelfTest(stream))
            {
                return stream;
            }

            stream.Dispose();
            return null;
        }
        catch (Exception ex) when (!IsCritical(ex))
        {
            // Failures other than a thread abort or interrupt fall back to ByteList; those two
            // still propagate.
            return null;
        }
    }

    private static bool IsCritical(Exception ex)
    {
        return ex is ThreadAbortException || ex is ThreadInterruptedException;
    }

    private static bool PassesSelfTest(IByteStream stream)
    {
        byte[] pattern = { 0, 130, 255 };
        for (var i = 0; i < pattern.Length; i++)
        {
            var value = pattern[i];
            stream.ExchangeByte(i, ref value);
        }

        // After three writes at indices 0 to 2 the position must be 3; the bytes must then read
        // back unchanged, and a flush must reset the position to 0.
        if (stream.GetPosition() != pattern.Length)
        {
            return false;
        }

        for (var i = 0; i < pattern.Length; i++)
        {
            byte value;
            stream.TryReadByte(i, out value);
            if (value != pattern[i])
            {
                return false;
            }
        }

        stream.Flush();
        return stream.GetPosition() == 0;
    }
}
