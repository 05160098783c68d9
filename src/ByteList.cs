using System;
using System.Collections.Generic;

///<description>
///Byte Buffer Holding Encoded Values
///</description>
internal sealed partial class ByteList : IByteStream, IDisposable
{
	private List<byte> Data = new List<byte>();
	
	public ByteList() { }
	
	public int GetPosition()
	{
		// The position is the element count, so the next write at this index appends.
		return Data.Count;
	}
	
	///<description>
	///Clears The Buffer
	///</description>
	public void Flush()
	{
		Data.Clear();
	}
	
	public IByteStream Clone()
	{
		// Returns a new empty list; contents are not copied.
		return new ByteList();
	}
	
	public void Dispose()
	{
		Flush();
		// After Dispose any further call fails because the list is null.
		Data = null;
	}
	
	///<description>
	///Reads From The Array
	///</description>
	public void TryReadByte(int index, out byte value)
	{
		value = Decode(Data[index], index);
	}
	
	///<description>
	///Writes To The Array
	///</description>
	public void ExchangeByte(int index, ref byte value)
	{
		int size = Data.Count;
		while (true)
		{
			if (size > index)
			{
				Data[index] = Encode(value, index);
				return;
			}
			// Writing past the end pads the gap with encoded zero bytes, each encoded with its own
			// index, before the value.
			if (size == index)
			{
				Data.Add(Encode(value, size));
				return;
			}
			Data.Add(Encode(0, size));
			size++;
		}
	}
	
	// The encoding of the stored bytes is not in the first commit: they are kept as given.
	private static byte Encode(byte value, int index)
	{
		return value;
	}
	
	private static byte Decode(byte value, int index)
	{
		return value;
	}
}
