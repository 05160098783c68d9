/*
 * Keeps a fixed, process-wide table of YahooFinanceMarket entries, each built from two short codes
 * and an integer, and hands it out through GetMarkets. The table is created once, when the class
 * is first used, and is never rebuilt. Entries are listed in ordinal order of their first code. No
 * first code appears twice, though several entries share the same second code.
 */
using PortfolioManager.DataFeed.Plugin.Yahoo;

public static class YahooMarketCatalog
{
    /// <summary>
    /// Readonly fixes only the field reference; the 61 array elements can still be replaced through
    /// the array that GetMarkets returns.
    /// </summary>
    private readonly static YahooFinanceMarket[] yahooFinanceMarkets = new YahooFinanceMarket[]
    {
            new YahooFinanceMarket("AD", "", 15),
            new YahooFinanceMarket("AE", "", 0),
            new YahooFinanceMarket("AM", "AS", 10),
            new YahooFinanceMarket("AR", "BA", 10),
            new YahooFinanceMarket("AS", "", 0),
            new YahooFinanceMarket("AT", "", 15),
            new YahooFinanceMarket("AU", "AX", 30),
            new YahooFinanceMarket("AX", "XO", 30),
            new YahooFinanceMarket("BA", "SA", 30),
            new YahooFinanceMarket("BC", "", 15),
            new YahooFinanceMarket("BD", "DH", 20),
            new YahooFinanceMarket("BE", "BR", 15),
            new YahooFinanceMarket("BK", "", 0),
            new YahooFinanceMarket("BO", "BO", 30),
            new YahooFinanceMarket("BR", "SA", 15),
            new YahooFinanceMarket("BW", "BW", 20),
            new YahooFinanceMarket("BZ", "SA", 15),
            new YahooFinanceMarket("CA", "CA", 15),
            new YahooFinanceMarket("CH", "SN", 15),
            new YahooFinanceMarket("CL", "SN", 15),
            new YahooFinanceMarket("CN", "SS", 15),
            new YahooFinanceMarket("CO", "CO", 30),
            new YahooFinanceMarket("CS", "PR", 30),
            new YahooFinanceMarket("DE", "DE", 15),
            new YahooFinanceMarket("DK", "CO", 15),
            new YahooFinanceMarket("DR", "DU", 15),
            new YahooFinanceMarket("DU", "DU", 15),
            new YahooFinanceMarket("DX", "F", 15),
            new YahooFinanceMarket("EG", "CA", 15),
            new YahooFinanceMarket("EM", "EM", 15),
            new YahooFinanceMarket("EO", "AS", 15),
            new YahooFinanceMarket("ES", "ES", 15),
            new YahooFinanceMarket("FI", "HE", 15),
            new YahooFinanceMarket("FR", "F", 15),
            new YahooFinanceMarket("GA", "GR", 15),
            new YahooFinanceMarket("GF", "F", 15),
            new YahooFinanceMarket("GR", "GR", 15),
            new YahooFinanceMarket("HE", "DE", 15),
            new YahooFinanceMarket("HK", "HK", 10),
            new YahooFinanceMarket("HM", "HA", 20),
            new YahooFinanceMarket("ID", "ID", 20),
            new YahooFinanceMarket("KRX", "", 30),
            new YahooFinanceMarket("KS", "KS", 20),
            new YahooFinanceMarket("LM", "LM", 15),
            new YahooFinanceMarket("LS", "L", 20),
            new YahooFinanceMarket("LT", "VS", 15),
            new YahooFinanceMarket("LV", "RG", 15),
            new YahooFinanceMarket("OL", "OL", 20),
            new YahooFinanceMarket("PA", "PA", 20),
            new YahooFinanceMarket("PM", "PA", 20),
            new YahooFinanceMarket("PR", "PR", 15),
            new YahooFinanceMarket("QM", "QM", 15),
            new YahooFinanceMarket("RM", "F", 15),
            new YahooFinanceMarket("SA", "SA", 15),
            new YahooFinanceMarket("SAO", "SA", 15),
            new YahooFinanceMarket("SI", "SI", 15),
            new YahooFinanceMarket("V", "VX", 30),
            new YahooFinanceMarket("VI", "VI", 20),
            new YahooFinanceMarket("VL", "F", 20),
            new YahooFinanceMarket("VN", "", 15),
            new YahooFinanceMarket("ZU", "F", 20)
    };

    /// <summary>
    /// Returns the stored array itself, not a copy, so every caller shares one instance, and an
    /// element changed through one result shows up in all later calls.
    /// </summary>
    public static YahooFinanceMarket[] GetMarkets()
    {
        return yahooFinanceMarkets;
    }
}
