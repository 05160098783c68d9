/*
 * Counts holders of a scope with interlocked operations. IsActive returns the result of the flag's
 * TrySet. The last release resets the flag, except when keepOnError is set and that release
 * reports an error.
 */
using System.Threading;

public sealed class RefCountedScope
{
	private readonly OneShotFlag _flag;
	private readonly bool _keepOnError;
	private int _counter;

	public RefCountedScope(bool keepOnError)
	{
		_flag = new OneShotFlag(false);
		_counter = 0;
		_keepOnError = keepOnError;
	}

	public bool IsActive() => _flag.TrySet();

	public void AddReference() => Interlocked.Increment(ref _counter);

	public void ReleaseReference(bool hasError)
	{
		if (Interlocked.Decrement(ref _counter) == 0)
		{
			if (!_keepOnError || !hasError)
			{
				_flag.TryReset();
			}
		}
	}
}
