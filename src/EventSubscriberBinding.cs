public sealed class EventSubscriberBinding : TypedWeakEventManager<
	EventSubscriberBinding,
	ISettingChangeNotifier>
{
	/// <summary>
	/// The weak event manager holds the source without the listener keeping it alive.
	/// </summary>
	protected override void OnSourceAttached(ISettingChangeNotifier source)
	{
		source.AddItemChanged(new SettingChangedHandler(DeliverEvent));
	}

	protected override void OnSourceDetached(ISettingChangeNotifier source)
	{
		// A new delegate over the same method still matches for removal because delegates compare
		// by target and method.
		source.RemoveItemChanged(new SettingChangedHandler(DeliverEvent));
	}
}
