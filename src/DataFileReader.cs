using System;
using System.IO;

/// <summary>
/// Reads fixed-size price records; the record count comes from the file header read once at
/// construction.
/// </summary>
public sealed class DataFileReader : IDisposable
{
	private const int RecordSize = 28;

	private bool disposed;

	private readonly BinaryFileReader reader;

	private readonly ITickerSymbolInfo symbolInfo;

	private readonly int recordCount;

	public DataFileReader(ITickerSymbolInfo symbolInfo, DirectoryInfo directory)
	{
		this.symbolInfo = symbolInfo;
		this.reader = new BinaryFileReader(symbolInfo.GetFilePath(directory));
		this.recordCount = new FileHeader(this.reader).GetHeaderValue();
	}

	public int GetRecordCount()
	{
		return this.recordCount;
	}

	public string TickerSymbol
	{
		get
		{
			this.ThrowIfDisposed();
			return this.symbolInfo.TickerSymbol;
		}
	}

	public string GetTickerSymbol()
	{
		this.ThrowIfDisposed();
		return this.symbolInfo.GetFullSymbol();
	}

	public PriceBar this[int index]
	{
		get
		{
			this.ThrowIfDisposed();
			// Records are 28 bytes each and follow the 28-byte file header, so record 3 starts at
			// byte 112; the offset is taken from the start of the file.
			this.reader.Seek(RecordSize * (index + 1), SeekOrigin.Begin);
			return new MarketSnapshotReader(this.reader).GetSnapshot();
		}
	}

	public int FindIndexByDate(DateTime date)
	{
		// Each probe of the search seeks and reads one record, so the file must be sorted by
		// timestamp.
		Func<long, DateTime> getTimestamp = index => this[Convert.ToInt32(index)].Timestamp;
		Func<DateTime, DateTime, int> compare = (x, y) => x.CompareTo(y);

		// Searches the stored records, indexes 0 to the header's record count less one.
		return Convert.ToInt32(BinarySearchHelper.BinarySearchRange<DateTime>(date, 0L, this.GetRecordCount(), true, false, getTimestamp, compare));
	}

	protected void ThrowIfDisposed()
	{
		if (this.disposed)
			throw new ObjectDisposedException(this.GetType().FullName);
	}

	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Only a call from Dispose releases the reader; a second call does nothing.
	/// </summary>
	protected void Dispose(bool disposing)
	{
		if (this.disposed)
			return;

		if (disposing)
			this.reader.Dispose();

		this.disposed = true;
	}
}
