/*
 * Reads primitive values, characters and strings from a GrowableBuffer in the style of
 * BinaryReader, and holds a class whose members each delegate to a script engine.
 * InstructionStream decodes fixed-size integers little-endian from a scratch array that FillBuffer
 * fills. It turns bytes into characters with one Decoder from the chosen Encoding, so a partial
 * multi-byte sequence carries over between reads. Strings are prefixed with a 7-bit encoded byte
 * length. ReportPrinter2 and its nested ActionHolder pass their arguments and the instance to the
 * engine from ManifestResourceProvider, with a resource stream and a fixed key, and cast any
 * returned value to the declared type.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;

internal sealed class InstructionStream : IDisposable
{
	private GrowableBuffer _buffer;
	private byte[] _scratch;
	private Decoder _decoder;
	private byte[] _charBytes;
	private char[] _singleChar;
	private char[] _charBuffer;
	private int _maxCharsSize;
	private bool _is2BytesPerChar;
	private bool _isMemoryBuffer;

	private InstructionStream(GrowableBuffer buffer, Encoding encoding)
	{
		if (buffer == null)
		{
			throw new ArgumentNullException();
		}
		if (encoding == null)
		{
			throw new ArgumentNullException();
		}
		if (!buffer.CanRead())
		{
			throw new ArgumentException();
		}
		_buffer = buffer;
		_decoder = encoding.GetDecoder();
		// Sized for the characters that 128 bytes can decode to, matching the 128-byte chunks that
		// ReadString reads.
		_maxCharsSize = encoding.GetMaxCharCount(128);
		int minBufferSize = encoding.GetMaxByteCount(1);
		// The scratch array must hold at least 16 bytes because ReadDecimal fills 16 bytes into
		// it.
		if (minBufferSize < 16)
		{
			minBufferSize = 16;
		}
		_scratch = new byte[minBufferSize];
		_charBuffer = null;
		_charBytes = null;
		// UTF-16 text takes two bytes per character, which InternalReadChars and
		// InternalReadOneChar use to size their reads.
		_is2BytesPerChar = encoding is UnicodeEncoding;
		_isMemoryBuffer = _buffer != null;
	}

	public GrowableBuffer GetSource()
	{
		return _buffer;
	}

	public void Close()
	{
		Dispose(true);
	}

	/// <summary>
	/// Closes the buffer only when disposing, then clears every reference so that later reads fail
	/// in EnsureOpen; calling it again does nothing more, since _buffer is already null.
	/// </summary>
	private void Dispose(bool disposing)
	{
		if (disposing)
		{
			GrowableBuffer buffer = _buffer;
			_buffer = null;
			if (buffer != null)
			{
				buffer.Close();
			}
		}
		_buffer = null;
		_scratch = null;
		_decoder = null;
		_charBytes = null;
		_singleChar = null;
		_charBuffer = null;
	}

	void IDisposable.Dispose()
	{
		Dispose(true);
	}

	/// <summary>
	/// Returns -1 when the buffer cannot seek; otherwise it decodes one character and moves the
	/// position back to where it was.
	/// </summary>
	public int PeekChar()
	{
		EnsureOpen();
		if (!_buffer.CanSeek())
		{
			return -1;
		}
		long position = _buffer.Position();
		int ch = ReadDecodedChar();
		_buffer.SetPosition(position);
		return ch;
	}

	public int ReadDecodedChar()
	{
		EnsureOpen();
		return InternalReadOneChar();
	}

	public bool ReadBoolean()
	{
		FillBuffer(1);
		return _scratch[0] != 0;
	}

	public byte ReadByte()
	{
		EnsureOpen();
		int value = _buffer.ReadByte();
		if (value == -1)
		{
			throw new Exception();
		}
		return (byte)value;
	}

	public sbyte ReadSByte()
	{
		FillBuffer(1);
		return (sbyte)_scratch[0];
	}

	public char ReadChar()
	{
		int value = ReadDecodedChar();
		if (value == -1)
		{
			throw new Exception();
		}
		return (char)value;
	}

	public short ReadInt16()
	{
		FillBuffer(2);
		// Little-endian: bytes 0x34 then 0x12 give 0x1234.
		return (short)(_scratch[0] | _scratch[1] << 8);
	}

	public ushort ReadUInt16()
	{
		FillBuffer(2);
		return (ushort)(_scratch[0] | _scratch[1] << 8);
	}

	public uint ReadUInt32()
	{
		FillBuffer(4);
		return (uint)(_scratch[0] | _scratch[1] << 8 | _scratch[2] << 16 | _scratch[3] << 24);
	}

	public long ReadInt64()
	{
		FillBuffer(8);
		uint low = (uint)(_scratch[0] | _scratch[1] << 8 | _scratch[2] << 16 | _scratch[3] << 24);
		uint high = (uint)(_scratch[4] | _scratch[5] << 8 | _scratch[6] << 16 | _scratch[7] << 24);
		// The low half is widened as an unsigned value, so its top bit cannot spread into the high
		// 32 bits.
		return (long)((ulong)high << 32 | low);
	}

	public ulong ReadUInt64()
	{
		FillBuffer(8);
		uint low = (uint)(_scratch[0] | _scratch[1] << 8 | _scratch[2] << 16 | _scratch[3] << 24);
		uint high = (uint)(_scratch[4] | _scratch[5] << 8 | _scratch[6] << 16 | _scratch[7] << 24);
		return (ulong)high << 32 | low;
	}

	/// <summary>
	/// The count must not exceed the scratch array's length; the reader decodes the bytes as
	/// little-endian IEEE values.
	/// </summary>
	private BinaryReader CreateReader(int count)
	{
		FillBuffer(count);
		return new BinaryReader(new MemoryStream(_scratch, 0, count, false));
	}

	public float ReadSingle()
	{
		BinaryReader reader = CreateReader(4);
		float value = reader.ReadSingle();
		reader.Close();
		return value;
	}

	public double ReadDouble()
	{
		BinaryReader reader = CreateReader(8);
		double value = reader.ReadDouble();
		reader.Close();
		return value;
	}

	/// <summary>
	/// Bit 31 of flags is the sign and bits 16 to 23 are the scale. For example, flags 0x80020000
	/// with lo 12345 give -123.45.
	/// </summary>
	private static decimal CreateDecimal(int lo, int mid, int hi, int flags)
	{
		bool isNegative = (flags & int.MinValue) != 0;
		byte scale = (byte)(flags >> 16);
		return new decimal(lo, mid, hi, isNegative, scale);
	}

	/// <summary>
	/// Expects at least 16 bytes, as four little-endian ints in the order lo, mid, hi, flags.
	/// </summary>
	internal static decimal ReadDecimalBytes(byte[] bytes)
	{
		int lo = bytes[0] | bytes[1] << 8 | bytes[2] << 16 | bytes[3] << 24;
		int mid = bytes[4] | bytes[5] << 8 | bytes[6] << 16 | bytes[7] << 24;
		int hi = bytes[8] | bytes[9] << 8 | bytes[10] << 16 | bytes[11] << 24;
		int flags = bytes[12] | bytes[13] << 8 | bytes[14] << 16 | bytes[15] << 24;
		return CreateDecimal(lo, mid, hi, flags);
	}

	public decimal ReadDecimal()
	{
		FillBuffer(16);
		return ReadDecimalBytes(_scratch);
	}

	public string ReadString()
	{
		int stringLength;
		int currentPosition = 0;
		EnsureOpen();
		// The prefix counts bytes, not characters.
		stringLength = Read7BitEncodedInt();
		if (stringLength < 0)
		{
			throw new IOException();
		}
		if (stringLength == 0)
		{
			return string.Empty;
		}
		if (_charBytes == null)
		{
			_charBytes = new byte[128];
		}
		if (_charBuffer == null)
		{
			_charBuffer = new char[_maxCharsSize];
		}
		StringBuilder builder = null;
		do
		{
			// Reads at most 128 bytes per pass. Any partial multi-byte character at the end of a
			// chunk stays in the decoder and is completed by the next chunk.
			int readLength = stringLength - currentPosition > 128 ? 128 : stringLength - currentPosition;
			int bytesRead = _buffer.Read(_charBytes, 0, readLength);
			if (bytesRead == 0)
			{
				// Data that ends before the declared length throws.
				throw new Exception();
			}
			int charsRead = _decoder.GetChars(_charBytes, 0, bytesRead, _charBuffer, 0);
			// When the whole string came in the first chunk, the string is built directly and no
			// StringBuilder is created.
			if (currentPosition == 0 && bytesRead == stringLength)
			{
				return new string(_charBuffer, 0, charsRead);
			}
			if (builder == null)
			{
				builder = new StringBuilder(stringLength);
			}
			builder.Append(_charBuffer, 0, charsRead);
			currentPosition += bytesRead;
		} while (currentPosition < stringLength);
		return builder.ToString();
	}

	public int ReadChars(char[] buffer, int index, int count)
	{
		if (buffer == null)
		{
			throw new ArgumentNullException(StringResolver.GetString(-997478620), StringResolver.GetString(-997478639));
		}
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException();
		}
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException();
		}
		if (buffer.Length - index < count)
		{
			throw new ArgumentException();
		}
		EnsureOpen();
		return InternalReadChars(buffer, index, count);
	}

	private int InternalReadChars(char[] chars, int index, int count)
	{
		int charsRead = 0;
		int numBytes = 0;
		int charsRemaining = count;
		if (_charBytes == null)
		{
			_charBytes = new byte[128];
		}
		while (charsRemaining > 0)
		{
			// Requests one byte per remaining character, two for UTF-16, capped at 128. For
			// example, 100 UTF-16 characters ask for 200 bytes, cut to 128, which decode to 64
			// characters in this pass.
			numBytes = charsRemaining;
			if (_is2BytesPerChar)
			{
				numBytes <<= 1;
			}
			if (numBytes > 128)
			{
				numBytes = 128;
			}
			// This path decodes straight from the buffer's backing array at the current position;
			// Skip advances past the bytes and returns how many were available.
			if (_isMemoryBuffer)
			{
				GrowableBuffer buffer = _buffer;
				int position = buffer.GetPosition();
				numBytes = buffer.Skip(numBytes);
				if (numBytes == 0)
				{
					// When the data ends, returns the number of characters decoded so far, which
					// can be fewer than requested.
					return count - charsRemaining;
				}
				charsRead = _decoder.GetChars(buffer.GetBuffer(), position, numBytes, chars, index);
			}
			else
			{
				numBytes = _buffer.Read(_charBytes, 0, numBytes);
				if (numBytes == 0)
				{
					return count - charsRemaining;
				}
				charsRead = _decoder.GetChars(_charBytes, 0, numBytes, chars, index);
			}
			charsRemaining -= charsRead;
			index += charsRead;
		}
		return count;
	}

	private int InternalReadOneChar()
	{
		int charsRead = 0;
		int numBytes = 0;
		long position = 0L;
		if (_buffer.CanSeek())
		{
			position = _buffer.Position();
		}
		if (_charBytes == null)
		{
			_charBytes = new byte[128];
		}
		if (_singleChar == null)
		{
			_singleChar = new char[1];
		}
		// Loops because the decoder may hold a byte of a multi-byte character without producing
		// one yet; each pass feeds one byte, or two for UTF-16.
		while (charsRead == 0)
		{
			numBytes = _is2BytesPerChar ? 2 : 1;
			int value = _buffer.ReadByte();
			_charBytes[0] = (byte)value;
			if (value == -1)
			{
				numBytes = 0;
			}
			// If only the first of two UTF-16 bytes is available, that single byte is passed to
			// the decoder.
			if (numBytes == 2)
			{
				value = _buffer.ReadByte();
				_charBytes[1] = (byte)value;
				if (value == -1)
				{
					numBytes = 1;
				}
			}
			if (numBytes == 0)
			{
				return -1;
			}
			try
			{
				charsRead = _decoder.GetChars(_charBytes, 0, numBytes, _singleChar, 0);
			}
			catch
			{
				// On a decoding error the buffer returns to its starting position, if it can seek,
				// before the exception is rethrown.
				if (_buffer.CanSeek())
				{
					_buffer.Seek(position - _buffer.Position(), SeekOrigin.Current);
				}
				throw;
			}
		}
		return _singleChar[0];
	}

	public char[] ReadCharArray(int count)
	{
		EnsureOpen();
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException();
		}
		char[] chars = new char[count];
		int charsRead = InternalReadChars(chars, 0, count);
		// A short read is trimmed to the characters actually decoded; BlockCopy counts bytes,
		// hence two per char.
		if (charsRead != count)
		{
			char[] copy = new char[charsRead];
			Buffer.BlockCopy(chars, 0, copy, 0, 2 * charsRead);
			chars = copy;
		}
		return chars;
	}

	public int ReadInto(byte[] buffer, int index, int count)
	{
		if (buffer == null)
		{
			throw new ArgumentNullException();
		}
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException();
		}
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException();
		}
		if (buffer.Length - index < count)
		{
			throw new ArgumentException();
		}
		EnsureOpen();
		// May return fewer bytes than count, or 0 when the data has ended.
		return _buffer.Read(buffer, index, count);
	}

	private void EnsureOpen()
	{
		// _buffer is null only after Close or Dispose.
		if (_buffer == null)
		{
			throw new Exception();
		}
	}

	public byte[] ReadByteArray(int count)
	{
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException();
		}
		EnsureOpen();
		byte[] result = new byte[count];
		int numRead = 0;
		// Keeps reading until count bytes arrive or the data ends; a short result is copied into
		// an array of the exact length.
		do
		{
			int bytesRead = _buffer.Read(result, numRead, count);
			if (bytesRead == 0)
			{
				break;
			}
			numRead += bytesRead;
			count -= bytesRead;
		} while (count > 0);
		if (numRead != result.Length)
		{
			byte[] copy = new byte[numRead];
			Buffer.BlockCopy(result, 0, copy, 0, numRead);
			result = copy;
		}
		return result;
	}

	private void FillBuffer(int numBytes)
	{
		EnsureOpen();
		int bytesRead = 0;
		int n = 0;
		// A single byte is read directly; end of data throws, as it does in the multi-byte loop.
		if (numBytes == 1)
		{
			n = _buffer.ReadByte();
			if (n == -1)
			{
				throw new Exception();
			}
			_scratch[0] = (byte)n;
			return;
		}
		do
		{
			n = _buffer.Read(_scratch, bytesRead, numBytes - bytesRead);
			if (n == 0)
			{
				throw new Exception();
			}
			bytesRead += n;
		} while (bytesRead < numBytes);
	}

	/// <summary>
	/// Each byte carries 7 bits, lowest group first, and a set top bit means another byte follows.
	/// For example, 0xAC 0x02 give 44 + (2 &lt;&lt; 7) = 300. The shift check allows at most five
	/// bytes.
	/// </summary>
	internal int Read7BitEncodedInt()
	{
		int count = 0;
		int shift = 0;
		byte b;
		do
		{
			if (shift == 35)
			{
				throw new FormatException();
			}
			b = ReadByte();
			count |= (b & 127) << shift;
			shift += 7;
		} while ((b & 128) != 0);
		return count;
	}

	public int ReadInt32BigEndian()
	{
		// The memory-buffer path hands the read to the buffer itself.
		if (_isMemoryBuffer)
		{
			return _buffer.ReadInt32();
		}
		FillBuffer(4);
		// Places byte 2 in the lowest bits, byte 0 in bits 8 to 15, byte 1 in bits 16 to 23 and
		// byte 3 in the top bits. For example, bytes 01 02 03 04 give 0x04020103.
		return _scratch[2] | _scratch[1] << 16 | _scratch[0] << 8 | _scratch[3] << 24;
	}
}

public sealed class ReportPrinter2 : IDisposable
{
	private bool _disposed;
	private ModuleHost _host;

	public ReportPrinter2(ModuleHost host)
	{
		Initialize(host);
	}

	public void NotifyWindow(Window window)
	{
		ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "g@(>nOcYci", new object[] { this, window });
	}

	public PortfolioManager.License.AuthenticatedLicenseStatusType GetResult()
	{
		// The cast throws if the engine returns a value of another type.
		return (PortfolioManager.License.AuthenticatedLicenseStatusType)ManifestResourceProvider.GetEngine().Evaluate(ManifestResourceProvider.GetResourceStream(), "_\\SQ(OcYci", new object[] { this });
	}

	protected void Notify()
	{
		ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "lO]AJOcYci", new object[] { this });
	}

	public void Dispose()
	{
		ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "]FgHqOcYci", new object[] { this });
	}

	protected void OnDispose(bool disposing)
	{
		ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "G7g.,OcYci", new object[] { this, disposing });
	}

	private Views.InstallAuthenticatedLicenseView CreateInstallLicenseView()
	{
		return (Views.InstallAuthenticatedLicenseView)ManifestResourceProvider.GetEngine().Evaluate(ManifestResourceProvider.GetResourceStream(), "d2\\I<OcYci", new object[] { this });
	}

	private Views.EvaluationWindow CreateEvaluationWindow()
	{
		return (Views.EvaluationWindow)ManifestResourceProvider.GetEngine().Evaluate(ManifestResourceProvider.GetResourceStream(), "=<<coOcYci", new object[] { this });
	}

	private void Initialize(ModuleHost host)
	{
		ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "($q6POcYci", new object[] { this, host });
	}

	[Serializable]
	private sealed class ActionHolder
	{
		public static readonly ActionHolder Instance;
		public static Action<TrialSettings> OnChanged;

		/// <summary>
		/// Runs once, before the first use of ActionHolder, and passes no arguments to the engine.
		/// </summary>
		static ActionHolder()
		{
			ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "'-EO+OcYci", null);
		}

		internal void HandleChange(TrialSettings settings)
		{
			ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "Ri.NXOcYci", new object[] { this, settings });
		}
	}
}
