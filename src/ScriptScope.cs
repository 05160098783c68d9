using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

/// <summary>
/// Holds its target weakly so the holder does not keep it alive; the hash is stored so it stays
/// stable after the target is collected.
/// </summary>
public sealed class WeakHolder<T> : IReferenceHolder<T> where T : class
{
    private int _hashCode;
    private readonly System.WeakReference<T> _target;

    public WeakHolder(T target)
    {
        _target = new System.WeakReference<T>(target);
        // A null target throws here, as it does in SetItem.
        _hashCode = target.GetHashCode();
    }

    public void SetItem(T target)
    {
        // Hash is updated with the target so equal holders keep equal hashes.
        _hashCode = target.GetHashCode();
        _target.SetTarget(target);
    }

    public bool TryGetItem(out T target)
    {
        return _target.TryGetTarget(out target);
    }

    public override int GetHashCode()
    {
        return _hashCode;
    }

    public override bool Equals(object other)
    {
        if (other == (object)this)
        {
            return true;
        }

        // Equal only when both targets are still alive and equal; two holders whose targets were
        // collected compare unequal, though each still equals itself.
        if (other != null && GetHashCode() == other.GetHashCode() && other is IReferenceHolder<T>)
        {
            T a, b;
            return ((IReferenceHolder<T>)other).TryGetItem(out a) && TryGetItem(out b) && ((object)b).Equals(a);
        }
        return false;
    }
}

public sealed class SelectionProperty<TItem, TRoot> : SettingEditor<TItem, TRoot>, ISettingStringEditable, ISettingEditable2, IEditableObject
{
    private readonly Func<TRoot, string> _displayValueGetter;
    private readonly IEnumerable<TRoot> _items;

    public SelectionProperty(string changedName, string oldName, string settingName, Func<TItem, TRoot> settingPropertyValueGetter, Action<TItem, TRoot> settingPropertyValueSetter, IEnumerable<TRoot> items, TRoot settingPropertyDefaultValue, Expression<Func<TRoot, object>> displayMemberExpression, Func<TRoot, string> displayValueGetter, Func<TRoot, IReadOnlyDictionary<string, object>, ValidationResult2> itemValidator) : base(changedName, oldName, settingName, settingPropertyValueGetter, settingPropertyValueSetter, settingPropertyDefaultValue, itemValidator)
    {
        _items = items;
        DisplayMember = ReflectionHelper.GetMemberName<TRoot>(displayMemberExpression);
        _displayValueGetter = displayValueGetter;
    }

    public IEnumerable<TRoot> Items
    {
        get
        {
            return _items;
        }
    }

    public string DisplayMember { get; }

    public string SettingPropertyValueAsString
    {
        get
        {
            if (SettingPropertyValue != null)
            {
                return _displayValueGetter(SettingPropertyValue);
            }
            return string.Empty;
        }
        set
        {
            // Null or empty text clears the selection to the default value.
            if (string.IsNullOrEmpty(value))
            {
                SettingPropertyValue = default(TRoot);
                return;
            }
            // The first item whose display text matches exactly is taken; when no item matches, an
            // exception is thrown and the value is left as it was.
            foreach (var item in Items)
            {
                if (_displayValueGetter(item) == value)
                {
                    SettingPropertyValue = item;
                    return;
                }
            }
            throw new InvalidCastException(string.Format(StringResolver.GetString(-997544269), value, typeof(TRoot)));
        }
    }
}
