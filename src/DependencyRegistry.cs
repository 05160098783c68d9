/*
 * Creates one static DependencyRegistry2 for this selector subclass from
 * TradeGroupUnionObjectsProperty and the two selected-union properties.
 */
using System.Windows;

public sealed class DependencyRegistry : Views.TradeGroupSelector
{
    private static readonly DependencyRegistry2 registry = new DependencyRegistry2(
        typeof(DependencyRegistry),
        TradeGroupUnionObjectsProperty,
        new DependencyProperty[] { IntermediateSelectedTradeGroupUnionObjectsProperty, SelectedTradeGroupUnionObjectsProperty });
}
