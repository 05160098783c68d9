using System.Collections.Generic;

/// <summary>
/// The last item pushed is the first popped (TypeUtilities applies type modifiers innermost first).
/// </summary>
internal sealed class EventQueue<T> : Stack<T>
{
}
