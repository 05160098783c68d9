// Stand-in for DevExpress XPO's LINQ query (DevExpress.Xpo.XPQuery), written from the program's
// calls: LINQ to objects over the objects of a session.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DevExpress.Data.Filtering;

namespace DevExpress.Xpo
{
    /// <summary>
    /// The objects of T (and its subclasses) in a session; with inTransaction also those created
    /// there and not yet committed. Deleted objects are left out. Read afresh on each enumeration.
    /// </summary>
    public class XPQuery<T> : EnumerableQuery<T>
    {
        public XPQuery(Session session) : this(session, false) { }

        public XPQuery(Session session, bool inTransaction) : base(new SessionObjects<T>(session, inTransaction))
        {
            Session = session;
        }

        public Session Session { get; }

        /// <summary>Turns a predicate over T into a criteria for GetObjectsInTransaction.</summary>
        public CriteriaOperator TransformExpression(Expression<Func<T, bool>> expression)
        {
            var predicate = expression.Compile();
            return new PredicateOperand(o => o is T t && predicate(t));
        }
    }

    internal sealed class SessionObjects<T> : IEnumerable<T>
    {
        private readonly Session session;
        private readonly bool inTransaction;

        public SessionObjects(Session session, bool inTransaction)
        {
            this.session = session;
            this.inTransaction = inTransaction;
        }

        public IEnumerator<T> GetEnumerator() => session.GetObjects(typeof(T), inTransaction).Cast<T>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
