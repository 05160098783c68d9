/*
 * Holds the date range and show-all flag that a grid panel binds to. A new instance shows all
 * rows, with a range that ends at construction time and starts DateOffsets.DefaultPeriod()
 * earlier. MakeWorkingCopy passes the model itself to a new AccountGridFilter.
 */
namespace PortfolioManager.UI.ViewPanel.Grid.Basic.Account
{
  using System;

  using Util.Binding;

  /// <summary>
  /// <see cref="AccountGridViewPanel"/> に適用する ViewModel
  /// </summary>
  public class AccountGridViewPanelModel : SimpleBindableObject
  {
    public AccountGridViewPanelModel()
      : base()
    {
      this.ShowAll = true;

      // The dates are written to the backing fields, which skips SetProperty. DateTime.Now is read
      // twice, so the end may land a moment after the instant the start was derived from.
      this.beginDateTime = DateTime.Now.Subtract(DateOffsets.DefaultPeriod());
      this.endDateTime = DateTime.Now;
    }

    public AccountGridFilter MakeWorkingCopy()
    {
      return new AccountGridFilter(this);
    }

    #region Property

    public DateTime BeginDateTime
    {
      get { return this.beginDateTime; }
      // The anonymous object is built before SetProperty runs, so it carries the previous
      // BeginDateTime rather than the incoming value.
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
      set { this.SetProperty(ref this.showAll, value, () => this.GetPropertyName(() => this.ShowAll), new { this.ShowAll }); }
    }
    private bool showAll;

    #endregion
  }
}
