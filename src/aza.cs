/*
 * Wraps one value in an immutable holder whose equality, hash and text follow that value. It also
 * describes a feed that stores currency pair data once at construction and returns that same
 * object directly and as its bars.
 */
using System;
using System.Collections.Generic;

internal sealed class ActiveDataFeedHolder<T0>
{
    private readonly T0 selectedActiveDataFeed;

    public ActiveDataFeedHolder(T0 selectedActiveDataFeed)
    {
        this.selectedActiveDataFeed = selectedActiveDataFeed;
    }

    public T0 SelectedActiveDataFeed
    {
        get
        {
            return this.selectedActiveDataFeed;
        }
    }

    public override bool Equals(object obj)
    {
        ActiveDataFeedHolder<T0> other = obj as ActiveDataFeedHolder<T0>;
        // Only the same closed generic type can match: a null or differently typed object gives
        // false, and two null values compare equal.
        return other != null && EqualityComparer<T0>.Default.Equals(this.selectedActiveDataFeed, other.selectedActiveDataFeed);
    }

    public override int GetHashCode()
    {
        return 1259565718 + EqualityComparer<T0>.Default.GetHashCode(this.selectedActiveDataFeed);
    }

    public override string ToString()
    {
        T0 value = this.selectedActiveDataFeed;
        // A null value is passed as a null argument instead of calling ToString on it.
        return string.Format(null, StringResolver.GetString(-997482489), new object[] { value != null ? value.ToString() : null });
    }
}

public sealed class CurrencyPairInfo : FeedDescriptor
{
    private readonly ICurrencyPairInfo currencyPairData;

    public CurrencyPairInfo(int id, string name, ICurrencyPairInfo currencyPairInfo) : base(id, name)
    {
        // The object returned by CreateCurrencyPairInfoDataCopy is kept, not the passed-in
        // instance.
        this.currencyPairData = currencyPairInfo.CreateCurrencyPairInfoDataCopy();
    }

    public override IDescribedTicker CreateBars()
    {
        return this.GetCurrencyPairData();
    }

    public ICurrencyPairInfo GetCurrencyPairData()
    {
        return this.currencyPairData;
    }
}
