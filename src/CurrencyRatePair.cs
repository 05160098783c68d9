/// <summary>
/// Holds a base and a quote DateRange, fixed at construction and returned as given by the two
/// getters.
/// </summary>
public sealed class CurrencyRatePair
{
    private readonly DateRange _baseRate;
    private readonly DateRange _quoteRate;

    public CurrencyRatePair(DateRange baseRate, DateRange quoteRate) {
        _baseRate = baseRate;
        _quoteRate = quoteRate;
    }

    public DateRange GetBaseRate() => _baseRate;

    public DateRange GetQuoteRate() => _quoteRate;
}
