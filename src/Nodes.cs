/*
 * Data holders with public fields and no behavior, linking ComponentBase and Expression2 nodes
 * into trees and chains. NodeLink points to a Next node, ChainedReferenceNode joins a Head to an
 * Expression2 Tail, and ItemGroup2 gathers NodeLinks under a name. No field has an initializer, so
 * references start as null and ints as 0.
 */
using System.Collections.Generic;

internal sealed class SettingsHolder2 : ComponentBase {
	public SettingsScope Settings;
	public INamed Options;
	public ComponentBase Parent;
}

internal sealed class SeriesCollection : ModelBase {
	public ComponentBase Source;
	public IEnumerable<Expression2> Series;
}

internal sealed class ReferenceTriple : ComponentBase {
	public ComponentBase First;
	public ComponentBase Second;
	public ComponentBase Third;
}

internal sealed class SingleReferenceRecord : Expression2 {
	public ComponentBase Reference;
}

public sealed class NodeLink : ComponentBase {
	public LabelledItem Key;
	public ComponentBase Next;
}

internal sealed class ChainedReferenceNode : Expression2 {
	public ComponentBase Head;
	public Expression2 Tail;
}

internal sealed class ReferencedTag : Expression2 {
	public LabelledItem Tag;
	public Expression2 Parent;
}

public sealed class ItemGroup2 : Expression2 {
	public IEnumerable<NodeLink> Groups;
	public string Name;
}

internal sealed class PairedLink : Expression2 {
	public LabelledItem Key;
	public GroupNode Link;
}

/// <summary>
/// GridPosition is a value type, so assigning it copies X and Y.
/// </summary>
internal struct GridPosition {
	public int X;
	public int Y;
}

public struct PointPair {
	public int Left;
	public int Right;
}
