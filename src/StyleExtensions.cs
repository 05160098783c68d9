using System;
using System.Linq;
using System.Windows;

public static class StyleExtensions
{
    /// <summary>
    /// Returns false and changes nothing when other's target type is not assignable to style's
    /// target type.
    /// </summary>
    public static bool MergeStyle(this Style style, Style other)
    {
        if (style == null)
            throw new ArgumentNullException(StringResolver.GetString(-997606243));
        if (other == null)
            throw new ArgumentNullException(StringResolver.GetString(-997606250));

        if (!style.TargetType.IsAssignableFrom(other.TargetType))
            return false;
        // The BasedOn chain is merged first, so its setters are added before other's own setters;
        // it is merged under its own (base) target type, so the recursive call's check lets it through.
        if (other.BasedOn != null)
        {
            style.TargetType = other.BasedOn.TargetType;
            MergeStyle(style, other.BasedOn);
        }

        // The target type narrows to the more derived type of the two.
        style.TargetType = other.TargetType;

        // Only the first setter for each property is kept; event setters are kept once per event.
        foreach (Setter setter in CollectionExtensions.DistinctBy(other.Setters.OfType<Setter>(), setter => setter.Property))
        {
            style.Setters.Add(setter);
        }

        foreach (EventSetter eventSetter in CollectionExtensions.DistinctBy(other.Setters.OfType<EventSetter>(), eventSetter => eventSetter.Event))
        {
            style.Setters.Add(eventSetter);
        }

        foreach (TriggerBase trigger in other.Triggers)
        {
            style.Triggers.Add(trigger);
        }

        foreach (object key in other.Resources.Keys)
        {
            // Resources from other overwrite any entry with the same key.
            style.Resources[key] = other.Resources[key];
        }

        return true;
    }
}
