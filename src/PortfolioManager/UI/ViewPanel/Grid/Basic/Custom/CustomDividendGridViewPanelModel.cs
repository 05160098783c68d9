/*
 * Stores the date range and show-all flag bound by a dividend grid panel. It starts with all rows
 * shown and a range running from DateOffsets.DefaultPeriod() before construction up to
 * construction time. MakeWorkingCopy hands the whole model to a new DividendGridSettings.
 */
namespace PortfolioManager.UI.ViewPanel.Grid.Basic.Custom
{
  using System;

  using Util.Binding;

  /// <summary>
  /// <see cref="CustomDividendGridViewPanel"/> に適用する ViewModel
  /// </summary>
  public class CustomDividendGridViewPanelModel : SimpleBindableObject
  {
    public CustomDividendGridViewPanelModel()
      : base()
    {
      // ShowAll is set through its property, so it passes through SetProperty like any later
      // change. The dates below are set on the fields instead.
      this.ShowAll = true;

      this.beginDateTime = DateTime.Now.Subtract(DateOffsets.DefaultPeriod());
      this.endDateTime = DateTime.Now;
    }

    public DividendGridSettings MakeWorkingCopy()
    {
      return new DividendGridSettings(this);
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
      // The new { this.EndDateTime } argument is evaluated first, so SetProperty receives the old
      // end date alongside the new value.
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
