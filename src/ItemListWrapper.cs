using System.Collections;
using System.Collections.Generic;

/// <summary>
/// <see cref="IList{T0}"/> implementation that wraps a <see cref="IEnumerable{T0}"/>
/// </summary>
public sealed class ItemListWrapper<T0> : ReadOnlyCollectionBase<T0>
{
	#region data members

	/// <summary>
	/// <see cref="IList{T0}"/> reference we delegate to
	/// </summary>
	private readonly IList<T0> _list;

	#endregion

	#region initialization

	/// <summary>
	/// Items are copied into a new List, so later changes to the source are
	/// not seen through this wrapper.
	/// </summary>
	public ItemListWrapper(IEnumerable<T0> source)
	{
		_list = new List<T0>(source);
	}

	/// <summary>
	/// Creates an empty list, so Count is 0.
	/// </summary>
	public ItemListWrapper()
	{
		_list = new List<T0>();
	}

	#endregion

	#region overrides

	/// <summary>
	/// Only reading members are delegated; changes are left to the read-only base.
	/// </summary>
	public override int Count
	{
		get { return _list.Count; }
	}

	public override bool Contains(T0 item)
	{
		return _list.Contains(item);
	}

	public override void CopyTo(T0[] array, int arrayIndex)
	{
		_list.CopyTo(array, arrayIndex);
	}

	public override IEnumerator<T0> GetEnumerator()
	{
		return _list.GetEnumerator();
	}

	#endregion
}
