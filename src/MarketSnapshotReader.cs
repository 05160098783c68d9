/// <summary>
/// Reads one price bar from the reader at construction: a timestamp stored as a single, then Open,
/// High, Low, Close, Volume and Change as singles in that order. GetSnapshot returns that bar.
/// </summary>
public sealed class MarketSnapshotReader
{
    private PriceBar _snapshot;

    public MarketSnapshotReader(BinaryFileReader reader) {
        Read(reader);
    }

    private void Read(BinaryFileReader reader) {
        PriceBar bar = new PriceBar();
        bar.Timestamp = reader.ReadDateFromSingle();
        bar.Open = reader.ReadSingle();
        bar.High = reader.ReadSingle();
        bar.Low = reader.ReadSingle();
        bar.Close = reader.ReadSingle();
        bar.Volume = reader.ReadSingle();
        bar.Change = reader.ReadSingle();
        SetSnapshot(bar);
    }

    public PriceBar GetSnapshot() => _snapshot;

    private void SetSnapshot(PriceBar bar) {
        _snapshot = bar;
    }
}
