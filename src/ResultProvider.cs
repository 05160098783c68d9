/*
 * Script object that serves a stored formula value as a portfolio source. GetPositionSummary
 * returns whatever SetState last stored, which is null before any call, and the account source is
 * reported as Formula.
 */
using System.Text;

class ResultProvider : ScriptObject, IPortfolioSource
{
    public ResultProvider(FormulaEngine engine)
        : base(engine)
    {
    }

    FormulaValue state;

    public override string GetName()
    {
        return StringResolver.GetString(-997472140);
    }

	DataKind IPortfolioSource.GetAccountSource()
	{
	    return DataKind.Formula;
	}

	FormulaValue IPortfolioSource.GetPositionSummary()
	{
	    return GetState();
	}

	public FormulaValue GetState()
	{
	    return state;
	}

	public void SetState(FormulaValue value)
	{
	    state = value;
	}
}
