/*
 * Dispatch takes one handler for each type parameter, while Map and Bind take a selector over
 * TSecond only and keep TFirst in the result type.
 */
using System;

public interface IPairMapper<TFirst, TSecond> {
	TResult Dispatch<TResult>(Func<TFirst, TResult> first, Func<TSecond, TResult> second);

	void Dispatch(Action<TFirst> first, Action<TSecond> second);

	IPairMapper<TFirst, TResult> Map<TResult>(Func<TSecond, TResult> selector);

	IPairMapper<TFirst, TResult> Bind<TResult>(Func<TSecond, IPairMapper<TFirst, TResult>> selector);
}
