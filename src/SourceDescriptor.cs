/*
 * Describes which source a view's records are built from. Each static From method creates a fresh
 * instance, sets a kind, and fills only the one field that kind uses. All other fields keep their
 * defaults: null for the keys and the range, and the zero value for the enums. For example,
 * FromPosition(p) gives kind Position with PositionType p, while Tickers stays null. Readers must
 * check GetKind before reading a field, since fields belonging to other kinds carry nothing. The
 * setters are private, so callers cannot change a descriptor after a factory returns it.
 */
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;

/// <summary>
///   Describes which source of records a view is built from.
/// </summary>
public sealed class SourceDescriptor
{
  /// <summary>
  /// Kind selects which single field holds meaningful data.
  /// </summary>
  private SourceKind kind;
  private ITimeValidator dataRange;
  /// <summary>
  /// This field is set only by FromFilterMode, which pairs it with kind TradeStatus.
  /// </summary>
  private TradeFilterModeType filterMode;

  public SourceKind GetKind()
  {
    return kind;
  }

  private void SetKind(SourceKind value)
  {
    kind = value;
  }

  public ModelKey<TickerBaseObject> Tickers { get; private set; }

  public ModelKey<TradeGroupObject> TradeGroups { get; private set; }

  public ModelKey<TradeGroupUnionObject> TradeGroupUnions { get; private set; }

  public ModelKey<WatchListObject> WatchLists { get; private set; }

  public ITimeValidator GetDataRange()
  {
    return dataRange;
  }

  private void SetDataRange(ITimeValidator value)
  {
    dataRange = value;
  }

  public TradeFilterModeType GetFilterMode()
  {
    return filterMode;
  }

  private void SetFilterMode(TradeFilterModeType value)
  {
    filterMode = value;
  }

  /// <summary>
  /// For every kind other than Position, this holds the enum's zero value, so it cannot signal
  /// absence.
  /// </summary>
  public PositionType PositionType { get; private set; }

  public InstrumentType InstrumentType { get; private set; }

  public static SourceDescriptor FromTickers(ModelKey<TickerBaseObject> tickers)
  {
    SourceDescriptor descriptor = new SourceDescriptor();
    descriptor.SetKind(SourceKind.Ticker);
    descriptor.Tickers = tickers;
    return descriptor;
  }

  public static SourceDescriptor FromWatchLists(ModelKey<WatchListObject> watchLists)
  {
    SourceDescriptor descriptor = new SourceDescriptor();
    descriptor.SetKind(SourceKind.WatchList);
    descriptor.WatchLists = watchLists;
    return descriptor;
  }

  public static SourceDescriptor FromTradeGroups(ModelKey<TradeGroupObject> tradeGroups)
  {
    SourceDescriptor descriptor = new SourceDescriptor();
    descriptor.SetKind(SourceKind.TradeGroup);
    descriptor.TradeGroups = tradeGroups;
    return descriptor;
  }

  public static SourceDescriptor FromTradeGroupUnions(ModelKey<TradeGroupUnionObject> tradeGroupUnions)
  {
    SourceDescriptor descriptor = new SourceDescriptor();
    descriptor.SetKind(SourceKind.TradeGroupUnion);
    descriptor.TradeGroupUnions = tradeGroupUnions;
    return descriptor;
  }

  /// <summary>
  /// A filter mode is recorded under kind TradeStatus; there is no separate filter-mode kind.
  /// </summary>
  public static SourceDescriptor FromFilterMode(TradeFilterModeType filterMode)
  {
    SourceDescriptor descriptor = new SourceDescriptor();
    descriptor.SetKind(SourceKind.TradeStatus);
    descriptor.SetFilterMode(filterMode);
    return descriptor;
  }

  public static SourceDescriptor FromPosition(PositionType position)
  {
    SourceDescriptor descriptor = new SourceDescriptor();
    descriptor.SetKind(SourceKind.Position);
    descriptor.PositionType = position;
    return descriptor;
  }

  public static SourceDescriptor FromInstrument(InstrumentType instrument)
  {
    SourceDescriptor descriptor = new SourceDescriptor();
    descriptor.SetKind(SourceKind.Instrument);
    descriptor.InstrumentType = instrument;
    return descriptor;
  }

  public static SourceDescriptor FromDataRange(ITimeValidator range)
  {
    SourceDescriptor descriptor = new SourceDescriptor();
    descriptor.SetKind(SourceKind.DataRange);
    descriptor.SetDataRange(range);
    return descriptor;
  }

  /// <summary>
  /// Ticker is 0, so a descriptor created with the implicit public parameterless constructor reads
  /// as kind Ticker with a null Tickers key.
  /// </summary>
  public enum SourceKind
  {
    Ticker = 0,
    TradeGroup = 1,
    TradeGroupUnion = 2,
    WatchList = 3,
    TradeStatus = 4,
    Position = 5,
    Instrument = 6,
    DataRange = 7,
  }
}
