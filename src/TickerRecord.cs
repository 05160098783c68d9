using System;
using System.IO;

/// <summary>
///  Ticker information record of ticker symbol
/// </summary>
public sealed class TickerRecord : ITickerSymbolInfo, IComparable<ITickerSymbolInfo>
{
  private readonly string mFullSymbol;
  private readonly DateTime mStartDate;
  private readonly DateTime mEndDate;
  private readonly int mTradePeriod;

  /// <summary>
  ///  Initialize a new instance
  /// </summary>
  /// <param name="reader">Binary reader to load ticker information from</param>
  public TickerRecord(BinaryFileReader reader)
  {
    // The record is a fixed-size layout of 1+15+46+3+2+37+4+8+4+30 = 150 bytes; every seek and
    // read must stay, so the next record starts in the right place.
    reader.Seek(1, SeekOrigin.Current);
    TickerSymbol = reader.ReadTrimmedString(15);
    mFullSymbol = reader.ReadFixedString(46);
    reader.Seek(3, SeekOrigin.Current);
    mTradePeriod = reader.ReadInt16();
    reader.Seek(37, SeekOrigin.Current);
    mStartDate = reader.ReadDateFromInt32();
    reader.Seek(8, SeekOrigin.Current);
    mEndDate = reader.ReadDateFromInt32();
    // The trailing seek consumes the rest of the record even though no field is read from it.
    reader.Seek(30, SeekOrigin.Current);
  }

  /// <summary>
  ///  Gets the ticker symbol
  /// </summary>
  public string TickerSymbol { get; }

  /// <summary>
  ///   Return the full name of this ticker symbol
  /// </summary>
  public string GetFullSymbol()
  {
    return mFullSymbol;
  }

  /// <summary>
  ///   Return the start date of data available for this ticker symbol
  /// </summary>
  public DateTime GetStartDate()
  {
    return mStartDate;
  }

  /// <summary>
  ///   Return the end date of data available for this ticker symbol
  /// </summary>
  public DateTime GetEndDate()
  {
    return mEndDate;
  }

  /// <summary>
  ///   Compare a ticket information record against another ticker information record
  /// </summary>
  /// <param name="other">Other instance to compare against</param>
  /// <returns>Comparison result</returns>
  public int CompareTo(ITickerSymbolInfo other)
  {
    // The comparison ignores case, so "msft" and "MSFT" sort as equal.
    return string.Compare(TickerSymbol, other.TickerSymbol, true);
  }

  /// <summary>
  ///  Return a file itentifier for this instance
  /// </summary>
  /// <param name="home"><see cref="DirectoryInfo"/> instance representing the user's roaming appdata directory.</param>
  public string GetFilePath(System.IO.DirectoryInfo home)
  {
    const string tickerInformationFilepathTemplate = "Tickers\\{0}";
    // The path uses the trade period, not the symbol, so all tickers with the same period share
    // one file; a period of 5 gives "<home>\Tickers\5".
    string path0 = string.Format(tickerInformationFilepathTemplate, mTradePeriod);
    const string tickerInformationFilepathTemplate2 = "{0}\\{1}";

    return string.Format(tickerInformationFilepathTemplate2, home.FullName, path0);
  }

  /// <summary>
  ///  Returns the ticker symbol if converted to string
  /// </summary>
  /// <returns></returns>
  public override string ToString()
  {
    return $@"{TickerSymbol} ({GetFullSymbol()})";
  }
}
