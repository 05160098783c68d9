/// <summary>
/// Fixed text label that runs a command when clicked.
/// </summary>
public interface IClickTarget : ITextLabel, ILabelCommandSource
{
}

/// <summary>
/// Bound text label that runs a command when clicked.
/// </summary>
public interface IClickableLabel : IPropertyFormat, ILabelCommandSource
{
}

/// <summary>
/// Label whose content is read from a property path.
/// </summary>
public interface IPropertyPathHolder : IDescribed
{
    string PropertyPath { get; }
}

/// <summary>
/// Label and value shown for each element of a collection property.
/// </summary>
public interface IItemsView : ILabelValue
{
    IDescribed ItemsLabel { get; }

    string ItemsPropertyPath { get; }
}

/// <summary>
/// Label and value with nested entries.
/// </summary>
public interface IItemCollection : ILabelValue
{
    ILabelValue[] Items { get; }
}
