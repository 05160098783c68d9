/*
 * Stores realtime quotes as fixed 64-byte binary records tagged with a constant Guid and version
 * 1.0. Read must consume fields in the exact order Write emits them: the timestamp as a long, then
 * high, low, open, close, volume, aux1 and aux2 as doubles.
 */
using System;
using PortfolioManager.TickerDataUtil.Quote;

public sealed class QuoteDataSerializer
  : IVersionedRecord<IRealtimeQuote>
{
  public Guid GetIdentifier()
  {
    return new Guid("7a7a61e6-47ff-4a89-8415-51663388e2d7");
  }

  public Version Version => new Version(1, 0);

  public long GetSize()
  {
    return 64L; // we store dates as binary (long=8 bytes) and 7 decimals (doubles=8 bytes)
  }

  public DateTime GetTimestamp(IRealtimeQuote value)
  {
    return value.DateTime;
  }

  public IRealtimeQuote Read(IBinaryReader input)
  {
    // FromBinary reverses ToBinary, keeping the DateTimeKind along with the ticks.
    var dateTime = DateTime.FromBinary(input.ReadLong());
    var high = input.ReadDouble();
    var low = input.ReadDouble();
    var open = input.ReadDouble();
    var close = input.ReadDouble();
    var volume = input.ReadDouble();
    var aux1 = input.ReadDouble();
    var aux2 = input.ReadDouble();

    // The constructor takes close first, which differs from the stream order, and the status marks
    // the quote as loaded from storage.
    return new RealtimeQuote(close, open, high, low, volume, dateTime, aux1, aux2,
      QuoteStatus.InDatabase);
  }

  public void Write(IBinaryWriter output, IRealtimeQuote value)
  {
    output.WriteLong(value.DateTime.ToBinary());
    output.WriteDouble(value.High);
    output.WriteDouble(value.Low);
    output.WriteDouble(value.Open);
    output.WriteDouble(value.Close);
    output.WriteDouble(value.Volume);
    output.WriteDouble(value.Aux1);
    output.WriteDouble(value.Aux2);
  }
}
