/*
 * Ten sealed generic wrappers, each holding one read-only value of type T0 that is set once in the
 * constructor and exposed through a get-only property, so an instance never changes after it is
 * built. Each compares by its exact type and by its value through EqualityComparer<T0>.Default.
 * Each hashes as its own integer seed plus the value's hash. Each formats itself by fetching a
 * composite format string from StringResolver with its own key and inserting the value's text as
 * item 0. The classes share no state and never call one another, and the debugger attributes hide
 * the backing fields and keep the debugger out of the members.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace PortfolioManager
{
    /// <summary>
    /// Because the field is readonly, the hash of an instance cannot change while it sits in a
    /// dictionary or set, unless the wrapped value itself mutates.
    /// </summary>
    internal sealed class DomainEntryHolder<T0>
    {
        /// <summary>
        /// The attribute keeps the raw field out of debugger variable windows, so only the
        /// SelectedDomainEntry property shows there.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]

        private readonly T0 selectedDomainEntry;



        /// <summary>
        /// DebuggerHidden stops a debugger from stepping into, or breaking inside, this
        /// constructor.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]

        public DomainEntryHolder(T0 value)

        {

            this.selectedDomainEntry = value;

        }



        public T0 SelectedDomainEntry

        {

            get

            {

                return this.selectedDomainEntry;

            }

        }



        [System.Diagnostics.DebuggerHidden]

        public override bool Equals(object obj)

        {

            DomainEntryHolder<T0> other;

            // Returns false for null and for any other type, including a DomainEntryHolder with a
            // different T0, because the is test fails. Two holders that both wrap null compare
            // equal, since the default comparer treats two nulls as equal. The as cast repeats the
            // type check, so other is non-null once it is reached.
            return obj is DomainEntryHolder<T0> && (other = (obj as DomainEntryHolder<T0>)) != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(this.selectedDomainEntry, other.selectedDomainEntry);

        }



        [System.Diagnostics.DebuggerHidden]

        public override int GetHashCode()

        {

            // A null value hashes to 0 through the default comparer, so the result is the seed
            // itself, -1806738522. In the default unchecked context the sum wraps on overflow
            // instead of throwing.
            return -1806738522 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(this.selectedDomainEntry);

        }



        [System.Diagnostics.DebuggerHidden]

        public override string ToString()

        {

            // The value is turned into text by its own parameterless ToString before formatting,
            // so this null provider does not change how the value is rendered. string.Format falls
            // back to the current culture for a null provider.
            System.IFormatProvider provider = null;

            // The integer is only a lookup key for StringResolver, and whatever string comes back
            // is used as the composite format, with the value's text as item 0.
            string format = StringResolver.GetString(-997487415);

            object[] args = new object[1];

            T0 current = this.selectedDomainEntry;

            // A null value leaves the argument null, which string.Format renders as empty text.
            // For a value-type T0 the null test is always true, so ToString is always called.
            args[0] = current != null ? current.ToString() : null;

            return string.Format(provider, format, args);

        }

    }

    /// <summary>
    /// Same shape as DomainEntryHolder; it differs only in the field name, the hash seed and the
    /// format key.
    /// </summary>
    internal sealed class LeverageHolder<T0>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]

        private readonly T0 leverageOrMarginPerContract;



        [System.Diagnostics.DebuggerHidden]

        public LeverageHolder(T0 value)

        {

            this.leverageOrMarginPerContract = value;

        }



        public T0 LeverageOrMarginPerContract

        {

            get

            {

                return this.leverageOrMarginPerContract;

            }

        }



        [System.Diagnostics.DebuggerHidden]

        public override bool Equals(object obj)

        {

            LeverageHolder<T0> other;

            // For LeverageHolder<decimal>, holders wrapping 2.0m and 2.00m compare equal because
            // decimal equality ignores trailing zeros, even though the two print differently
            // through ToString.
            return obj is LeverageHolder<T0> && (other = (obj as LeverageHolder<T0>)) != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(this.leverageOrMarginPerContract, other.leverageOrMarginPerContract);

        }



        [System.Diagnostics.DebuggerHidden]

        public override int GetHashCode()

        {

            // Values that are equal under the default comparer hash equally, so the 2.0m and 2.00m
            // holders above also share a hash of 1112742644 plus the decimal's hash.
            return 1112742644 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(this.leverageOrMarginPerContract);

        }



        [System.Diagnostics.DebuggerHidden]

        public override string ToString()

        {

            System.IFormatProvider provider = null;

            // Uses its own format key; null and value-type handling match the other holders.
            string format = StringResolver.GetString(-997489929);

            object[] args = new object[1];

            T0 current = this.leverageOrMarginPerContract;

            args[0] = current != null ? current.ToString() : null;

            return string.Format(provider, format, args);

        }

    }

    /// <summary>
    /// Same pattern again, holding an arbitrary item under the Item property.
    /// </summary>
    internal sealed class ItemHolder<T0>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]

        private readonly T0 item;



        [System.Diagnostics.DebuggerHidden]

        public ItemHolder(T0 value)

        {

            this.item = value;

        }



        public T0 Item

        {

            get

            {

                return this.item;

            }

        }



        [System.Diagnostics.DebuggerHidden]

        public override bool Equals(object obj)

        {

            ItemHolder<T0> other;

            // For ItemHolder<string>, "abc" and a separately built "abc" compare equal because the
            // string comparer checks characters rather than references. For a reference T0 with no
            // Equals override, equality falls back to reference identity.
            return obj is ItemHolder<T0> && (other = (obj as ItemHolder<T0>)) != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(this.item, other.item);

        }



        [System.Diagnostics.DebuggerHidden]

        public override int GetHashCode()

        {

            // For ItemHolder<int> wrapping 7, Int32's hash is the value itself, so the result is
            // -1165310946 + 7 = -1165310939.
            return -1165310946 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(this.item);

        }



        [System.Diagnostics.DebuggerHidden]

        public override string ToString()

        {

            System.IFormatProvider provider = null;

            string format = StringResolver.GetString(-997487441);

            object[] args = new object[1];

            T0 current = this.item;

            // When the item's ToString returns null, the argument is again null and renders as
            // empty text.
            args[0] = current != null ? current.ToString() : null;

            return string.Format(provider, format, args);

        }

    }

    /// <summary>
    /// Same pattern, holding the value exposed as SelectedCultureInfo.
    /// </summary>
    internal sealed class CultureHolder<T0>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]

        private readonly T0 selectedCultureInfo;



        [System.Diagnostics.DebuggerHidden]

        public CultureHolder(T0 value)

        {

            this.selectedCultureInfo = value;

        }



        public T0 SelectedCultureInfo

        {

            get

            {

                return this.selectedCultureInfo;

            }

        }



        [System.Diagnostics.DebuggerHidden]

        public override bool Equals(object obj)

        {

            CultureHolder<T0> other;

            // Equality is only as strict as T0's own Equals; the holder adds nothing beyond the
            // exact-type check.
            return obj is CultureHolder<T0> && (other = (obj as CultureHolder<T0>)) != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(this.selectedCultureInfo, other.selectedCultureInfo);

        }



        [System.Diagnostics.DebuggerHidden]

        public override int GetHashCode()

        {

            // The seed 1274559688 is added to the value's hash; a null value yields the seed
            // alone.
            return 1274559688 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(this.selectedCultureInfo);

        }



        [System.Diagnostics.DebuggerHidden]

        public override string ToString()

        {

            System.IFormatProvider provider = null;

            string format = StringResolver.GetString(-997480296);

            object[] args = new object[1];

            T0 current = this.selectedCultureInfo;

            args[0] = current != null ? current.ToString() : null;

            return string.Format(provider, format, args);

        }

    }

    /// <summary>
    /// Same pattern, holding the value exposed as Count; T0 is not limited to numbers.
    /// </summary>
    internal sealed class CountHolder<T0>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]

        private readonly T0 count;



        [System.Diagnostics.DebuggerHidden]

        public CountHolder(T0 value)

        {

            this.count = value;

        }



        public T0 Count

        {

            get

            {

                return this.count;

            }

        }



        [System.Diagnostics.DebuggerHidden]

        public override bool Equals(object obj)

        {

            CountHolder<T0> other;

            // CountHolder<int> wrapping 0 and CountHolder<string> wrapping null are not equal,
            // even though their hashes match, because the type test fails.
            return obj is CountHolder<T0> && (other = (obj as CountHolder<T0>)) != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(this.count, other.count);

        }



        [System.Diagnostics.DebuggerHidden]

        public override int GetHashCode()

        {

            // For CountHolder<int> wrapping 5 the hash is -1092710286 + 5 = -1092710281. Wrapping
            // 0 gives the bare seed, which is also the hash of any CountHolder whose value is
            // null.
            return -1092710286 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(this.count);

        }



        [System.Diagnostics.DebuggerHidden]

        public override string ToString()

        {

            System.IFormatProvider provider = null;

            string format = StringResolver.GetString(-997487141);

            object[] args = new object[1];

            T0 current = this.count;

            args[0] = current != null ? current.ToString() : null;

            return string.Format(provider, format, args);

        }

    }

    /// <summary>
    /// Same pattern, holding the value exposed as SelectedBackupFileItem.
    /// </summary>
    internal sealed class BackupItemHolder<T0>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]

        private readonly T0 selectedBackupFileItem;



        [System.Diagnostics.DebuggerHidden]

        public BackupItemHolder(T0 value)

        {

            this.selectedBackupFileItem = value;

        }



        public T0 SelectedBackupFileItem

        {

            get

            {

                return this.selectedBackupFileItem;

            }

        }



        [System.Diagnostics.DebuggerHidden]

        public override bool Equals(object obj)

        {

            BackupItemHolder<T0> other;

            // Returns false when obj is null, without touching this holder's value.
            return obj is BackupItemHolder<T0> && (other = (obj as BackupItemHolder<T0>)) != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(this.selectedBackupFileItem, other.selectedBackupFileItem);

        }



        [System.Diagnostics.DebuggerHidden]

        public override int GetHashCode()

        {

            // The seed -1617159803 is added to the value's hash; a null value yields the seed
            // alone.
            return -1617159803 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(this.selectedBackupFileItem);

        }



        [System.Diagnostics.DebuggerHidden]

        public override string ToString()

        {

            System.IFormatProvider provider = null;

            string format = StringResolver.GetString(-997479597);

            object[] args = new object[1];

            T0 current = this.selectedBackupFileItem;

            // The text comes from the value's own ToString, so its content depends entirely on T0.
            args[0] = current != null ? current.ToString() : null;

            return string.Format(provider, format, args);

        }

    }

    /// <summary>
    /// Same pattern, holding the value exposed as Low.
    /// </summary>
    internal sealed class LowHolder<T0>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]

        private readonly T0 low;



        [System.Diagnostics.DebuggerHidden]

        public LowHolder(T0 value)

        {

            this.low = value;

        }



        public T0 Low

        {

            get

            {

                return this.low;

            }

        }



        [System.Diagnostics.DebuggerHidden]

        public override bool Equals(object obj)

        {

            LowHolder<T0> other;

            // Two LowHolder<double> instances wrapping NaN compare equal, because double.Equals
            // treats NaN as equal to itself, unlike the == operator.
            return obj is LowHolder<T0> && (other = (obj as LowHolder<T0>)) != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(this.low, other.low);

        }



        [System.Diagnostics.DebuggerHidden]

        public override int GetHashCode()

        {

            // For LowHolder<int> wrapping -3 the hash is -1975208906. Wrapping int.MinValue makes
            // the sum wrap, in an unchecked context, to 172274745.
            return -1975208903 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(this.low);

        }



        [System.Diagnostics.DebuggerHidden]

        public override string ToString()

        {

            System.IFormatProvider provider = null;

            string format = StringResolver.GetString(-997484331);

            object[] args = new object[1];

            T0 current = this.low;

            args[0] = current != null ? current.ToString() : null;

            return string.Format(provider, format, args);

        }

    }

    /// <summary>
    /// Same pattern, holding the value exposed as Slot.
    /// </summary>
    internal sealed class SlotHolder<T0>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]

        private readonly T0 slot;



        [System.Diagnostics.DebuggerHidden]

        public SlotHolder(T0 value)

        {

            this.slot = value;

        }



        public T0 Slot

        {

            get

            {

                return this.slot;

            }

        }



        [System.Diagnostics.DebuggerHidden]

        public override bool Equals(object obj)

        {

            SlotHolder<T0> other;

            // Holders with different T0 never compare equal, even when the wrapped values would be
            // equal after conversion.
            return obj is SlotHolder<T0> && (other = (obj as SlotHolder<T0>)) != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(this.slot, other.slot);

        }



        [System.Diagnostics.DebuggerHidden]

        public override int GetHashCode()

        {

            // The seed -1211165589 is added to the value's hash; a null value yields the seed
            // alone.
            return -1211165589 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(this.slot);

        }



        [System.Diagnostics.DebuggerHidden]

        public override string ToString()

        {

            System.IFormatProvider provider = null;

            string format = StringResolver.GetString(-997489055);

            object[] args = new object[1];

            T0 current = this.slot;

            args[0] = current != null ? current.ToString() : null;

            return string.Format(provider, format, args);

        }

    }

    /// <summary>
    /// Same pattern, holding the value exposed as SettingPropertyValue.
    /// </summary>
    internal sealed class SettingHolder<T0>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]

        private readonly T0 settingPropertyValue;



        [System.Diagnostics.DebuggerHidden]

        public SettingHolder(T0 value)

        {

            this.settingPropertyValue = value;

        }



        public T0 SettingPropertyValue

        {

            get

            {

                return this.settingPropertyValue;

            }

        }



        [System.Diagnostics.DebuggerHidden]

        public override bool Equals(object obj)

        {

            SettingHolder<T0> other;

            // When T0 is object, the runtime type's Equals decides equality, so a boxed 1 and a
            // boxed 1L are not equal.
            return obj is SettingHolder<T0> && (other = (obj as SettingHolder<T0>)) != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(this.settingPropertyValue, other.settingPropertyValue);

        }



        [System.Diagnostics.DebuggerHidden]

        public override int GetHashCode()

        {

            // For SettingHolder<int> wrapping int.MaxValue, 386131087 + 2147483647 wraps to
            // -1761352562 in an unchecked context; in a checked context the addition throws
            // OverflowException.
            return 386131087 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(this.settingPropertyValue);

        }



        [System.Diagnostics.DebuggerHidden]

        public override string ToString()

        {

            System.IFormatProvider provider = null;

            string format = StringResolver.GetString(-997486004);

            object[] args = new object[1];

            T0 current = this.settingPropertyValue;

            args[0] = current != null ? current.ToString() : null;

            return string.Format(provider, format, args);

        }

    }

    /// <summary>
    /// Same pattern, holding the value exposed as Entry.
    /// </summary>
    internal sealed class EntryHolder<T0>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]

        private readonly T0 entry;



        [System.Diagnostics.DebuggerHidden]

        public EntryHolder(T0 value)

        {

            this.entry = value;

        }



        public T0 Entry

        {

            get

            {

                return this.entry;

            }

        }



        [System.Diagnostics.DebuggerHidden]

        public override bool Equals(object obj)

        {

            EntryHolder<T0> other;

            // Equality follows the default comparer for T0, which uses IEquatable<T0> when T0
            // implements it and object.Equals otherwise.
            return obj is EntryHolder<T0> && (other = (obj as EntryHolder<T0>)) != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(this.entry, other.entry);

        }



        [System.Diagnostics.DebuggerHidden]

        public override int GetHashCode()

        {

            // The seed -161543989 is added to the value's hash; a null value yields the seed
            // alone.
            return -161543989 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(this.entry);

        }



        [System.Diagnostics.DebuggerHidden]

        public override string ToString()

        {

            System.IFormatProvider provider = null;

            string format = StringResolver.GetString(-997479928);

            object[] args = new object[1];

            T0 current = this.entry;

            // The value's text is computed on every call and is never cached, so a mutable value
            // can print differently over time.
            args[0] = current != null ? current.ToString() : null;

            return string.Format(provider, format, args);

        }

    }
}
