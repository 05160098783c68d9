using System.Collections.Generic;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Selects the objects of a repository from a unit of work.
/// </summary>
public interface IObjectQuery<T> where T : ModelObjectBase
{
    IEnumerable<T> GetList(UnitOfWork unitOfWork, XPClassInfo classInfo);
}
