/// <summary>
/// Holds a single formula value that can be read and replaced at any time. It exposes that value to
/// portfolio consumers as a Formula-kind source whose position summary is whatever was last
/// written.
/// </summary>
internal class DetailedItemEntry : ScriptObject, IPortfolioSource
{
    public DetailedItemEntry(FormulaEngine engine)
        : base(engine)
    {
    }

  private FormulaValue detail;

  public override string GetLabel() => StringResolver.GetString(-997469671);

  DataKind IPortfolioSource.GetAccountSource() => DataKind.Formula;

  FormulaValue IPortfolioSource.GetPositionSummary() => this.ReadDetail();

  public FormulaValue ReadDetail() => this.detail;

  public void WriteDetail(FormulaValue value)
  {
    this.detail = value;
  }
}
