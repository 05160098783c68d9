/*
 * Adapts a CustomGridObject to a report definition. Name and Description pass straight through,
 * and the request factory builds a grid panel chosen by the object's target type.
 */
using System;
using PortfolioManager.DatabaseModel;

public sealed class CustomGridItemViewModel : IReportDefinition
{
  private readonly CustomGridObject m_CustomGridObject;

  public CustomGridItemViewModel(CustomGridObject customGridObject)
  {
    m_CustomGridObject = customGridObject;
  }

  public String Name
  {
    get { return m_CustomGridObject.Name; }
  }

  public String Description
  {
    get { return m_CustomGridObject.Description; }
  }

  public Func<IDataRequest> CreateRequestFactory(System.Windows.Window owner, ViewContext2 parent)
  {
    // The switch runs each time the returned factory is invoked, so the target type and ID are
    // read at that moment, not when CreateRequestFactory is called.
    return () =>
    {
      switch (m_CustomGridObject.CustomGridTargetType)
      {
        case CustomGridTargetType.Trade:
          return new TradeGridPanel(owner, parent, m_CustomGridObject.TypeSafeCustomGridObjectID);
        case CustomGridTargetType.Dividend:
          return new CustomDividendGridPanel(owner, parent, m_CustomGridObject.TypeSafeCustomGridObjectID);
        case CustomGridTargetType.TrustDistribution:
          return new TrustDistributionPanel(owner, parent, m_CustomGridObject.TypeSafeCustomGridObjectID);
        case CustomGridTargetType.TradeExpense:
          return new TradeExpenseGridViewPanel(owner, parent, m_CustomGridObject.TypeSafeCustomGridObjectID);
        // Any target type outside the four handled cases throws instead of producing a request.
        default:
          throw new InvalidEnumException(m_CustomGridObject.CustomGridTargetType, "CustomGridTargetType");
      }
    };
  }
}
