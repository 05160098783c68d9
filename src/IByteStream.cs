/*
 * Disposable, clonable byte store read and exchanged by index, with position and flush.
 */
using System;

internal interface IByteStream : IDisposable
{
    int GetPosition();

    void TryReadByte(int index, out byte value);

    void ExchangeByte(int index, ref byte value);

    void Flush();

    IByteStream Clone();
}
