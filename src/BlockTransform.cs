/*
 * Declares a block transform: block size, per-block output into a caller buffer, a returned final
 * block, and an empty default Dispose.
 */
using System;

internal abstract class BlockTransform : IDisposable {
  public abstract int GetBlockSize();

  public abstract int TransformBlock(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset);

  public abstract byte[] TransformFinalBlock(byte[] input, int inputOffset, int inputCount);

  public virtual void Dispose() {
  }
}
