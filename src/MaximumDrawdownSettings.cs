/*
 * Captures four chart settings from a maximum-drawdown panel model at construction: trade filter
 * mode, base currency and begin and end dates. It returns them through getters afterwards.
 */
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.ViewPanel.Chart.Line;
using System;

public sealed class MaximumDrawdownSettings
{
  private readonly TradeFilterModeType filter;
  private readonly CurrencyObject baseCurrency;
  private readonly DateTime startDate;
  private readonly DateTime endDate;

  /// <summary>
  /// The fields are readonly, so later changes to the panel model are not seen here.
  /// </summary>
  public MaximumDrawdownSettings(MaximumDrawdownChartViewPanelModel target)
  {
    this.filter = target.TradeFilterModeType;
    this.baseCurrency = target.BaseCurrencyObject;
    this.startDate = target.BeginDateTime;
    this.endDate = target.EndDateTime;
  }

  public TradeFilterModeType GetTradeFilterMode() => this.filter;

  public CurrencyObject GetBaseCurrency() => this.baseCurrency;

  public DateTime GetBeginDate() => this.startDate;

  public DateTime GetEndDate() => this.endDate;
}
