/*
 * Turns a key-selector delegate into an IComparer that orders elements by comparing their selected
 * keys with the key type's default comparer.
 */
using System;
using System.Collections.Generic;

public static class ComparerExtensions
{
	public static IComparer<TElement> AsKeyComparer<TElement, TKey>(this Func<TElement, TKey> keySelector)
	{
		return new KeySelectorComparer<TElement, TKey>(keySelector);
	}

	private sealed class KeySelectorComparer<TElement, TKey> : IComparer<TElement>
	{
		private readonly Func<TElement, TKey> mKeySelector;
		private readonly IComparer<TKey> mKeyComparer;

		public KeySelectorComparer(Func<TElement, TKey> keySelector)
		{
			this.mKeySelector = keySelector;
			this.mKeyComparer = Comparer<TKey>.Default;
		}

		public int Compare(TElement x, TElement y)
		{
			// The selector runs once for each argument on every comparison; keys 3 and 7 give a
			// negative result, so x sorts first.
			TKey keyX = this.mKeySelector(x);
			TKey keyY = this.mKeySelector(y);
			return this.mKeyComparer.Compare(keyX, keyY);
		}
	}
}
