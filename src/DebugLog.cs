/*
 * Write is compiled away unless DEBUG is defined, and its body is empty.
 */
using System.Diagnostics;

internal sealed class DebugLog
{
    [Conditional("DEBUG")]
    public static void Write(string message)
    {
    }
}
