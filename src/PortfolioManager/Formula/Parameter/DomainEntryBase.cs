/*
 * Adds a short domain name and a full domain name, both supplied by subclasses, to an entry whose
 * integer key goes to TypeSafeIntKeyBase.
 */
using PortfolioManager.Util;

namespace PortfolioManager.Formula.Parameter
{
    public abstract class DomainEntryBase : TypeSafeIntKeyBase
    {
        protected DomainEntryBase(int key) : base(key)
        {
        }

        public abstract string DomainName { get; }

        public abstract string FullDomainName { get; }
    }
}
