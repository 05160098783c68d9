using System;
using System.IO;
/// <summary>
/// Потоковый шифратор/дешифратор.
/// </summary>
internal class XorTransformStream : Stream
{
  /// <summary>
  /// Сеанс шифрования.
  /// </summary>
  private int session;
  /// <summary>
  /// Шифруемый поток.
  /// </summary>
  private Stream innerStream;
  /// <summary>
  /// Создаёт экземпляр класса.
  /// </summary>
  /// <param name="streamToProcess">Поток для шифрования/дешифрования.</param>
  /// <param name="session">Сеанс шифрования.</param>
  public XorTransformStream(Stream streamToProcess, int session)
  {
    Stream(streamToProcess);
    this.session = session;
  }
  /// <summary>
  /// Возвращает обрабатываемый поток.
  /// </summary>
  public Stream GetInnerStream()
  {
    return innerStream;
  }
  private void Stream(Stream inputStream)
  {
    innerStream = inputStream;
  }
  /// <summary>
  /// Can read?
  /// </summary>
  public override bool CanRead
  {
    get
    {
      return GetInnerStream().CanRead;
    }
  }
  /// <summary>
  /// Can seek?
  /// </summary>
  public override bool CanSeek
  {
    get
    {
      return GetInnerStream().CanSeek;
    }
  }
  /// <summary>
  /// Can write?
  /// </summary>
  public override bool CanWrite
  {
    get
    {
      return GetInnerStream().CanWrite;
    }
  }
  /// <summary>
  /// Flush.
  /// </summary>
  public override void Flush()
  {
    GetInnerStream().Flush();
  }
  /// <summary>
  /// Length.
  /// </summary>
  public override long Length
  {
    get
    {
      return GetInnerStream().Length;
    }
  }
  /// <summary>
  /// Position
  /// </summary>
  public override long Position
  {
    get
    {
      return GetInnerStream().Position;
    }
    set
    {
      GetInnerStream().Position = value;
    }
  }
  /// <summary>
  /// Обрабатывает один байт.
  /// </summary>
  /// <param name="value">Байт для шифрования/дешифрования.</param>
  /// <param name="index">Порядковый номер байта.</param>
  private byte CStream(byte value, long index)
  {
    // The key is session ORed with the byte's absolute position, keeping the low 8 bits. For
    // example, session 5 and index 258 give 263, which truncates to key 7. Keys repeat every 256
    // positions, and bits set in session are set in every key.
    var key = (byte) (session | index);
    return (byte) (value ^ key);
  }
  /// <summary>
  /// Запись.
  /// </summary>
  /// <param name="buffer">Буффер для записи.</param>
  /// <param name="offset">Сдвиг в буффере.</param>
  /// <param name="count">Число байтов для записи.</param>
  public override void Write(byte[] buffer, int offset, int count)
  {
    // The transform works on a copy, so the caller's buffer is left unchanged.
    var newBuffer = new byte[count];
    Buffer.BlockCopy(buffer, offset, newBuffer, 0, count);
    // Position is read before writing, so each byte is keyed by its offset in the inner stream.
    // This requires an inner stream that reports Position.
    var pos = Position;
    for (var i = 0; i < count; ++i)
    {
      newBuffer[i] = CStream(newBuffer[i], pos + i);
    }
    GetInnerStream().Write(newBuffer, 0, count);
  }
  /// <summary>
  /// Чтение.
  /// </summary>
  /// <param name="buffer"> to read into.</param>
  /// <param name="offset">Offset in the buffer.</param>
  /// <param name="count">Кол-во байтов для чтения.</param>
  public override int Read(byte[] buffer, int offset, int count)
  {
    // XOR undoes itself, so reading at the same positions restores the written bytes. Only bytes
    // actually read are transformed and written to buffer.
    var pos = Position;
    var tempBuffer = new byte[count];
    var readed = GetInnerStream().Read(tempBuffer, 0, count);
    for (var i = 0; i < readed; ++i)
    {
      buffer[i + offset] = CStream(tempBuffer[i], pos + i);
    }
    return readed;
  }
  /// <summary>
  /// Переход.
  /// </summary>
  /// <param name="offset">Сдвиг.</param>
  /// <param name="origin">База.</param>
  /// <returns>Текущая позиция.</returns>
  public override long Seek(long offset, SeekOrigin origin)
  {
    // Seek and SetLength pass through unchanged. Later keys follow the new position.
    return GetInnerStream().Seek(offset, origin);
  }
  /// <summary>
  /// Устанавливает длину.
  /// </summary>
  /// <param name="value">Длина.</param>
  public override void SetLength(long value)
  {
    GetInnerStream().SetLength(value);
  }
}
