/*
 * Bundles, per view, the data session, business-model cache, ticker-quote options, currency
 * converter, an empty trade filter and a default date range behind IBusinessModelState. The four
 * constructors differ only in whether a unit-of-work provider is passed in and whether the options
 * are filled by a caller callback. Each builds its parts in the same order, since later parts read
 * earlier ones. The view context supplies the user key, the session feeds the cache and model
 * state, and the options pick the quotes type for the converter. After construction every member
 * is read-only.
 */
using System;
using PortfolioManager.BusinessModel;

public sealed class BusinessModelContext : IBusinessModelState
{
   private readonly ViewContext2 _viewContext;
   private readonly LazyDataContext _session;
   private readonly ICurrencyConverter _currencyConverter;
   private readonly TradeFilter _tradeFilterList;
   private readonly DateRange _dataRange;

   public BusinessModelContext(ViewContext2 viewContext, IUnitOfWorkProvider session)
   {
      // Must come first: the next line reads the user key through PortfolioManagerState, which
      // returns this field.
      _viewContext = viewContext;
      // The session passed to the cache and the model state below is created here, so this
      // assignment has to precede them.
      _session = new LazyDataContext(PortfolioManagerState.GetUserKey(), session, false);
      BusinessModelCache = new BusinessModelCache2(Session);
      Options = new TickerQuotesSettings();
      // Reads the view context through PortfolioManagerState, so _viewContext has to be assigned first.
      BusinessModelState2 businessModelState = new BusinessModelState2(PortfolioManagerState, Session);
      // Options must already be set, because the quotes type comes from Options.GetQuotesType().
      _currencyConverter = new CurrencyConverter2(businessModelState, Options.GetQuotesType());
      // Starts with no sources, so the filter holds an empty source list.
      _tradeFilterList = new TradeFilter(Array.Empty<SourceDescriptor>());
      _dataRange = new DateRange();
   }

   public BusinessModelContext(ViewContext2 viewContext)
   {
      _viewContext = viewContext;
      // With no provider supplied, the second argument is false instead of a unit-of-work
      // provider.
      _session = new LazyDataContext(PortfolioManagerState.GetUserKey(), false, false);
      BusinessModelCache = new BusinessModelCache2(Session);
      Options = new TickerQuotesSettings();
      BusinessModelState2 businessModelState = new BusinessModelState2(PortfolioManagerState, Session);
      _currencyConverter = new CurrencyConverter2(businessModelState, Options.GetQuotesType());
      _tradeFilterList = new TradeFilter(Array.Empty<SourceDescriptor>());
      _dataRange = new DateRange();
   }

   public BusinessModelContext(ViewContext2 viewContext, IUnitOfWorkProvider session, Action<TickerQuotesSettings> optionsInit)
   {
      _viewContext = viewContext;
      _session = new LazyDataContext(PortfolioManagerState.GetUserKey(), session, false);
      BusinessModelCache = new BusinessModelCache2(Session);
      // The callback adjusts fresh default settings before the converter reads the quotes type
      // from them.
      Options = createOptionList(optionsInit);
      BusinessModelState2 businessModelState = new BusinessModelState2(PortfolioManagerState, Session);
      _currencyConverter = new CurrencyConverter2(businessModelState, Options.GetQuotesType());
      _tradeFilterList = new TradeFilter(Array.Empty<SourceDescriptor>());
      _dataRange = new DateRange();
   }

   public BusinessModelContext(ViewContext2 viewContext, Action<TickerQuotesSettings> optionsInit)
   {
      _viewContext = viewContext;
      _session = new LazyDataContext(PortfolioManagerState.GetUserKey(), false, false);
      BusinessModelCache = new BusinessModelCache2(Session);
      Options = createOptionList(optionsInit);
      BusinessModelState2 businessModelState = new BusinessModelState2(PortfolioManagerState, Session);
      _currencyConverter = new CurrencyConverter2(businessModelState, Options.GetQuotesType());
      _tradeFilterList = new TradeFilter(Array.Empty<SourceDescriptor>());
      _dataRange = new DateRange();
   }

   public ViewContext2 PortfolioManagerState => _viewContext;

   public LazyDataContext Session => _session;

   public BusinessModelCache2 BusinessModelCache { get; }

   public ICurrencyConverter CurrencyConverter => _currencyConverter;

   public ITickerQuotesOptions Options { get; }

   public TradeFilter TradeFilterList => _tradeFilterList;

   public DateRange DataRange => _dataRange;

   /// <summary>
   /// Builds default settings and lets the caller change them in place. A null callback throws
   /// NullReferenceException when it is invoked.
   /// </summary>
   private static TickerQuotesSettings createOptionList(Action<TickerQuotesSettings> optionsInit)
   {
      TickerQuotesSettings result = new TickerQuotesSettings();
      optionsInit(result);
      return result;
   }
}
