/*
 * Component node whose only added state is a list of child components.
 */
using System.Collections.Generic;

internal sealed class ChildGroup : ComponentBase
{
    public IList<ComponentBase> Children;
}
