/*
 * Keeps two replaceable lists behind get and set accessors for the IItemList and IItemListEditor
 * interfaces.
 */
using System.Collections.Generic;

internal sealed class RecordCollections : IItemListEditor, IItemList {
  private IList<ChartSeriesNode> items;
  private IList<ItemGroup2> secondaryItems;

  public RecordCollections() {
    // Only the primary list is created here. secondaryItems stays null until SetSecondaryItems is
    // called, so GetSecondaryItems can return null on a new instance.
    this.SetItems(new List<ChartSeriesNode>());
  }

  public IList<ChartSeriesNode> GetItems() {
    return this.items;
  }

  public void SetItems(IList<ChartSeriesNode> value) {
    this.items = value;
  }

  public IList<ItemGroup2> GetSecondaryItems() {
    return this.secondaryItems;
  }

  public void SetSecondaryItems(IList<ItemGroup2> value) {
    this.secondaryItems = value;
  }
}
