/*
 * Wraps a FormulaValue together with a name and a strict flag, and answers its questions by asking
 * the wrapped value about its own type; it keeps no other state.
 */
namespace PortfolioManager
{
    internal sealed class CachedItemRequest
    {
        public CachedItemRequest(FormulaValue item, string name, bool strict)
        {
            this.item = item;
            this.name = name;
            this.strict = strict;
        }

        public FormulaValue GetItem()
        {
            return this.item;
        }

        public string GetName()
        {
            return this.name;
        }

        public bool IsStrict()
        {
            return this.strict;
        }

        public bool IsUnresolvable()
        {
            return this.item.IsUndefined();
        }

        public bool IsExpired()
        {
            return this.item.IsPrimitive();
        }

        /// <summary>
        /// An unresolvable item is always reported as needing reload, whatever the other two checks
        /// return.
        /// </summary>
        public bool ShouldReload()
        {
            // The reload test gives false for a value that is neither an object nor undefined, and
            // also for a SettingsStoreBase object that is not undefined.
            return (this.item.IsObject() && !this.item.Is<SettingsStoreBase>()) || this.IsUnresolvable();
        }

        private readonly FormulaValue item;

        private readonly string name;

        private readonly bool strict;
    }
}
