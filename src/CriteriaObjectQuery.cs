/*
 * Builds an object query whose filter is produced by the supplied delegate on every GetList call,
 * so the criteria can depend on the unit of work passed in.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using PortfolioManager.DatabaseModel;
using System;
using System.Collections.Generic;
using System.Linq;

public sealed class CriteriaObjectQuery<RepositoryType> :
    IObjectQuery<RepositoryType>
    where RepositoryType : ModelObjectBase
{
    private readonly Func<UnitOfWork, CriteriaOperator> constructCriteria;

    public CriteriaObjectQuery(Func<UnitOfWork, CriteriaOperator> constructCriteria)
    {
        this.constructCriteria = constructCriteria;
    }

    public IEnumerable<RepositoryType> GetList(UnitOfWork unitOfWork, XPClassInfo classInfo)
    {
        var criteria = constructCriteria(unitOfWork);

        // Reads the transaction's objects of the given class with no sorting, zero skip and top
        // counts, and deleted objects left out, then casts each one to the repository type.
        return unitOfWork.GetObjectsInTransaction(classInfo, criteria, new SortingCollection(), 0, 0, false)
            .Cast<RepositoryType>();
    }
}
