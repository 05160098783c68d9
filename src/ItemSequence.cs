/*
 * Component node holding a leading component followed by the remaining ones.
 */
using System.Collections.Generic;

internal sealed class ItemSequence : ComponentBase
{
    public ComponentBase Leading;

    public IEnumerable<ComponentBase> Rest;
}
