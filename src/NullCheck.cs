/*
 * Reports whether every argument is non-null; an empty argument list gives true.
 */
using System.Linq;

public static class NullCheck
{
    public static bool AllNotNull(params object[] objects)
    {
        return objects.All(o => o != null);
    }
}
