/*
 * An in-memory byte stream over an array, with MemoryStream-style Read, Write, Seek and SetLength.
 * The fields origin, position, length and capacity are absolute array indices, while Position,
 * Length and SetPosition work relative to origin. Writing past the data end zero-fills any gap. An
 * expandable buffer grows its array to the larger of the needed size, 256 and double the current
 * capacity. Close and Dispose only clear flags, so most later calls throw, but the array stays
 * referenced.
 */
using PortfolioManager.DatabaseModel;

internal sealed class GrowableBuffer : System.IDisposable {
   /// <summary>
   /// Can be null after SetCapacity(0) on an expandable buffer.
   /// </summary>
   private byte[] buffer;
   /// <summary>
   /// Array index where the stream's data starts. Only the index constructor makes it nonzero.
   /// </summary>
   private int origin;
   /// <summary>
   /// Absolute read and write index. Seek or SetPosition may move it past length, and the next
   /// write then zero-fills the gap.
   /// </summary>
   private int position;
   /// <summary>
   /// Absolute end of the data, so the stream length is length minus origin.
   /// </summary>
   private int length;
   private int capacity;
   /// <summary>
   /// Set to true only by the capacity constructor. Both array constructors leave it false, so
   /// their size is fixed.
   /// </summary>
   private bool expandable;
   private bool writable;
   private bool isOpen;
   private bool disposed;

   /// <summary>
   /// A capacity of 0 is allowed. The first write then grows the array to at least 256 bytes.
   /// </summary>
   public GrowableBuffer(int capacity) {
      if (capacity < 0)
         throw new System.ArgumentOutOfRangeException();
      buffer = new byte[capacity];
      this.capacity = capacity;
      expandable = true;
      writable = true;
      origin = 0;
      isOpen = true;
   }

   /// <summary>
   /// Wraps the caller's array without copying it, and the whole array counts as data.
   /// </summary>
   public GrowableBuffer(byte[] buffer, bool writable) {
      if (buffer == null)
         throw new System.ArgumentNullException();
      this.buffer = buffer;
      length = capacity = buffer.Length;
      this.writable = writable;
      origin = 0;
      isOpen = true;
   }

   public GrowableBuffer(byte[] buffer, int index, int count, bool writable) {
      if (buffer == null)
         throw new System.ArgumentNullException();
      if (index < 0)
         throw new System.ArgumentOutOfRangeException();
      if (count < 0)
         throw new System.ArgumentOutOfRangeException();
      if (buffer.Length - index < count)
         throw new System.ArgumentException();
      this.buffer = buffer;
      origin = position = index;
      // Example: index 4 and count 10 give origin and position 4, length and capacity 14, and
      // Length() returns 10.
      length = capacity = index + count;
      this.writable = writable;
      expandable = false;
      isOpen = true;
   }

   public bool CanRead() {
      return isOpen;
   }

   public bool CanSeek() {
      return isOpen;
   }

   public bool CanWrite() {
      return writable;
   }

   public void Close() {
      Dispose(true);
      System.GC.SuppressFinalize(this);
   }

   public void Dispose() {
      Close();
   }

   /// <summary>
   /// Only clears the flags, so later calls that check isOpen or writable throw. The array is not
   /// released.
   /// </summary>
   private void Dispose(bool disposing) {
      if (!disposed) {
         if (disposing) {
            isOpen = false;
            writable = false;
            expandable = false;
         }
         disposed = true;
      }
   }

   /// <summary>
   /// Returns true only when it allocated a new array. That array starts zeroed, so callers skip
   /// their own clearing. Example: capacity 100 and value 150 give max(150, 256, 200) = 256;
   /// capacity 300 and value 310 give 600.
   /// </summary>
   private bool EnsureCapacity(int value) {
      if (value < 0)
         throw new System.IO.IOException();
      if (value > capacity) {
         int newCapacity = value;
         if (newCapacity < 256)
            newCapacity = 256;
         if (newCapacity < capacity * 2)
            newCapacity = capacity * 2;
         SetCapacity(newCapacity);
         return true;
      }
      return false;
   }

   public void Flush() {
   }

   internal byte[] GetBuffer() {
      return buffer;
   }

   /// <summary>
   /// Absolute indices into the array that GetBuffer returns.
   /// </summary>
   internal void GetExtent(out int start, out int end) {
      if (!isOpen)
         throw new System.Exception();
      start = origin;
      end = length;
   }

   internal int GetPosition() {
      if (!isOpen)
         throw new System.Exception();
      return position;
   }

   /// <summary>
   /// Clamps the skip to between 0 and length minus position, so a position past the end skips
   /// nothing.
   /// </summary>
   public int Skip(int count) {
      if (!isOpen)
         throw new System.Exception();
      int skipped = length - position;
      if (skipped > count)
         skipped = count;
      if (skipped < 0)
         skipped = 0;
      position += skipped;
      return skipped;
   }

   public int AvailableCapacity() {
      if (!isOpen)
         throw new System.Exception();
      return capacity - origin;
   }

   /// <summary>
   /// Copies bytes 0 up to length, so data before origin keeps its place. On a buffer that is not
   /// expandable it throws only when the value differs from the current capacity.
   /// </summary>
   public void SetCapacity(int value) {
      if (!isOpen)
         throw new System.Exception();
      if (value != capacity) {
         if (!expandable)
            throw new System.Exception();
         if (value < length)
            throw new System.ArgumentOutOfRangeException();
         if (value > 0) {
            byte[] newBuffer = new byte[value];
            if (length > 0)
               System.Buffer.BlockCopy(buffer, 0, newBuffer, 0, length);
            buffer = newBuffer;
         } else buffer = null;
         capacity = value;
      }
   }

   public long Length() {
      if (!isOpen)
         throw new System.Exception();
      return length - origin;
   }

   public long Position() {
      if (!isOpen)
         throw new System.Exception();
      return position - origin;
   }

   /// <summary>
   /// Moving the position beyond the data end is allowed.
   /// </summary>
   public void SetPosition(long value) {
      if (!isOpen)
         throw new System.Exception();
      if (value < 0)
         throw new System.ArgumentOutOfRangeException();
      if (value > int.MaxValue)
         throw new System.ArgumentOutOfRangeException();
      position = origin + (int) value;
   }

   public int Read([System.Runtime.InteropServices.In][System.Runtime.InteropServices.Out]byte[] destination, int offset, int count) {
      if (!isOpen)
         throw new System.Exception();
      if (destination == null)
         throw new System.ArgumentNullException();
      if (offset < 0)
         throw new System.ArgumentOutOfRangeException();
      if (count < 0)
         throw new System.ArgumentOutOfRangeException();
      if (destination.Length - offset < count)
         throw new System.ArgumentException();
      int available = length - position;
      if (available > count)
         available = count;
      if (available <= 0)
         return 0;
      // Copies of 8 bytes or fewer go byte by byte from the last byte to the first. Larger copies
      // use BlockCopy.
      if (available <= 8) {
         int index = available;
         while ((index = index - 1) >= 0)
            destination[offset + index] = buffer[position + index];
      } else System.Buffer.BlockCopy(buffer, position, destination, offset, available);
      position += available;
      return available;
   }

   public int ReadByte() {
      if (!isOpen)
         throw new System.Exception();
      if (position >= length)
         return -1;
      return buffer[position++];
   }

   /// <summary>
   /// The checks stop the position from going before origin. Unlike Position(), the return value is
   /// the absolute index, not one relative to origin.
   /// </summary>
   public long Seek(long offset, System.IO.SeekOrigin loc) {
      if (!isOpen)
         throw new System.Exception();
      if (offset > int.MaxValue)
         throw new System.ArgumentOutOfRangeException();
      switch (loc) {
         case System.IO.SeekOrigin.Begin:
            if (offset < 0)
               throw new System.IO.IOException();
            position = origin + (int) offset;
            break;
         case System.IO.SeekOrigin.Current:
            if (offset + position < origin)
               throw new System.IO.IOException();
            position += (int) offset;
            break;
         case System.IO.SeekOrigin.End:
            if (length + offset < origin)
               throw new System.IO.IOException();
            position = length + (int) offset;
            break;
         default:
            throw new System.ArgumentException();
      }
      return position;
   }

   /// <summary>
   /// When the array is not reallocated and the stream grows, the bytes between the old and new end
   /// are zeroed. Example: origin 0, length 10, capacity 256 and SetLength(20) zero bytes 10 to 19.
   /// Shrinking pulls the position back to the new end.
   /// </summary>
   public void SetLength(long value) {
      if (!writable)
         throw new System.Exception();
      if (value > int.MaxValue)
         throw new System.ArgumentOutOfRangeException();
      if (value < 0 || value > int.MaxValue - origin)
         throw new System.ArgumentOutOfRangeException();
      int newLength = origin + (int) value;
      if (!EnsureCapacity(newLength)) {
         if (newLength > length)
            System.Array.Clear(buffer, length, newLength - length);
      }
      length = newLength;
      if (position > newLength)
         position = newLength;
   }

   /// <summary>
   /// Copies only the data from origin to length, whatever the position.
   /// </summary>
   public byte[] ToArray() {
      byte[] copy = new byte[length - origin];
      System.Buffer.BlockCopy(buffer, origin, copy, 0, length - origin);
      return copy;
   }

   public void Write(byte[] source, int offset, int count) {
      if (!isOpen)
         throw new System.Exception();
      if (!writable)
         throw new System.Exception();
      if (source == null)
         throw new System.ArgumentNullException();
      if (offset < 0)
         throw new System.ArgumentOutOfRangeException();
      if (count < 0)
         throw new System.ArgumentOutOfRangeException();
      if (source.Length - offset < count)
         throw new System.ArgumentException();
      int end = position + count;
      if (end < 0)
         throw new System.IO.IOException();
      // A position past the end leaves a gap, which is zeroed unless EnsureCapacity just allocated
      // a new, already zeroed array.
      if (end > length) {
         bool mustClear = position > length;
         if (end > capacity) {
            if (EnsureCapacity(end))
               mustClear = false;
         }
         if (mustClear)
            System.Array.Clear(buffer, length, end - length);
         length = end;
      }
      if (count <= 8) {
         int index = count;
         while ((index = index - 1) >= 0)
            buffer[position + index] = source[offset + index];
      } else System.Buffer.BlockCopy(source, offset, buffer, position, count);
      position = end;
   }

   public void WriteByte(byte value) {
      if (!isOpen)
         throw new System.Exception();
      if (!writable)
         throw new System.Exception();
      if (position >= length) {
         int newLength = position + 1;
         bool mustClear = position > length;
         // Example: capacity 256 and position 255 give newLength 256. EnsureCapacity(256) returns
         // false and does not grow the array, and byte 255 is written in place.
         if (newLength >= capacity) {
            if (EnsureCapacity(newLength))
               mustClear = false;
         }
         // Clears only up to position, because the byte at position is written next.
         if (mustClear)
            System.Array.Clear(buffer, length, position - length);
         length = newLength;
      }
      buffer[position++] = value;
   }

   public void WriteTo(System.IO.Stream stream) {
      if (!isOpen)
         throw new System.Exception();
      if (stream == null)
         throw new System.ArgumentNullException();
      // Writes all the data from origin to length, whatever the position.
      stream.Write(buffer, origin, length - origin);
   }

   internal int ReadInt32() {
      if (!isOpen)
         throw new System.Exception();
      // Position moves forward before the bounds check. On a short read it is left at the end and
      // an exception is thrown.
      int end = position += 4;
      if (end > length) {
         position = length;
         throw new System.Exception();
      }
      // Bytes b0..b3 become b3<<24 | b1<<16 | b0<<8 | b2. Example: 01 02 03 04 gives 0x04020103.
      return buffer[end - 1] << 24 | buffer[end - 2] | buffer[end - 4] << 8 | buffer[end - 3] << 16;
   }
}
