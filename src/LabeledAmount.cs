/*
 * Immutable pair of a display label and a Money amount, set once in the constructor and read back
 * through two getters.
 */
using PortfolioManager.BusinessModel;

public sealed class LabeledAmount
{
    private readonly string _displayName;
    private readonly Money _totalMoney;

    public LabeledAmount(
        string displayName,
        Money totalMoney)
    {
        _displayName = displayName;
        _totalMoney = totalMoney;
    }

    public string GetLabel()
    {
        return _displayName;
    }

    public Money GetAmount()
    {
        return _totalMoney;
    }
}
