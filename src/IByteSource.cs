/*
 * Disposable source whose whole content is read as one byte array.
 */
using System;

public interface IByteSource : IDisposable
{
    byte[] ReadAllBytes();
}
