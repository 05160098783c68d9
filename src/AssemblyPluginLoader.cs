/*
 * Scans an assembly for types that carry VersionInfoAttribute, optionally only those in one exact
 * namespace. Each match becomes a ReleaseInfo holding the attribute's version and description plus
 * the type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable CS1591

internal sealed class AssemblyPluginLoader : IExpenseSource
{
    private readonly Assembly assembly;
    private readonly string pluginNamespace;

    public AssemblyPluginLoader(Assembly assembly, string pluginNamespace = null)
    {
        // A null namespace is allowed and means every namespace matches.
        if (assembly == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-997591635));
        }
        this.assembly = assembly;
        this.pluginNamespace = pluginNamespace;
    }

    public IEnumerable<ReleaseInfo> GetExpenses()
    {
        // The query is lazy, so Any() enumerates the types once and the caller enumerates them
        // again. The namespace test is exact equality, so types in nested namespaces do not match.
        IEnumerable<ReleaseInfo> descriptors = assembly.DefinedTypes
            .Select(typeInfo => new ValuePair<TypeInfo, VersionInfoAttribute>(typeInfo, typeInfo.GetCustomAttribute<VersionInfoAttribute>()))
            .Where(pair => pair.GetSecond() != null)
            .Where(pair => pluginNamespace == null || pair.GetFirst().Namespace == pluginNamespace)
            .Select(pair => new ReleaseInfo(pair.GetSecond().Version, pair.GetSecond().Description, pair.GetFirst()));
        // When nothing matches, an exception naming the assembly is thrown rather than an empty
        // sequence returned.
        if (!descriptors.Any())
        {
            throw new PluginLoadException(string.Format(StringResolver.GetString(-997591642), assembly.GetName().Name));
        }
        return descriptors;
    }
}

#pragma warning restore CS1591
