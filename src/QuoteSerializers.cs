using System;
using PortfolioManager.TickerDataUtil.Quote;

/// <summary>
/// Fixed-size binary record of an end-of-day quote for the quote files (see QuoteDataSerializer).
/// </summary>
public sealed class EndOfDayQuoteSerializer
  : IVersionedRecord<IOpenInterestQuote>
{
  public Guid GetIdentifier()
  {
    return new Guid("76126a41-a001-49b4-990c-0f70884311c4");
  }

  public Version Version => new Version(1, 0);

  public long GetSize()
  {
    // One 8-byte date plus eight 8-byte doubles gives 72 bytes per record.
    return 72L;
  }

  public DateTime GetTimestamp(IOpenInterestQuote value)
  {
    return value.DateTime;
  }

  public IOpenInterestQuote Read(IBinaryReader input)
  {
    // Fields are read in the order Write stores them.
    var dateTime = DateTime.FromBinary(input.ReadLong());
    var high = input.ReadDouble();
    var low = input.ReadDouble();
    var open = input.ReadDouble();
    var close = input.ReadDouble();
    var volume = input.ReadDouble();
    var openInterest = input.ReadDouble();
    var aux1 = input.ReadDouble();
    var aux2 = input.ReadDouble();

    return new EndOfDayQuote(close, open, high, low, volume, openInterest, dateTime, aux1, aux2,
      QuoteStatus.InDatabase);
  }

  public void Write(IBinaryWriter output, IOpenInterestQuote value)
  {
    output.WriteLong(value.DateTime.ToBinary());
    output.WriteDouble(value.High);
    output.WriteDouble(value.Low);
    output.WriteDouble(value.Open);
    output.WriteDouble(value.Close);
    output.WriteDouble(value.Volume);
    output.WriteDouble(value.OpenInterest);
    output.WriteDouble(value.Aux1);
    output.WriteDouble(value.Aux2);
  }
}

/// <summary>
/// Fixed-size binary record of a tick quote for the quote files (see QuoteDataSerializer).
/// </summary>
public sealed class QuoteRecordSerializer
  : IVersionedRecord<IQuote>
{
  public Guid GetIdentifier()
  {
    return new Guid("2fddc30f-6a50-41c1-8794-f1c19914d87d");
  }

  public Version Version => new Version(1, 0);

  public long GetSize()
  {
    // One 8-byte date plus nine 8-byte doubles gives 80 bytes per record.
    return 80L;
  }

  public DateTime GetTimestamp(IQuote value)
  {
    return value.DateTime;
  }

  public IQuote Read(IBinaryReader input)
  {
    // Fields are read in the order Write stores them.
    var dateTime = DateTime.FromBinary(input.ReadLong());
    var last = input.ReadDouble();
    var lastSize = input.ReadDouble();
    var bid = input.ReadDouble();
    var bidSize = input.ReadDouble();
    var ask = input.ReadDouble();
    var askSize = input.ReadDouble();
    var volume = input.ReadDouble();
    var aux1 = input.ReadDouble();
    var aux2 = input.ReadDouble();

    return new TickQuote(last, lastSize, bid, bidSize, ask, askSize, volume, dateTime, aux1, aux2,
      QuoteStatus.InDatabase);
  }

  public void Write(IBinaryWriter output, IQuote value)
  {
    output.WriteLong(value.DateTime.ToBinary());
    output.WriteDouble(value.Last);
    output.WriteDouble(value.LastSize);
    output.WriteDouble(value.Bid);
    output.WriteDouble(value.BidSize);
    output.WriteDouble(value.Ask);
    output.WriteDouble(value.AskSize);
    output.WriteDouble(value.Volume);
    output.WriteDouble(value.Aux1);
    output.WriteDouble(value.Aux2);
  }
}
