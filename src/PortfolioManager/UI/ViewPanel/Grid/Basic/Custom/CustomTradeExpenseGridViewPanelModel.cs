/*
 * Carries the date range and show-all flag for a trade-expense grid panel. By default all rows are
 * shown, and the range ends when the model is created and begins DateOffsets.DefaultPeriod()
 * earlier. MakeWorkingCopy constructs an ExpenseGridSettings from this model.
 */
namespace PortfolioManager.UI.ViewPanel.Grid.Basic.Custom
{
  using System;

  using Util.Binding;

  /// <summary>
  /// <see cref="CustomTradeExpenseGridViewPanel"/> に適用する ViewModel
  /// </summary>
  public class CustomTradeExpenseGridViewPanelModel : SimpleBindableObject
  {
    public CustomTradeExpenseGridViewPanelModel()
      : base()
    {
      this.ShowAll = true;

      // The start and end each read DateTime.Now separately. The dates are assigned without
      // SetProperty, unlike ShowAll above.
      this.beginDateTime = DateTime.Now.Subtract(DateOffsets.DefaultPeriod());
      this.endDateTime = DateTime.Now;
    }

    public ExpenseGridSettings MakeWorkingCopy()
    {
      return new ExpenseGridSettings(this);
    }

    #region Property

    public DateTime BeginDateTime
    {
      get { return this.beginDateTime; }
      set { this.SetProperty(ref this.beginDateTime, value, () => this.GetPropertyName(() => this.BeginDateTime), new { this.BeginDateTime }); }
    }
    private DateTime beginDateTime;

    public DateTime EndDateTime
    {
      get { return this.endDateTime; }
      set { this.SetProperty(ref this.endDateTime, value, () => this.GetPropertyName(() => this.EndDateTime), new { this.EndDateTime }); }
    }
    private DateTime endDateTime;

    public bool ShowAll
    {
      get { return this.showAll; }
      // The anonymous object holds ShowAll as it was before this assignment, since it is built
      // before SetProperty runs.
      set { this.SetProperty(ref this.showAll, value, () => this.GetPropertyName(() => this.ShowAll), new { this.ShowAll }); }
    }
    private bool showAll;

    #endregion
  }
}
