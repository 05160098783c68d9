/*
 * Wraps a byte array whose length must be a non-zero multiple of 16, and rejects any other array
 * at construction.
 */
using System;

public sealed class BlockBuffer {
  internal readonly byte[] data;

  /// <summary>
  /// The constructor is private, so only code inside this class can create an instance.
  /// </summary>
  private BlockBuffer(byte[] value) {
    if (value == null || value.Length == 0) {
      throw new ArgumentException(StringResolver.GetString(-997651094), StringResolver.GetString(-997651129));
    }
    // Integer division truncates. For example, 20 / 16 * 16 = 16, which differs from 20, so it
    // throws; 32 passes.
    if (value.Length / 16 * 16 != value.Length) {
      throw new ArgumentException(StringResolver.GetString(-997651152) + 16);
    }
    this.data = value;
  }
}
