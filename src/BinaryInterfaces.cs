/*
 * Contracts for binary storage: a disposable reader that hands out byte blocks, sections that read
 * and write themselves and report begin, end and length, typed records with a Guid, Version and
 * per-item timestamp, and a batch enumerator with counts and progress reporting.
 */
using System;

public interface IChunkReader : IDisposable {
	void Flush();

	void Reset();

	bool HasMoreBlocks();

	byte[] ReadBlock();
}

public interface IStoredSection {
	void Read(IBinaryReader reader);

	void Write(IBinaryWriter writer);

	long GetBegin();

	long GetEnd();

	long GetLength();
}

public interface IVersionedRecord<T> {
	Guid GetIdentifier();

	Version Version {
		get;
	}

	long GetSize();

	DateTime GetTimestamp(T item);

	T Read(IBinaryReader reader);

	void Write(IBinaryWriter writer, T item);
}

internal interface IBatchEnumerator<T> {
	T ReadNext();

	void Close();

	long GetRowCount();

	long GetTotalCount();

	void ReportProgress(long current, long total, string message);
}
