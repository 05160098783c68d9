namespace PortfolioManager
{
    /// <summary>
    /// Carries a formula value with a name and a flag; the three status checks all read the wrapped
    /// value, so it must not be null.
    /// </summary>
    internal sealed class CachedItemRequest
    {
        public CachedItemRequest(FormulaValue Operator, string acessor, bool forQonsistencyCheck)
        {
            this.item = Operator;
            this.name = acessor;
            this.flag = forQonsistencyCheck;
        }

        public FormulaValue GetItem()
        {
            return this.item;
        }

        public string GetName()
        {
            return this.name;
        }

        public bool GetFlag()
        {
            return this.flag;
        }

        public bool IsReadOnly()
        {
            return this.item.IsUndefined();
        }

        public bool IsExpired()
        {
            return this.item.IsPrimitive();
        }

        /// <summary>
        /// A read-only item is always reported as needing reload, whatever the other two checks
        /// return.
        /// </summary>
        public bool ShouldReload()
        {
            return (this.item.IsObject() && !this.item.Is<SettingsStoreBase>()) || this.IsReadOnly();
        }

        private readonly FormulaValue item;

        private readonly string name;

        private readonly bool flag;
    }
}
