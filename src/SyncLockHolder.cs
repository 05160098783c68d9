/// <summary>
/// Holds a single static object for callers to lock on.
/// </summary>
internal static class SyncLockHolder
{
	public static readonly object SyncRoot = new object();
}
