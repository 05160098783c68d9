using System;

/// <summary>
/// Holds deferred factories for quote sources; each factory runs only when its getter is first
/// read.
/// </summary>
public sealed class LazyProviderSet {
    private readonly DeferredValue<QuoteSnapshot<IOpenInterestQuote>> openInterestSnapshot;
    private readonly DeferredValue<QuoteSnapshot<IRealtimeQuote>> realtimeSnapshot;
    private readonly DeferredValue<QuoteSnapshot<IQuote>> quoteSnapshot;
    private readonly DeferredValue<OptionalValue<IOpenInterestQuote>> openInterestOptional;
    private readonly DeferredValue<OptionalValue<IRealtimeQuote>> realtimeOptional;
    private readonly DeferredValue<OptionalValue<IQuote>> quoteOptional;
    private readonly DeferredValue<FeedDescriptor> feedDescriptor;

    public LazyProviderSet(Func<QuoteSnapshot<IOpenInterestQuote>> createOpenInterestSnapshot, Func<QuoteSnapshot<IRealtimeQuote>> createRealtimeSnapshot, Func<QuoteSnapshot<IQuote>> createQuoteSnapshot, Func<OptionalValue<IOpenInterestQuote>> createOpenInterestOptional, Func<OptionalValue<IRealtimeQuote>> createRealtimeOptional, Func<OptionalValue<IQuote>> createQuoteOptional, Func<FeedDescriptor> createFeedDescriptor) {
        // Each factory is wrapped in a lambda, so it is called on first access rather than here.
        openInterestSnapshot = new DeferredValue<QuoteSnapshot<IOpenInterestQuote>>(() => createOpenInterestSnapshot());
        realtimeSnapshot = new DeferredValue<QuoteSnapshot<IRealtimeQuote>>(() => createRealtimeSnapshot());
        quoteSnapshot = new DeferredValue<QuoteSnapshot<IQuote>>(() => createQuoteSnapshot());
        openInterestOptional = new DeferredValue<OptionalValue<IOpenInterestQuote>>(() => createOpenInterestOptional());
        realtimeOptional = new DeferredValue<OptionalValue<IRealtimeQuote>>(() => createRealtimeOptional());
        quoteOptional = new DeferredValue<OptionalValue<IQuote>>(() => createQuoteOptional());
        feedDescriptor = new DeferredValue<FeedDescriptor>(() => createFeedDescriptor());
    }

    public QuoteSnapshot<IOpenInterestQuote> GetEndOfDaySnapshot() {
        return openInterestSnapshot.Value;
    }

    public QuoteSnapshot<IRealtimeQuote> GetRealtimeSnapshot() {
        return realtimeSnapshot.Value;
    }

    public QuoteSnapshot<IQuote> GetTickSnapshot() {
        return quoteSnapshot.Value;
    }

    public OptionalValue<IOpenInterestQuote> GetLatestEndOfDayQuote() {
        return openInterestOptional.Value;
    }

    public OptionalValue<IRealtimeQuote> GetLatestRealtimeQuote() {
        return realtimeOptional.Value;
    }

    public OptionalValue<IQuote> GetLatestTickQuote() {
        return quoteOptional.Value;
    }

    public FeedDescriptor GetFeedDescriptor() {
        return feedDescriptor.Value;
    }
}
