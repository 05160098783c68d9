/*
 * Holds two ticker-quote options: which quotes type to use, and whether quotes are used at all.
 * New instances start with the user's default type from the shared app settings and with quotes
 * enabled, and the setters can change either value later.
 */
using PortfolioManager.TickerDataUtil;

public sealed class TickerQuotesSettings : ITickerQuotesOptions
{
    private TickerQuotesType quotesType;
    private bool isEnabled;

    public TickerQuotesSettings()
    {
        SetTickerQuotesType(AppSettingsStore.Instance.UserGeneralSettings.DefaultTickerQuotesType);
        SetIsEnabled(true);
    }

    public TickerQuotesType GetQuotesType()
    {
        return quotesType;
    }

    public void SetTickerQuotesType(TickerQuotesType quotesType)
    {
        this.quotesType = quotesType;
    }

    public bool UseTickerQuotes()
    {
        return isEnabled;
    }

    public void SetIsEnabled(bool isEnabled)
    {
        this.isEnabled = isEnabled;
    }
}
