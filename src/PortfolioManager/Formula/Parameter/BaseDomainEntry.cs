/*
 * Domain entry that pairs an integer key, passed to the base class, with a domain name fixed at
 * construction; both name properties return that same name.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;

namespace PortfolioManager.Formula.Parameter
{
    public sealed class BaseDomainEntry : DomainEntryBase
    {
        private readonly string domainName;

        public BaseDomainEntry(int key, string domainName) : base(key)
        {
            this.domainName = domainName;
        }

        public override string DomainName { get { return domainName; } }
        public override string FullDomainName { get { return DomainName; } }
    }
}
