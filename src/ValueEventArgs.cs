using System;

/// <summary>
/// Carries one value with an event; the value is fixed when the args are built.
/// </summary>
public sealed class ValueEventArgs<T> : EventArgs
{
	private readonly T Value;

	public ValueEventArgs(
		T value)
	{
		Value = value;
	}

	public T GetValue()
	{
		return Value;
	}
}
