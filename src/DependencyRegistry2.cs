/*
 * Captures and clears the bindings on a fixed set of properties when a target dependency property
 * changes from non-null to null, and restores those bindings when it changes from null back to
 * non-null. The constructor hooks the change callback through metadata override for one type. Each
 * element's saved bindings live in a tree keyed by the element's hash code, and the element itself
 * is held only by a weak reference. Entries whose element has been collected are purged before
 * every capture or restore.
 */
using System;
using System.Windows;
using System.Windows.Data;

public sealed class DependencyRegistry2
{
	private readonly DependencyProperty targetProperty;

	private readonly DependencyProperty[] savedProperties;

	/// <summary>
	/// Several pairs can share one hash-code key, so a match is confirmed by comparing the weakly
	/// held target. Each Binding[] is parallel to savedProperties: slot i holds the binding last
	/// captured for savedProperties[i].
	/// </summary>
	private readonly PropertyDependencyTree<int, System.Collections.Generic.KeyValuePair<System.WeakReference<DependencyObject>, Binding[]>> savedBindings;

	public DependencyRegistry2(Type type, DependencyProperty targetProperty, params DependencyProperty[] saveProperties)
	{
		this.targetProperty = targetProperty;
		savedProperties = saveProperties;
		savedBindings = new PropertyDependencyTree<int, System.Collections.Generic.KeyValuePair<System.WeakReference<DependencyObject>, Binding[]>>();
		// The callback fires only for instances of the given type and its subclasses, because the
		// metadata is overridden for that type and not for the property's owner.
		targetProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(new PropertyChangedCallback(OnTargetPropertyChanged)));
	}

	private void RemoveDeadEntries()
	{
		// Both levels are copied with ToList before looping, because Remove changes the tree while
		// it is being walked.
		foreach (System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.IReadOnlyCollection<System.Collections.Generic.KeyValuePair<System.WeakReference<DependencyObject>, Binding[]>>> item in System.Linq.Enumerable.ToList(savedBindings))
		{
			foreach (System.Collections.Generic.KeyValuePair<System.WeakReference<DependencyObject>, Binding[]> item2 in System.Linq.Enumerable.ToList(item.Value))
			{
				if (!item2.Key.TryGetTarget(out DependencyObject _))
				{
					savedBindings.Remove(item.Key, item2);
				}
			}
		}
	}

	private Binding[] GetSavedBindings(DependencyObject element)
	{
		// The hash code only narrows the search; the loop below accepts an entry only when its
		// weak target is this exact element.
		int hashCode = element.GetHashCode();
		Binding[] array = null;
		if (savedBindings.TryGetValue(hashCode, out System.Collections.Generic.IReadOnlyCollection<System.Collections.Generic.KeyValuePair<System.WeakReference<DependencyObject>, Binding[]>> value))
		{
			foreach (System.Collections.Generic.KeyValuePair<System.WeakReference<DependencyObject>, Binding[]> item in value)
			{
				if (item.Key.TryGetTarget(out DependencyObject target) && target == element)
				{
					array = item.Value;
				}
			}
		}
		// On first use for an element, an empty slot array is registered. It is sized to
		// savedProperties, so the index loops in OnTargetPropertyChanged always stay in range.
		if (array == null)
		{
			array = new Binding[savedProperties.Length];
			System.WeakReference<DependencyObject> key = new System.WeakReference<DependencyObject>(element);
			System.Collections.Generic.KeyValuePair<System.WeakReference<DependencyObject>, Binding[]> item2 = new System.Collections.Generic.KeyValuePair<System.WeakReference<DependencyObject>, Binding[]>(key, array);
			savedBindings.Add(hashCode, item2);
		}
		return array;
	}

	private void OnTargetPropertyChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
	{
		// Only the two null transitions act. A change from one non-null value to another, or from
		// null to null, leaves all bindings as they are.
		if (e.NewValue == null && e.OldValue != null)
		{
			RemoveDeadEntries();
			Binding[] array = GetSavedBindings(element);
			for (int i = 0; i < savedProperties.Length; i++)
			{
				if (BindingOperations.IsDataBound(element, savedProperties[i]))
				{
					// The Binding object is stored before ClearBinding removes it from the
					// element. A property that is not bound at this moment keeps whatever slot
					// value an earlier capture left.
					array[i] = BindingOperations.GetBinding(element, savedProperties[i]);
					BindingOperations.ClearBinding(element, savedProperties[i]);
				}
			}
		}
		else if (e.NewValue != null && e.OldValue == null)
		{
			RemoveDeadEntries();
			Binding[] array2 = GetSavedBindings(element);
			for (int j = 0; j < savedProperties.Length; j++)
			{
				// A null slot means nothing was ever captured for that property. Slots are not
				// emptied after a restore, so a later restore reapplies the same binding again.
				if (array2[j] != null)
				{
					BindingOperations.SetBinding(element, savedProperties[j], array2[j]);
				}
			}
		}
	}
}
