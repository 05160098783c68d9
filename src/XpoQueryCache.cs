using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Builds each query once per unit of work and reuses it afterwards. The dictionary is not locked,
/// so concurrent callers can race on the add.
/// </summary>
public sealed class XpoQueryCache<T> : IObjectQuery<T> where T : ModelObjectBase
{
   private readonly Func<UnitOfWork, XPQuery<T>, IQueryable<T>> _queryListFactory;
   private readonly Dictionary<UnitOfWork, IQueryable<T>> _querieslistPerUnitOfWork;

   public XpoQueryCache(Func<UnitOfWork, XPQuery<T>, IQueryable<T>> queryListFactory)
   {
      _queryListFactory = queryListFactory;
      _querieslistPerUnitOfWork = new Dictionary<UnitOfWork, IQueryable<T>>();
   }

   /// <summary>
   /// The ci argument is never used. The query depends only on the unit of work.
   /// </summary>
   public IEnumerable<T> GetList(UnitOfWork unitOfWork, XPClassInfo ci)
   {
      IQueryable<T> result;
      if (!_querieslistPerUnitOfWork.TryGetValue(unitOfWork, out result))
      {
         XPQuery<T> xpQuery = new XPQuery<T>(unitOfWork, false);
         result = _queryListFactory(unitOfWork, xpQuery);
         // Entries are never removed, so every unit of work passed in stays referenced for the
         // life of the cache.
         _querieslistPerUnitOfWork.Add(unitOfWork, result);
      }

      return result;
   }
}
