/*
 * Turns integer ids into strings read from an embedded resource stream, caching results in a hash
 * table keyed by id. The static constructor inspects the call stack once and folds the kind of
 * caller into flags and an entropy value. The first Decrypt call opens the resource, reads its
 * header and derives a key from that entropy, a value from ByteChecker.pdw and an iterated
 * sequence. Each lookup seeks to an id-derived position, reads an entry header, may follow a
 * redirect to another id, unscrambles the bytes, optionally decompresses them and decodes them as
 * one-byte or UTF-16 characters. GetString runs all of this under a lock on the cache.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

internal static class StringResolver
{
	/// <summary>
	/// Bit flags set by the static constructor from the kind of caller found on the stack; Decrypt
	/// tests only the Trusted bit.
	/// </summary>
	[Flags]
	private enum CallerFlags
	{
		None = 0,
		Unverified = 1,
		Reflection = 4,
		Trusted = 16
	}

	/// <summary>
	/// Wraps the resource stream and reads little-endian integers and byte runs from it; the
	/// four-byte buffer holds at most one Int32.
	/// </summary>
	private sealed class KeyStreamReader
	{
		private Stream stream;

		private byte[] buffer;

		public KeyStreamReader(Stream a)
		{
			stream = a;
			buffer = new byte[4];
		}

		public Stream GetStream()
		{
			return stream;
		}

		public short ReadInt16()
		{
			FillBuffer(2);
			// Little-endian: bytes 0x34 then 0x12 give 0x1234.
			return (short)(buffer[0] | (buffer[1] << 8));
		}

		public int ReadInt32()
		{
			FillBuffer(4);
			return buffer[0] | (buffer[1] << 8) | (buffer[2] << 16) | (buffer[3] << 24);
		}

		private void ThrowEndOfStream()
		{
			throw new EndOfStreamException();
		}

		/// <summary>
		/// Loops because Stream.Read may return fewer bytes than asked; a zero return before all a
		/// bytes arrive throws EndOfStreamException, while the one-byte case uses ReadByte, whose
		/// -1 marks the end.
		/// </summary>
		private void FillBuffer(int a)
		{
			int num = 0;
			int num2 = 0;
			if (a == 1)
			{
				num2 = stream.ReadByte();
				if (num2 == -1)
				{
					ThrowEndOfStream();
				}
				buffer[0] = (byte)num2;
				return;
			}
			do
			{
				num2 = stream.Read(buffer, num, a - num);
				if (num2 == 0)
				{
					ThrowEndOfStream();
				}
				num += num2;
			}
			while (num < a);
		}

		/// <summary>
		/// Clears the field before closing so a second call finds null and does nothing; the buffer
		/// is dropped too, so the reader cannot be used afterwards.
		/// </summary>
		public void CloseStream()
		{
			Stream current = stream;
			stream = null;
			if (current != null)
			{
				current.Close();
			}
			buffer = null;
		}

		/// <summary>
		/// Unlike FillBuffer, an early end is not an error: the array is trimmed to the bytes
		/// actually read, so asking for 10 with 6 left returns 6 bytes.
		/// </summary>
		public byte[] ReadBytes(int a)
		{
			if (a < 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			byte[] array = new byte[a];
			int num = 0;
			do
			{
				int num2 = stream.Read(array, num, a);
				if (num2 == 0)
				{
					break;
				}
				num += num2;
				a -= num2;
			}
			while (a > 0);
			if (num != array.Length)
			{
				byte[] array2 = new byte[num];
				Buffer.BlockCopy(array, 0, array2, 0, num);
				array = array2;
			}
			return array;
		}
	}

	/// <summary>
	/// Open-addressing table from int id to string with linear probing; the bucket count is a power
	/// of two so the start index is hash &amp; (length - 1), and a slot is empty when its Text is
	/// null.
	/// </summary>
	internal sealed class StringTable
	{
		internal struct Bucket
		{
			public int Hash;

			public string Text;
		}

		private Bucket[] buckets;

		private int count;

		public StringTable()
		{
			buckets = new Bucket[16];
		}

		/// <summary>
		/// Picks the smallest power of two, at least 16, not below twice the requested count: a =
		/// 20 gives 40 and so 64 buckets; if doubling overflows to a negative value, 16 is used.
		/// </summary>
		public StringTable(int a)
		{
			int num = 16;
			a <<= 1;
			while (num < a && num > 0)
			{
				num <<= 1;
			}
			if (num < 0)
			{
				num = 16;
			}
			buckets = new Bucket[num];
		}

		public int GetCount()
		{
			return count;
		}

		/// <summary>
		/// Doubles the bucket array and reinserts every non-empty bucket by its stored hash,
		/// recounting entries; if the doubled size overflows, the table is left unchanged.
		/// </summary>
		private void Grow()
		{
			Bucket[] array = buckets;
			int num = array.Length;
			int num2 = num * 2;
			if (num2 <= 0)
			{
				return;
			}
			Bucket[] array2 = new Bucket[num2];
			int num3 = 0;
			for (int i = 0; i < num; i++)
			{
				string text = array[i].Text;
				if (text != null)
				{
					int num4 = array[i].Hash;
					int num5 = num4 & (num2 - 1);
					while (true)
					{
						if (array2[num5].Text == null)
						{
							array2[num5].Text = text;
							array2[num5].Hash = num4;
							num3++;
							break;
						}
						num5++;
						if (num5 >= num2)
						{
							num5 = 0;
						}
					}
				}
			}
			buckets = array2;
			count = num3;
		}

		/// <summary>
		/// Probes from hash &amp; (length - 1) until it meets the id or an empty slot; growth at
		/// half full keeps empty slots available so the probe stops.
		/// </summary>
		public string FindValue(int a)
		{
			Bucket[] array = buckets;
			int num = array.Length;
			int num2 = a & (num - 1);
			string result = null;
			while (true)
			{
				if (array[num2].Hash == a)
				{
					result = array[num2].Text;
					break;
				}
				if (array[num2].Text == null)
				{
					break;
				}
				num2++;
				if (num2 >= num)
				{
					num2 = 0;
				}
			}
			return result;
		}

		/// <summary>
		/// Overwrites the text when the id is already on the probe path, otherwise fills the first
		/// empty slot; only new entries raise count, and passing half the bucket count grows the
		/// table, e.g. the 9th entry in 16 buckets.
		/// </summary>
		public void AddValue(int a, string b)
		{
			Bucket[] array = buckets;
			int num = array.Length;
			int num2 = num >> 1;
			int num3 = a & (num - 1);
			while (true)
			{
				int hash = array[num3].Hash;
				bool isEmpty = array[num3].Text == null;
				if (hash == a | isEmpty)
				{
					array[num3].Text = b;
					if (isEmpty)
					{
						array[num3].Hash = a;
						count++;
						if (count > num2)
						{
							Grow();
						}
					}
					return;
				}
				num3++;
				if (num3 >= num)
				{
					num3 = 0;
				}
			}
		}
	}

	/// <summary>
	/// Shared by GetString and Decrypt, and also the object both lock on.
	/// </summary>
	private static StringTable cache;

	/// <summary>
	/// Derived once when the reader is created and reused for every later entry; its bytes also
	/// unmask per-entry seeds.
	/// </summary>
	private static int decryptKey;

	/// <summary>
	/// Set when the resource header is nonzero; then this one seed array serves every entry.
	/// </summary>
	private static byte[] sharedSeed;

	/// <summary>
	/// Used only when sharedSeed is null; -1 means each entry stores its own seed length.
	/// </summary>
	private static short sharedSeedLength;

	private static CallerFlags callerFlags;

	/// <summary>
	/// Null until the first Decrypt; creating it is what triggers the one-time key setup.
	/// </summary>
	private static KeyStreamReader reader;

	/// <summary>
	/// Set by the static constructor and consumed once into the key, then zeroed.
	/// </summary>
	private static int entropy;

	/// <summary>
	/// Built up during setup; particular values make Decrypt return a fixed three-character string,
	/// apply the token mask, or replace the text with a formatted number.
	/// </summary>
	private static int integrity;

	/// <summary>
	/// Token of the executing assembly, or null when it has none; may mask decoded bytes.
	/// </summary>
	private static byte[] publicKeyToken;

	/// <summary>
	/// Runs once before first use: sizes the cache, then takes the first frame of a trace that
	/// skips two frames, falling back to frame 1 of a full trace, and classifies that method's
	/// declaring type. RuntimeMethodHandle sets Reflection, a null type is checked with
	/// IsTrustedCaller, and any other type counts as Trusted; each branch XORs a different constant
	/// into the value added to entropy, so the later key depends on which path ran.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	static StringResolver()
	{
		int seed = 194212387;
		int mix = seed ^ 1757201533;
		cache = new StringTable(seed + 1469855064 ^ mix);
		int skip = 2;
		StackTrace stackTrace = new StackTrace(skip, false);
		skip -= 2;
		StackFrame frame = stackTrace.GetFrame(skip);
		int frameIndex = skip;
		if (frame == null)
		{
			stackTrace = new StackTrace();
			frameIndex = 1;
			frame = stackTrace.GetFrame(frameIndex);
		}
		int value = ~-~-(-~~-~-~(617515339 - seed - mix)) ^ -~~-~-~-~((-2121885288 ^ seed) + mix);
		MethodBase method = frame != null ? frame.GetMethod() : null;
		if (frame != null)
		{
			value ^= -~-~~-(-~~(-1711462270 - seed ^ mix));
		}
		Type declaringType = method != null ? method.DeclaringType : null;
		if (declaringType == typeof(RuntimeMethodHandle))
		{
			value ^= 1469859682 + seed - mix + skip;
			callerFlags |= CallerFlags.Reflection;
		}
		else if (declaringType == null)
		{
			if (IsTrustedCaller(stackTrace, frameIndex))
			{
				callerFlags = CallerFlags.Trusted | callerFlags;
				value ^= ~-(-~-~-~~-~(-1469882911 - seed + mix)) - skip;
			}
			else
			{
				value ^= -~~-~-~-~-~((seed ^ 1757173639) - mix);
				callerFlags |= CallerFlags.Unverified;
			}
		}
		else
		{
			value ^= -~-~-~~-~(-1858307684 + seed + mix) - skip;
			callerFlags = CallerFlags.Trusted | callerFlags;
		}
		entropy += value;
	}

	/// <summary>
	/// Returns the cached string when present, otherwise decrypts with interning on; holding the
	/// lock across Decrypt also serializes the one-time setup and the shared stream position.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static string GetString(int id)
	{
		lock (cache)
		{
			string text = cache.FindValue(id);
			if (text != null)
			{
				return text;
			}
			return Decrypt(id, true);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static string Decrypt(int id, bool intern)
	{
		int seed = -1235923057;
		int mix = -246292542 + seed;
		string result;
		// Loops so a redirect entry can restart with a new id; from the second pass on, the cache
		// is checked for that id first.
		for (bool redirected = false; ; redirected = true)
		{
			if (redirected)
			{
				result = cache.FindValue(id);
				if (result != null)
				{
					return result;
				}
			}
			int key;
			// First call only: open the resource, repeat the stack classification into integrity,
			// read the header and derive decryptKey.
			if (reader == null)
			{
				Assembly executingAssembly = Assembly.GetExecutingAssembly();
				integrity |= seed ^ 300610140 ^ mix;
				// The resource name is assembled two characters at a time from computed integers.
				StringBuilder builder = new StringBuilder();
				int chars = 2113969897 - seed - mix;
				builder.Append((char)chars).Append((char)(chars >> 16));
				chars = (seed ^ -837828809) + mix;
				builder.Append((char)chars).Append((char)(chars >> 16));
				chars = 2114035435 - seed - mix;
				builder.Append((char)(chars >> 16)).Append((char)chars);
				chars = seed + -782712886 ^ mix;
				builder.Append((char)chars).Append((char)(chars >> 16));
				chars = 2114100962 - seed - mix;
				builder.Append((char)(chars >> 16)).Append((char)chars);
				chars = seed ^ 838484191 ^ mix;
				builder.Append((char)(chars >> 16)).Append((char)chars);
				chars = 246300739 - seed + mix;
				builder.Append((char)chars);
				Stream resourceStream = executingAssembly.GetManifestResourceStream(builder.ToString());
				int skip = 2;
				StackTrace stackTrace = new StackTrace(skip, false);
				integrity ^= seed + -246290808 ^ mix | skip;
				skip -= 2;
				StackFrame frame = stackTrace.GetFrame(skip);
				int frameIndex = skip;
				if (frame == null)
				{
					stackTrace = new StackTrace();
					frameIndex = 1;
					frame = stackTrace.GetFrame(frameIndex);
				}
				MethodBase method = frame != null ? frame.GetMethod() : null;
				integrity ^= skip + (1576828768 - seed - mix);
				Type declaringType = method != null ? method.DeclaringType : null;
				if (frame == null)
				{
					integrity ^= seed + -1576609325 + mix;
				}
				bool untrusted = declaringType == typeof(RuntimeMethodHandle);
				integrity ^= (seed ^ 301097086) - mix;
				if (!untrusted)
				{
					untrusted = declaringType == null;
					if (untrusted)
					{
						if (IsTrustedCaller(stackTrace, frameIndex))
						{
							untrusted = false;
						}
						else
						{
							integrity ^= -246470605 + seed ^ mix;
						}
					}
				}
				if (untrusted == (stackTrace != null))
				{
					integrity ^= 32;
				}
				integrity ^= 1576835142 - seed - mix | 1 + skip;
				reader = new KeyStreamReader(resourceStream);
				// A nonzero header is the length of one shared seed array; zero means a length
				// follows, used for every entry or, when -1, replaced by a length stored in each
				// entry.
				short header = (short)(reader.ReadInt16() ^ (short)~-~-(-~~-~(-246303927 + seed ^ mix)));
				if (header == 0)
				{
					sharedSeedLength = (short)(reader.ReadInt16() ^ (short)(-~~-~-(-~-~~((301186114 ^ seed) - mix))));
				}
				else
				{
					sharedSeed = reader.ReadBytes(header);
				}
				publicKeyToken = GetPublicKeyToken(GetAssemblyName(executingAssembly));
				// The key starts from the constructor's entropy and mixes in the low 32 bits of
				// ByteChecker.pdw's result, so both must match for entries to decode.
				key = entropy;
				entropy = 0;
				long checksum = ByteChecker.pdw();
				key ^= (int)(uint)checksum;
				key ^= seed + 65242222 ^ mix;
				key ^= 1666255754 - seed - mix;
				int sequenceSeed = key;
				int accumulator = 0;
				int rolling = (seed + -246289299 ^ mix) * sequenceSeed % (274034219 - seed + mix);
				rolling = rolling + ((seed ^ 728660483) - mix) ^ -1787703125 + seed + mix;
				// Each sequence item adds half the rolling value to the accumulator and XORs item
				// plus accumulator into rolling, so the result depends on every item in order.
				IObjectSource<int> source = new GeneratedSequences.IntSequenceIterator(-301097184 ^ seed ^ mix) { Source = rolling };
				IItemProvider<int> items = source.__nfba70a3bfadfd0e74bef4755();
				try
				{
					while (items.__n115015097e2e894ba6ec2424())
					{
						int item = items.CurrentItem();
						accumulator += rolling >> 1;
						rolling ^= item + accumulator;
					}
				}
				finally
				{
					// The finally block makes this call on the iterator even when the loop throws.
					if (items != null)
					{
						items.__n0765ad695ef017e3057a7e5f();
					}
				}
				key ^= ~-(-~~-(-~-~~(446020681 + seed - mix)));
				key = rolling + key;
				integrity = integrity & 514727856 - seed + mix ^ (seed ^ 301074010) - mix;
				decryptKey = key;
				// Without the Trusted flag, integrity is overwritten with a fixed value that the
				// checks below test.
				if ((callerFlags & CallerFlags.Trusted) == 0)
				{
					integrity = seed + -246248580 - mix;
				}
			}
			else
			{
				key = decryptKey;
			}
			// For this integrity value every id yields the same three-character string, and
			// nothing is read or cached.
			if (integrity == (seed ^ 301124452 ^ mix))
			{
				result = new string(new char[3]
				{
					(char)(-246292454 + seed - mix),
					'0',
					(char)(1576828568 - seed ^ mix)
				});
				return result;
			}
			// The stream position is the id XORed with constants and the key, so a different key
			// seeks elsewhere.
			int position = id ^ seed + -1011946156 - mix ^ key;
			position ^= 378687769 ^ seed ^ mix;
			reader.GetStream().Position = position;
			byte[] seedBytes;
			if (sharedSeed != null)
			{
				seedBytes = sharedSeed;
			}
			else
			{
				short length;
				if (sharedSeedLength == -1)
				{
					length = (short)(reader.ReadInt16() ^ -246265939 + seed - mix ^ position);
				}
				else
				{
					length = sharedSeedLength;
				}
				if (length == 0)
				{
					seedBytes = null;
				}
				else
				{
					seedBytes = reader.ReadBytes(length);
					for (int i = 0; i != seedBytes.Length; i++)
					{
						// Seed bytes are unmasked with decryptKey's bytes in little-endian order,
						// cycling every four: index 5 uses bits 8 to 15.
						seedBytes[i] ^= (byte)(decryptKey >> ((i & 3) << 3));
					}
				}
			}
			// One unmasked header value marks a redirect; otherwise three bits select one-byte
			// characters, compression and skipping the intern step, and the masked remainder is
			// the byte count.
			int entryHeader = reader.ReadInt32() ^ position ^ -~-~-~~-~(1301655202 ^ seed ^ mix) ^ key;
			if (entryHeader == -1576828642 + seed + mix)
			{
				byte[] redirect = reader.ReadBytes(4);
				id = (seed ^ -43372711) - mix ^ key;
				// The four redirect bytes fill bits low to high in order 2, 0, 3, 1, and the
				// result is XORed with the negated key-derived value to give the next id.
				id = (redirect[2] | redirect[3] << 16 | redirect[0] << 8 | redirect[1] << 24) ^ -id;
				continue;
			}
			bool isAscii = (entryHeader & 1320034366 - seed + mix) != 0;
			bool isCompressed = (entryHeader & (seed ^ -1846386466) - mix) != 0;
			bool noIntern = (entryHeader & (1039957728 - seed ^ mix)) != 0;
			entryHeader &= -1308393185 + seed + mix;
			byte[] data = reader.ReadBytes(entryHeader);
			// Needs a seed array of at least three bytes.
			byte salt = seedBytes[1];
			int dataLength = data.Length;
			byte previous = (byte)(11 + dataLength ^ 7 + salt);
			uint state = (seedBytes[0] | (uint)seedBytes[2] << 8) + ((uint)previous << 3);
			ushort noise = 0;
			// Each byte is XORed with the salt, 3 plus the previous ciphertext byte, and one
			// generator byte; the state advances every second byte and its high 16 bits supply two
			// bytes, low one first.
			for (int i = 0; i < dataLength; i++)
			{
				if ((i & 1) == 0)
				{
					state = state * (uint)(1577042653 - seed - mix) + (uint)(299171357 ^ seed ^ mix);
					noise = (ushort)(state >> 16);
				}
				byte low = (byte)noise;
				noise >>= 8;
				byte current = data[i];
				data[i] = (byte)(salt ^ current ^ 3 + previous ^ low);
				previous = current;
			}
			// Masking applies when token presence matches whether integrity has this value; each
			// byte is XORed with token byte i mod 8 rotated left three bits, so 0x81 becomes 0x0C.
			if ((publicKeyToken != null) == (integrity == -1575220826 + seed + mix))
			{
				for (int i = 0; i < entryHeader; i++)
				{
					byte tokenByte = publicKeyToken[7 & i];
					tokenByte = (byte)(tokenByte << 3 | tokenByte >> 5);
					data[i] = (byte)(data[i] ^ tokenByte);
				}
			}
			int marker = integrity - 12;
			int count;
			byte[] output;
			if (!isCompressed)
			{
				output = data;
				count = entryHeader;
			}
			else
			{
				// Compressed data begins with the output length, bytes 2, 3, 0, 1 from low to
				// high, and the packed stream starts at offset 4.
				count = data[2] | data[0] << 16 | data[3] << 8 | data[1] << 24;
				output = new byte[count];
				Decompress(data, 4, output);
			}
			// Bytes become chars one to one only when marker matches; otherwise they are read as
			// UTF-16 little-endian.
			if (isAscii && marker == (1578432186 - seed ^ mix))
			{
				char[] characters = new char[count];
				for (int i = 0; i < count; i++)
				{
					characters[i] = (char)output[i];
				}
				result = new string(characters);
			}
			else
			{
				result = Encoding.Unicode.GetString(output, 0, output.Length);
			}
			marker += seed + -246292415 - mix + (3 & marker) << 5;
			// If the adjusted marker misses its value, the text becomes a number formatted with a
			// one-character format string.
			if (marker != (1578436442 - seed ^ mix))
			{
				int fallback = entryHeader + id ^ (-298691416 ^ seed) + mix ^ marker & (1576827371 - seed ^ mix);
				StringBuilder format = new StringBuilder();
				int formatChar = -1576828552 + seed + mix;
				format.Append((char)(byte)formatChar);
				result = fallback.ToString(format.ToString());
			}
			// Interning and caching need both the entry flag to allow it and the intern argument;
			// GetString always passes true.
			if (!noIntern & intern)
			{
				result = string.Intern(result);
				cache.AddValue(id, result);
			}
			return result;
		}
	}

	/// <summary>
	/// Falls back to parsing FullName when GetName throws.
	/// </summary>
	private static AssemblyName GetAssemblyName(Assembly a)
	{
		AssemblyName result;
		try
		{
			result = a.GetName();
		}
		catch
		{
			result = new AssemblyName(a.FullName);
		}
		return result;
	}

	/// <summary>
	/// Turns an empty token, as an unsigned assembly gives, into null so callers need one check.
	/// </summary>
	private static byte[] GetPublicKeyToken(AssemblyName a)
	{
		byte[] token = a.GetPublicKeyToken();
		if (token != null && token.Length == 0)
		{
			token = null;
		}
		return token;
	}

	/// <summary>
	/// Checks the frame just above num, accepting it only if its declaring type's assembly has an
	/// eight-byte public key token whose first and last bytes match fixed values.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static bool IsTrustedCaller(StackTrace a, int num)
	{
		StackFrame frame = a.GetFrame(num + 1);
		Assembly assembly = frame != null ? frame.GetMethod()?.DeclaringType?.Assembly : null;
		if (assembly != null)
		{
			byte[] token = GetPublicKeyToken(GetAssemblyName(assembly));
			if (token != null && token.Length == 8 && token[0] == 183 && token[7] == 137)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Unpacks from a[b] into d until d is full: each flag byte governs the next eight items, low
	/// bit first; a clear bit copies one literal, a set bit reads two bytes giving length (first
	/// &gt;&gt; 2) + 3 and a 10-bit distance. Bytes 0x04, 0x05 give length 4 copied from 5 back,
	/// overlap allowed; a distance before the start ends early.
	/// </summary>
	private static void Decompress(byte[] a, int b, byte[] d)
	{
		int num = 0;
		int flags = 0;
		int num2 = 128;
		int num3 = d.Length;
		while (num < num3)
		{
			num2 <<= 1;
			if (num2 == 256)
			{
				num2 = 1;
				flags = a[b++];
			}
			if ((flags & num2) != 0)
			{
				int count = (a[b] >> 2) + 3;
				int num4 = ((a[b] << 8) | a[b + 1]) & 0x3FF;
				b += 2;
				int num5 = num - num4;
				if (num5 < 0)
				{
					return;
				}
				while (--count >= 0 && num < num3)
				{
					d[num++] = d[num5++];
				}
			}
			else
			{
				d[num++] = a[b++];
			}
		}
	}
}
