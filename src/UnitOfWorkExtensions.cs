/*
 * Lets callers give XPO prefetch paths as lambdas. Each expression is turned into a property name
 * by ReflectionHelper, and UnitOfWork.PreFetch is then called with those names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DevExpress.Xpo;

public static class UnitOfWorkExtensions
{
    public static void PreFetchWithPaths<T>(
        this UnitOfWork unitOfWork,
        IEnumerable<T> objects,
        params Expression<Func<T, object>>[] paths) where T : class
    {
        // Names keep the order of the paths argument. With no paths, PreFetch receives an empty
        // array.
        var propertyPaths = paths.Select(path => ReflectionHelper.GetPropertyName<T, object>(path)).ToArray();
        unitOfWork.PreFetch<T>(objects, propertyPaths);
    }
}
