/*
 * Forwards PropertyChanged events from a source to DeliverEvent, hooking on attach and unhooking
 * on detach.
 */
using System.ComponentModel;

public sealed class PropertyChangedSubscriber : TypedWeakEventManager<PropertyChangedSubscriber, INotifyPropertyChanged>
{
	protected override void OnSourceAttached(INotifyPropertyChanged source)
	{
		source.PropertyChanged += new PropertyChangedEventHandler(DeliverEvent);
	}

	protected override void OnSourceDetached(INotifyPropertyChanged source)
	{
		// A fresh delegate still removes the earlier one, because delegates compare equal by
		// target and method.
		source.PropertyChanged -= new PropertyChangedEventHandler(DeliverEvent);
	}
}
