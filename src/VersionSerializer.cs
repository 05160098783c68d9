/*
 * Reads and writes a System.Version as four ints in major, minor, build, revision order, and can
 * turn one into bytes in the same order.
 */
using System;
using System.Collections.Generic;

public sealed class VersionSerializer
{
	public static Version ReadVersion(IBinaryReader reader)
	{
		int major = reader.ReadInt();
		int minor = reader.ReadInt();
		int build = reader.ReadInt();
		int revision = reader.ReadInt();
		// Version reports an unset build or revision as -1, so a negative build gives a two-part
		// version and a negative revision a three-part one. For example, 1, 2, -1, -1 reads back
		// as 1.2.
		if (build >= 0)
		{
			if (revision >= 0)
			{
				return new Version(major, minor, build, revision);
			}
			return new Version(major, minor, build);
		}
		return new Version(major, minor);
	}

	public static void WriteVersion(IBinaryWriter writer, Version version)
	{
		writer.WriteInt(version.Major);
		writer.WriteInt(version.Minor);
		writer.WriteInt(version.Build);
		writer.WriteInt(version.Revision);
	}

	public static List<byte> ToBytes(Version version)
	{
		List<byte> bytes = new List<byte>();
		// BitConverter writes four bytes per int in machine byte order, so the list always holds
		// 16 bytes.
		bytes.AddRange(BitConverter.GetBytes(version.Major));
		bytes.AddRange(BitConverter.GetBytes(version.Minor));
		bytes.AddRange(BitConverter.GetBytes(version.Build));
		bytes.AddRange(BitConverter.GetBytes(version.Revision));
		return bytes;
	}
}
