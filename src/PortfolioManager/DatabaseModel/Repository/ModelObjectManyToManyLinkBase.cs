using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel
{
    /// <summary>
    /// Base of the link rows that pair two objects of a many-to-many association; has no table itself.
    /// </summary>
    [NonPersistent]
    public abstract class ModelObjectManyToManyLinkBase : ModelObjectBase
    {
        protected ModelObjectManyToManyLinkBase(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }
    }
}
