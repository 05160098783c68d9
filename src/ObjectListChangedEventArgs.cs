/*
 * Extends ListChangedEventArgs with the affected object, so handlers can read the item through
 * GetItem as well as the index or property the base class carries. Each constructor forwards its
 * other arguments to the matching base constructor.
 */
using System;
using System.ComponentModel;

public sealed class ObjectListChangedEventArgs : ListChangedEventArgs
{
	private readonly Object item;

	public ObjectListChangedEventArgs(ListChangedType listChangedType, Object item, Int32 newIndex)
		: base(listChangedType, newIndex) => this.item = item;

	public ObjectListChangedEventArgs(ListChangedType listChangedType, Object item, Int32 newIndex, Int32 oldIndex)
		: base(listChangedType, newIndex, oldIndex) => this.item = item;

	public ObjectListChangedEventArgs(ListChangedType listChangedType, Object item, Int32 newIndex,
	                                  PropertyDescriptor propertyDescriptor)
		: base(listChangedType, newIndex, propertyDescriptor) => this.item = item;

	public ObjectListChangedEventArgs(ListChangedType listChangedType, Object item,
	                                  PropertyDescriptor propertyDescriptor)
		: base(listChangedType, propertyDescriptor) => this.item = item;

	/// <summary>
	/// Returns whatever was passed in, null included.
	/// </summary>
	public Object GetItem() => this.item;
}
