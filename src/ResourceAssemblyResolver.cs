using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

internal static partial class ResourceAssemblyResolver
{
    private static readonly Assembly ownAssembly = typeof(ResourceAssemblyResolver).Assembly;
    private static volatile Dictionary<string, AssemblyEntry> entries;

    internal static void RegisterResolver() => AppDomain.CurrentDomain.ResourceResolve += new ResolveEventHandler(OnResourceResolve);

    private static Assembly OnResourceResolve(object sender, ResolveEventArgs args)
    {
        // Answers only for this assembly's own resource requests; any other requester gets null so
        // the other handlers can try. A request made while this thread builds the map (the map's
        // own hidden string) gets null too, so a missing resource fails instead of recursing.
        if (args.RequestingAssembly != ownAssembly || Monitor.IsEntered(ownAssembly))
            return null;
        EnsureEntries();
        AssemblyEntry entry;
        return !entries.TryGetValue(args.Name, out entry) ? null : entry.GetAssembly();
    }

    private static void EnsureEntries()
    {
        if (entries != null)
            return;
        // Double-checked locking: the volatile field lets readers skip the lock once the map is
        // published, and the map is assigned only after it is fully built.
        Monitor.Enter(ownAssembly);
        try
        {
            if (entries == null)
            {
                // Each colon-separated group is one entry name followed by the request names it
                // serves, separated by '|'. A duplicate request name makes Add throw.
                string[] groups = StringResolver.GetString(-997649451).Split(':');
                Dictionary<string, AssemblyEntry> map = new Dictionary<string, AssemblyEntry>(5, StringComparer.Ordinal);
                foreach (string group in groups)
                {
                    string[] parts = group.Split('|');
                    AssemblyEntry entry = new AssemblyEntry(parts[0]);
                    for (int i = 1; i != parts.Length; i++)
                        map.Add(parts[i], entry);
                }
                entries = map;
            }
        }
        finally
        {
            Monitor.Exit(ownAssembly);
        }
    }

    private sealed partial class AssemblyEntry
    {
        private readonly string name;
        private volatile Assembly assembly;

        internal AssemblyEntry(string name) => this.name = name;

        // The entry's assembly is loaded by its name at the first request it serves and kept.
        internal Assembly GetAssembly()
        {
            if (assembly == null)
                assembly = Assembly.Load(name);
            return assembly;
        }
    }
}
