using System;

namespace GeneratedSequences
{
	/// <summary>
	/// The number sequence StringResolver folds into its key. How it was generated is not in the
	/// first commit, and no hidden-string resource is there to read: it refuses.
	/// </summary>
	internal sealed class IntSequenceIterator : IObjectSource<int>
	{
		public IntSequenceIterator(int state)
		{
		}

		public int Source { get; set; }

		public IItemProvider<int> __nfba70a3bfadfd0e74bef4755()
		{
			throw new NotSupportedException("The hidden-string resource is not available.");
		}
	}
}
