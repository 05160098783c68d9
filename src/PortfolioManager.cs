using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PortfolioManager.UI.Window.Ticker;
using PortfolioManager.DatabaseModel;
using PortfolioManager.BusinessModel;
using FluentValidation;
using Views;

public sealed class InputTickerSymbolsModelValidator2 : AbstractValidator<InputTickerSymbolsModel>
{
    public InputTickerSymbolsModelValidator2()
    {
        RuleSet(StringResolver.GetString(-997508982),
            () =>
            {
                RuleFor(a => a.SelectedMarketObject).NotNull().WithName(StringResolver.GetString(-997518054));

                // Currency pairs need an FX market, and every other ticker type needs an Ordinary
                // market. The same message is used for both, filled with the market type and
                // ticker type display names.
                RuleFor(a => a.SelectedMarketObject).NotNull().Must(a => a.MarketType == MarketType.FX)
                    .When(a => a.TickerType == TickerType.CurrencyPair)
                    .WithMessage(StringResolver.GetString(-997596120), a => EnumDisplayCache.GetEnumDisplay(a.SelectedMarketObject.MarketType).Display, a => EnumDisplayCache.GetEnumDisplay(a.TickerType).Display);

                RuleFor(a => a.SelectedMarketObject).NotNull().Must(a => a.MarketType == MarketType.Ordinary)
                    .When(a => !(a.TickerType == TickerType.CurrencyPair))
                    .WithMessage(StringResolver.GetString(-997596120), a => EnumDisplayCache.GetEnumDisplay(a.SelectedMarketObject.MarketType).Display, a => EnumDisplayCache.GetEnumDisplay(a.TickerType).Display);

                // This rule requires between 1 and 65536 characters, so an empty input fails.
                RuleFor(a => a.TickerSymbols).NotNull().Length(1, 65536).WithName(StringResolver.GetString(-997595925));
            });
    }
}

public sealed class DateRangeOverlapChecker : DateRangeBase
{
    public bool Overlaps(ITimeValidator region)
    {
        // An ordered buffer cannot be covered by an unordered region.
        if (Buffer().IsOrdered(true) && !region.IsOrdered(false))
        {
            return false;
        }

        // This returns true whenever the buffer is unordered, whatever the region is.
        if (!Buffer().IsOrdered(true))
        {
            return true;
        }

        // Both ends are rounded down to whole seconds before comparing, so values that differ only
        // below one second count as equal.
        DateTime regionDateTimeFrom = DateTimeExtensions.RoundDownToInterval(region.StartDate.Value, TimeSpan.TicksPerSecond);
        DateTime bufferDateTimeFrom = DateTimeExtensions.RoundDownToInterval(Buffer().StartDate.Value, TimeSpan.TicksPerSecond);
        // This is true only when the region starts at or before the buffer and ends at or after
        // it, which means the region contains the buffer. Partial overlap returns false.
        if (regionDateTimeFrom > bufferDateTimeFrom)
        {
            return false;
        }

        DateTime regionDateTimeTo = DateTimeExtensions.RoundDownToInterval(region.EndDate.Value, TimeSpan.TicksPerSecond);
        DateTime bufferDateTimeTo = DateTimeExtensions.RoundDownToInterval(Buffer().EndDate.Value, TimeSpan.TicksPerSecond);
        if (regionDateTimeTo < bufferDateTimeTo)
        {
            return false;
        }

        return true;
    }

    public bool Overlaps(DateTime dateTimeFrom, DateTime dateTimeTo)
    {
        ITimeValidator region = new DateRange(dateTimeFrom, dateTimeTo);

        return Overlaps(region);
    }

    /// <summary>
    /// The result holds at most two spans, the tail span first and then the head span. It is empty
    /// when the region already covers the buffer.
    /// </summary>
    public IEnumerable<ITimeValidator> GetUncoveredRanges(ITimeValidator region)
    {
        InstrumentFormulaCollection<ITimeValidator> rangeList = new InstrumentFormulaCollection<ITimeValidator>();

        // An unordered region counts as covering nothing, so the whole buffer is returned as
        // missing.
        if (!region.IsOrdered(false))
        {
            rangeList.Add(Buffer());
            return rangeList;
        }

        // задний бортик
        if (DateTimeExtensions.RoundDownToInterval(region.EndDate.Value, TimeSpan.TicksPerSecond) < DateTimeExtensions.RoundDownToInterval(Buffer().EndDate.Value, TimeSpan.TicksPerSecond))
        {
            // The region's end is rounded down to whole seconds and then moved forward by the
            // offset, so the missing span does not repeat the region's last point.
            DateTime hindDateTimeFrom = DateTimeExtensions.RoundDownToInterval(region.EndDate.Value, TimeSpan.TicksPerSecond).Add(DateOffsets.gii());
            // When the region ends before the buffer ends, the span after the region's end up to
            // the buffer's end is still missing, so it is added first.
            DateTime hindDateTimeTo = DateTimeExtensions.RoundDownToInterval(Buffer().EndDate.Value, TimeSpan.TicksPerSecond);

            DateRange regionHind = new DateRange(hindDateTimeFrom, hindDateTimeTo);


            rangeList.Add(regionHind);
        }

        // передний бортик
        if (region.StartDate > Buffer().StartDate)
        {
            DateTime beginningDateTimeFrom = DateTimeExtensions.RoundDownToInterval(Buffer().StartDate.Value, TimeSpan.TicksPerSecond);
            // The offset is subtracted from the region's start so the missing span stops just
            // before the region begins.
            DateTime beginningDateTimeTo = DateTimeExtensions.RoundDownToInterval(region.StartDate.Value, TimeSpan.TicksPerSecond).Subtract(DateOffsets.gii());

            DateRange regionBeginning = new DateRange(beginningDateTimeFrom, beginningDateTimeTo);


            rangeList.Add(regionBeginning);
        }

        return rangeList;
    }

    public IEnumerable<ITimeValidator> GetUncoveredRanges(DateTime dateTimeFrom, DateTime dateTimeTo)
    {
        ITimeValidator region = new DateRange(dateTimeFrom, dateTimeTo);

        return GetUncoveredRanges(region);
    }
}

public sealed class QuoteLoader
{
    public static bool TryGetQuotes(DataFeedFacade dataFeed, TickerObjectId tickerId, 
        PortfolioManager.TickerDataUtil.TickerQuotesType tickerQuotesType, DateTime dateTimeFrom, DateTime dateTimeTo, out QuoteSeries<PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote> quotesList)
    {
        ITimeValidator region = new DateRange(dateTimeFrom, dateTimeTo);

        return TryGetQuotes(dataFeed, tickerId, tickerQuotesType, region, out quotesList);
    }


    public static bool TryGetQuotes(DataFeedFacade dataFeed, TickerObjectId tickerId, 
        PortfolioManager.TickerDataUtil.TickerQuotesType tickerQuotesType, ITimeValidator region, out QuoteSeries<PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote> quotesList)
    {
        EvaluationResult<LazyProviderSet> operationResult = dataFeed.QueryByRequestWithOptions(tickerId, region);
        // On error the out value is set to null and false is returned, so callers must check the
        // result before using the series.
        if (operationResult.GetKind() == ResultState.Failure)
        {
            quotesList = null;
            return false;
        }

        quotesList = GenerateQuotes(tickerQuotesType, operationResult.Value);

        // Quotes are trimmed to the region only when it is ordered. Otherwise the whole series
        // from the feed is returned.
        if (region.IsOrdered(true))
        {
            quotesList.ApplyRange(
                region.StartDate.Value,
                region.EndDate.Value
            );
        }

        return true;
    }

    public static bool TryGetQuotes(DataFeedFacade dataFeed, TickerObjectId tickerId, 
        PortfolioManager.TickerDataUtil.TickerQuotesType tickerQuotesType, out QuoteSeries<PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote> quotesList)
    {
        EvaluationResult<LazyProviderSet> operationResult = dataFeed.QueryByRequest(tickerId);
        if (operationResult.GetKind() == ResultState.Failure)
        {
            quotesList = null;
            return false;
        }

        quotesList = GenerateQuotes(tickerQuotesType, operationResult.Value);

        return true;
    }

    public static bool TryGetTickerData(DataFeedFacade dataFeed, TickerObjectId tickerId, out IDescribedTicker tickerData)
    {
        EvaluationResult<LazyProviderSet> operationResult = dataFeed.QueryByRequest(tickerId);
        if (operationResult.GetKind() == ResultState.Failure)
        {
            tickerData = null;
            return false;
        }

        tickerData = operationResult.Value.GetAqo().__nd242bbf3074f48234e60ed97();

        return true;
    }

    public static bool TryGetQuote(DataFeedFacade dataFeed, string tickerKey, string marketKey, PortfolioManager.TickerDataUtil.TickerQuotesType tickerQuotesType, out PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote quote)
    {
        return TryResult(dataFeed.QueryByKey(tickerKey, marketKey), tickerQuotesType, out quote);
    }

    public static bool TryGetQuote(DataFeedFacade dataFeed, TickerObjectId tickerId, PortfolioManager.TickerDataUtil.TickerQuotesType tickerQuotesType, out PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote quote)
    {
        return TryResult(dataFeed.QueryByRequest(tickerId), tickerQuotesType, out quote);
    }

    /// <summary>
    /// This returns false both when the query fails and when it succeeds but gives no quote for the
    /// requested type.
    /// </summary>
    private static bool TryResult(EvaluationResult<LazyProviderSet> operationResult, PortfolioManager.TickerDataUtil.TickerQuotesType tickerQuotesType, out PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote quote)
    {
        if (operationResult.GetKind() == ResultState.Success)
        {
            OptionalValue<PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote> quoteResult = TryGenerateQuote(tickerQuotesType, operationResult.Value);
            if (quoteResult.HasValue())
            {
                quote = quoteResult.Value;

                return true;
            }
        }

        quote = null;
        return false;
    }


    private static QuoteSeries<PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote> GenerateQuotes(PortfolioManager.TickerDataUtil.TickerQuotesType tickerQuotesType, LazyProviderSet providerSet)
    {
        switch (tickerQuotesType)
        {
            case PortfolioManager.TickerDataUtil.TickerQuotesType.EndOfDay:
                return new QuoteSeries<PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote>(providerSet.GetAzCfz().GetQuotes());
            case PortfolioManager.TickerDataUtil.TickerQuotesType.Realtime:
                return new QuoteSeries<PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote>(providerSet.GetAzHv().GetQuotes());
            case PortfolioManager.TickerDataUtil.TickerQuotesType.Tick:
                return new QuoteSeries<PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote>(providerSet.GetAzBjp().GetQuotes());
            default:
                // Types other than the three handled cases throw instead of returning an empty
                // series.
                throw new Exception(StringResolver.GetString(-997538358) + tickerQuotesType);
        }

    }

    private static OptionalValue<PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote> TryGenerateQuote(PortfolioManager.TickerDataUtil.TickerQuotesType tickerQuotesType, LazyProviderSet providerSet)
    {
        switch (tickerQuotesType)
        {
            case PortfolioManager.TickerDataUtil.TickerQuotesType.EndOfDay:
                return ResultFactory.Upcast<PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote, IOpenInterestQuote>(providerSet.GetBnzCfz());
            case PortfolioManager.TickerDataUtil.TickerQuotesType.Realtime:
                return ResultFactory.Upcast<PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote, IRealtimeQuote>(providerSet.GetBnzHv());
            case PortfolioManager.TickerDataUtil.TickerQuotesType.Tick:
                return ResultFactory.Upcast<PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote, IQuote>(providerSet.GetBnzBjp());
            default:
                throw new Exception(StringResolver.GetString(-997538358) + tickerQuotesType);
        }
    }


    public static void ApplyLatestQuotePrice(DataFeedFacade dataFeed, TradeBase tradeBase, PortfolioManager.TickerDataUtil.TickerQuotesType tickerQuotesType)
    {
        if (TryGetQuote(dataFeed, tradeBase.Ticker.TickerKey, tickerQuotesType, out PortfolioManager.TickerDataUtil.Quote.IReadOnlyQuote readOnlyQuote))
        {
            // The price is applied only when the quote is no older than the buy time, so a quote
            // from before the purchase leaves the stored price unchanged.
            if (readOnlyQuote.DateTime >= tradeBase.BuyDateTime)
            {
                // Close is converted to a nullable decimal, so the stored price may end up null
                // even when a quote was found.
                decimal? doubleVal = NullableDecimalConverter.TryToNullableDecimal(readOnlyQuote.Close);
                tradeBase.TickerPrice = doubleVal;
                tradeBase.TickerPriceDateTime = readOnlyQuote.DateTime;
            }
        }
    }
}


public abstract class ErrorHandlingWindow : ViewWindow
{
    protected ErrorHandlingWindow()
    {
        // The handler is attached in the base constructor, so every derived window gets error
        // reporting on close without having to register it.
        AttachClosedHandler();
    }

    private void AttachClosedHandler()
    {
        Closed += OnViewClosed;
    }

    /// <summary>
    /// Any exception from the close actions is logged and then shown in a modal dialog, so it does
    /// not escape the Closed event.
    /// </summary>
    private void OnViewClosed(object sender, EventArgs e)
    {
        try
        {
            ExecuteClosedActions();
        } 
        catch (Exception exception)
        {
            GetLogger().__neac5b04e4042be687e5d219a(StringResolver.GetString(-997618418), exception, StringResolver.GetString(-997617081), StringResolver.GetString(-997528989), 25);
            new ErrorDialog(StringResolver.GetString(-997617036), exception, null).ShowDialog();
        }
    }

    /// <summary>
    /// Override this to run work when the window closes. Errors thrown here are reported rather
    /// than propagated.
    /// </summary>
    protected virtual void ExecuteClosedActions()
    {
    }

}

internal class StringConstantNode : ScriptObject
{
    public StringConstantNode(FormulaEngine engine, string value) : base(engine)
    {
        hur(StringResolver.GetString(-997469487), (FormulaValue)value, true, false, true);
    }

    public override string GetDisplayKind()
    {
        return StringResolver.GetString(-997472284);
    }

    public override string ToString()
    {
        CompositeNameField nameField = hud().pkx().eam();
        return nameField.ComputeDisplayValue((FormulaValue)this, ArrayExtensions.Empty).lgw().ToString();
    }
}
