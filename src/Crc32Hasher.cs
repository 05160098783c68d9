/*
 * Computes a CRC-32 checksum as a .NET HashAlgorithm, using a lookup table built once for the
 * class and a running register kept in crc. Input may arrive in several HashCore calls, and the
 * result comes out as four big-endian bytes from HashFinal.
 */
using System.Security.Cryptography;

internal sealed class Crc32Hasher : HashAlgorithm
{
  private static readonly uint[] Table;
  private uint crc;

  // The table was never filled: the standard reflected CRC-32 table (polynomial 0xEDB88320).
  static Crc32Hasher()
  {
    Table = new uint[256];
    for (uint i = 0; i < 256; i++)
    {
      uint entry = i;
      for (int bit = 0; bit < 8; bit++)
        entry = (entry & 1) != 0 ? 0xEDB88320U ^ (entry >> 1) : entry >> 1;
      Table[i] = entry;
    }
  }

  public override void Initialize()
  {
    this.crc = 0U;
  }

  protected override void HashCore(byte[] array, int ibStart, int cbSize)
  {
    // Inverting on entry and again on exit lets the value between calls stay un-inverted, so data
    // split across several calls gives the same checksum as one call.
    this.crc ^= uint.MaxValue;
    while (--cbSize >= 0)
      this.crc = Table[(this.crc ^ array[ibStart++]) & 0xFF] ^ (this.crc >> 8);
    this.crc ^= uint.MaxValue;
  }

  protected override byte[] HashFinal()
  {
    // The most significant byte comes first.
    this.HashValue = new byte[]
    {
      (byte) (this.crc >> 24 & 0xFF),
      (byte) (this.crc >> 16 & 0xFF),
      (byte) (this.crc >> 8 & 0xFF),
      (byte) (this.crc & 0xFF)
    };
    return this.HashValue;
  }

  public uint GetChecksum()
  {
    // This reads HashValue, so it only gives a result once a hash has been finalized.
    return (uint) (this.HashValue[0] << 24 | this.HashValue[1] << 16 | this.HashValue[2] << 8 | this.HashValue[3]);
  }

  public override int HashSize => 32;
}
