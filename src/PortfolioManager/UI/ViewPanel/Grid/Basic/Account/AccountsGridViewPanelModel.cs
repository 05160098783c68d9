/*
 * Keeps the period and show-all flag for a grid panel, defaulting to every row shown and a range
 * that starts DateOffsets.DefaultPeriod() before construction and ends at construction.
 * MakeWorkingCopy gives this model to a new AccountsGridState.
 */
namespace PortfolioManager.UI.ViewPanel.Grid.Basic.Account
{
  using System;

  using Util.Binding;

  /// <summary>
  /// <see cref="AccountsGridViewPanel"/> に適用する ViewModel
  /// </summary>
  public class AccountsGridViewPanelModel : SimpleBindableObject
  {
    public AccountsGridViewPanelModel()
      : base()
    {
      this.ShowAll = true;

      // ShowAll goes through its setter, but both dates are assigned to the fields directly,
      // bypassing SetProperty. The two separate clock reads can leave the range slightly longer
      // than the default period.
      this.beginDateTime = DateTime.Now.Subtract(DateOffsets.DefaultPeriod());
      this.endDateTime = DateTime.Now;
    }

    public AccountsGridState MakeWorkingCopy()
    {
      return new AccountsGridState(this);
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
      // As in the other setters, the anonymous object captures EndDateTime as it was before this
      // assignment.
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
