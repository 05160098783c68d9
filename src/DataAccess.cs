/*
 * Keeps one process-wide registry of named time series in three kinds: end-of-day, realtime and
 * tick. Each kind has its own concurrent dictionary keyed by name. The public getters pass a
 * kind-specific factory to a shared GetOrAdd helper. The first request for a name builds the
 * series with that kind's serializer, and later requests get the same instance. The single
 * instance is created in the static constructor and reached through GetInstance.
 */
using System;
using System.Collections.Concurrent;

public sealed class DataAccess
{
    /// <summary>
    /// Each dictionary is keyed by series name, so the same name in two dictionaries gives two
    /// separate, unrelated series.
    /// </summary>
    private readonly ConcurrentDictionary<string, TimeSeries<IOpenInterestQuote>> _openInterestSeries;
    private readonly ConcurrentDictionary<string, TimeSeries<IRealtimeQuote>> _realtimeSeries;
    private readonly ConcurrentDictionary<string, TimeSeries<IQuote>> _quoteSeries;

    /// <summary>
    /// Set by the static constructor, which the runtime runs once before first use, so every
    /// GetInstance call returns this one object; the private constructor keeps other code from
    /// making more.
    /// </summary>
    private static readonly DataAccess _instance;

    static DataAccess()
    {
        _instance = new DataAccess();
    }

    private DataAccess()
    {
        _openInterestSeries = new ConcurrentDictionary<string, TimeSeries<IOpenInterestQuote>>();
        _realtimeSeries = new ConcurrentDictionary<string, TimeSeries<IRealtimeQuote>>();
        _quoteSeries = new ConcurrentDictionary<string, TimeSeries<IQuote>>();
    }

    public static DataAccess GetInstance() { return _instance; }

    /// <summary>
    /// Uses the open-interest dictionary with the end-of-day serializer, so a name looked up here
    /// is never shared with GetRealtimeSeries or GetTickSeries.
    /// </summary>
    public TimeSeries<IOpenInterestQuote> GetEndOfDaySeries(string name)
    {
        Func<string, TimeSeries<IOpenInterestQuote>> getValueFactory = CreateOpenInterestSeries;

        var result = GetOrCreateSeries(name, getValueFactory, _openInterestSeries);

        return result;
    }

    public TimeSeries<IRealtimeQuote> GetRealtimeSeries(string name)
    {
        Func<string, TimeSeries<IRealtimeQuote>> getValueFactory = CreateRealtimeSeries;

        var result = GetOrCreateSeries(name, getValueFactory, _realtimeSeries);

        return result;
    }

    public TimeSeries<IQuote> GetTickSeries(string name)
    {
        Func<string, TimeSeries<IQuote>> getValueFactory = CreateQuoteSeries;

        var result = GetOrCreateSeries(name, getValueFactory, _quoteSeries);

        return result;
    }

    private static TimeSeries<IQuote> CreateQuoteSeries(string name)
    {
        QuoteRecordSerializer content = new QuoteRecordSerializer();
        return new TimeSeries<IQuote>(name, content);
    }

    private static TimeSeries<IRealtimeQuote> CreateRealtimeSeries(string name)
    {
        QuoteDataSerializer content = new QuoteDataSerializer();
        return new TimeSeries<IRealtimeQuote>(name, content);
    }

    private static TimeSeries<IOpenInterestQuote> CreateOpenInterestSeries(string name)
    {
        EndOfDayQuoteSerializer content = new EndOfDayQuoteSerializer();
        return new TimeSeries<IOpenInterestQuote>(name, content);
    }

    private static TimeSeries<T> GetOrCreateSeries<T>(string key,
        Func<string, TimeSeries<T>> getValueFactory,
        ConcurrentDictionary<string, TimeSeries<T>> dictionary)
    {
        // GetOrAdd returns the stored series when the key exists; a null key throws
        // ArgumentNullException. Under concurrent first calls the factory can run more than once,
        // but only one result is stored and every caller receives that one.
        var result = dictionary.GetOrAdd(key, getValueFactory);

        return result;
    }
}
