/*
 * Joins a type's namespace and its assembly's full name through a resolved format template.
 */
using System;

public static class TypeNameExtensions
{
    public static string GetNamespaceAndAssembly(this Type type)
    {
        return string.Format(StringResolver.GetString(-997606202), (object)type.Namespace, (object)type.Assembly.FullName);
    }
}
