/*
 * Holds public lists and a flag, plus two lists exposed through get/set method pairs; the
 * secondary list starts as an empty List, while the items list stays null until SetItems is
 * called.
 */
using System.Collections.Generic;

public sealed class LinkedModelSet : Expression2, IItemList, IItemListEditor {
  public ICollection<Expression2> BaseItems;
  public List<FilterSpec> Entries;
  public List<ExportOptions> Records;
  public List<ParseException> Lines;
  public bool IsEnabled;
  private IList<ItemGroup2> secondaryItems;
  private IList<ChartSeriesNode> items;

  public LinkedModelSet() {
    SetSecondaryItems(new List<ItemGroup2>());
  }

  public IList<ItemGroup2> GetSecondaryItems() => secondaryItems;

  public void SetSecondaryItems(IList<ItemGroup2> value) => secondaryItems = value;

  public IList<ChartSeriesNode> GetItems() => items;

  public void SetItems(IList<ChartSeriesNode> value) => items = value;

  /// <summary>The statements to run as a function body: the program itself, run as a block.</summary>
  public Expression2 GetBody() => this;
}
