/// <summary>
/// Marks what a cipher is initialised with: a key (ByteBuffer) or a key with an IV (BufferSegment).
/// </summary>
internal interface CipherParameters
{
}
