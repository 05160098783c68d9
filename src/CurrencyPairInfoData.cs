using System;

/// <summary>Represents the currency pair info data</summary>
public sealed class CurrencyPairInfoData : TickerInfoBase, IEditableCurrencyPairInfo, IDescribedRecord, IDescribedTicker, ICurrencyPairInfo
{
    public override IDescribedRecord CreateTickerInfoDataCopy()
    {
        // This delegates to the typed copy, so both entry points produce the same mapped instance.
        return (IDescribedRecord)this.CreateCurrencyPairInfoDataCopy();
    }
    /// <summary>Creates a copy of the CurrencyPairInfoData</summary>
    /// <returns>Returns CurrencyPairInfoData</returns>
    public IEditableCurrencyPairInfo CreateCurrencyPairInfoDataCopy()
    {
        var result = new CurrencyPairInfoData();
        // The copy holds only what the mapper maps from IEditableCurrencyPairInfo. Members outside
        // that mapping keep their defaults in the new instance.
        MapperProvider.GetMapper().Map<IEditableCurrencyPairInfo, CurrencyPairInfoData>(this, result);
        return result;
    }
    public override void Update(IDescribedTicker source)
    {
        // A source that is not an ICurrencyPairInfo makes this cast throw InvalidCastException.
        this.Update((ICurrencyPairInfo)source);
    }
    /// <summary>
    /// Updates this instance
    /// </summary>
    /// <param name="source">The source that is copied onto this instance</param>
    public void Update(ICurrencyPairInfo source)
    {
        CurrencyPairInfoData.UpdateCore(this, source);
    }

    public static void UpdateCore(IEditableCurrencyPairInfo target, ICurrencyPairInfo source)
    {
        // Only the description data is copied onto the target.
        TickerInfoBase.CopyDescriptionFrom(target, source);
    }
}
