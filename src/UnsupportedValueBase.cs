using System;

/// <summary>
/// Nodes built on this base are read-only. Any get or set attempt throws.
/// </summary>
internal abstract class UnsupportedValueBase : ValueNode
{
    [System.Runtime.CompilerServices.SpecialName]
    public override object GetValue( ) => throw new InvalidOperationException();

    [System.Runtime.CompilerServices.SpecialName]
    public override void SetValue( object a ) => throw new InvalidOperationException();

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsReadOnly( ) => true;
}
