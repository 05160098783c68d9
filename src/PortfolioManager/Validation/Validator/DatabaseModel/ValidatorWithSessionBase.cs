/*
 * Base for validators that need data access. It keeps the LazyDataContext passed at construction
 * and hands it to subclasses through GetSession.
 */
namespace PortfolioManager.Validation.Validator.DatabaseModel
{
    public abstract class ValidatorWithSessionBase : ValidatorBase
    {
        private readonly LazyDataContext _session;

        protected ValidatorWithSessionBase(LazyDataContext session)
        {
            _session = session;
        }

        protected LazyDataContext GetSession() => _session;
    }
}
