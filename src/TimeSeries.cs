/*
 * Keeps fixed-size records in one file, sorted by the timestamp the record format reports: a
 * version record and a storage header come first, then each record at an offset computed from its
 * index. Writers append, replace, insert, merge or cut records, shifting any later records by
 * reading them into memory and writing them back, then rewrite the header through FlushHeader. The
 * in-memory header's count and first and last timestamps drive every search and offset, so each
 * public mutator updates and flushes it while holding the write lock. Disposal closes the file
 * once, after running operations finish.
 */
#region << Using >>
using System;
using System.Collections.Generic;
using System.Linq;

#endregion

/// <summary>
/// Thread-safe file-backed storage of records ordered by their timestamp.
/// </summary>
/// <typeparam name="T">Type of record.</typeparam>
public sealed class TimeSeries<T> : IDisposable
{
    /// <summary>
    /// Set once by ReleaseResources; every public operation except GetPath, Count and the two
    /// timestamp getters checks it before touching the file.
    /// </summary>
    private readonly OneShotFlag disposedFlag;
    private readonly FileLabelFormatter formatter;
    private readonly ReadWriteLockManager lockManager;
    private readonly BinaryPayloadStream store;
    private readonly IVersionedRecord<T> recordFormat;
    private readonly VersionRecord versionRecord;
    /// <summary>
    /// In-memory count and first/last timestamps; the copy in the file changes only through
    /// WriteHeaders and FlushHeader.
    /// </summary>
    private readonly StorageHeader<T> header;
    private readonly string path;

    /// <summary>
    /// Opens or creates the file; an unreadable header or a length that does not match the record
    /// count wipes the file and starts a fresh one rather than failing, while a file of a newer
    /// format version is refused with a VersionMismatchException and left as it is.
    /// </summary>
    public TimeSeries(string path, IVersionedRecord<T> recordFormat)
    {
        disposedFlag = new OneShotFlag(false);
        formatter = new FileLabelFormatter();
        lockManager = new ReadWriteLockManager();
        this.path = path;
        this.recordFormat = recordFormat;
        versionRecord = new VersionRecord(CurrentVersion);
        header = new StorageHeader<T>(recordFormat);
        PathValidator.EnsurePath(path);
        // FileShare.Read lets other processes read the file while this instance holds it open for
        // writing.
        store = new BinaryPayloadStream(new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read));
        // An empty file, whether new or previously truncated, just gets fresh headers and holds no
        // records.
        if (store.GetLength() == 0L)
        {
            WriteHeaders();
            return;
        }

        try
        {
            ReadHeaders();
        }
        catch (Exception ex) when (!(ex is VersionMismatchException))
        {
            // The exception filter lets a VersionMismatchException from ReadHeaders leave the
            // constructor untouched; any other read failure is logged, and the file is cut to zero
            // length before the headers are rewritten.
            string message = string.Format(StringResolver.GetString(-997536956), path, ex.Message);
            formatter.LogError(message, StringResolver.GetString(-997536782), StringResolver.GetString(-997479237), 99);
            store.SetLength(0L);
            WriteHeaders();
        }

        // Headers were read but the file length disagrees with the count, for example after a
        // partly written record; Reset drops the values read from the file before the empty file
        // gets a fresh header.
        if (!IsLengthConsistent())
        {
            string message = string.Format(StringResolver.GetString(-997536896), path);
            formatter.LogError(message, StringResolver.GetString(-997536782), StringResolver.GetString(-997479237), 108);
            header.Reset();
            store.SetLength(0L);
            WriteHeaders();
        }
    }

    /// <summary>
    /// Version stamped into new files and the highest version ReadHeaders accepts.
    /// </summary>
    private static readonly Version CurrentVersion = XmlVersions.FormatVersion;

    public string GetPath()
    {
        return path;
    }

    /// <summary>
    /// Count and the two timestamp getters read only the in-memory header and never seek, so a read
    /// lock suffices.
    /// </summary>
    public long Count
    {
        get
        {
            using (lockManager.EnterReadScope())
            {
                return header.Count;
            }
        }
    }

    public DateTime LastTimestamp()
    {
        using (lockManager.EnterReadScope())
        {
            return header.GetModifiedTime();
        }
    }

    public DateTime FirstTimestamp()
    {
        using (lockManager.EnterReadScope())
        {
            return header.GetCreatedTime();
        }
    }

    /// <summary>
    /// True only when the file ends exactly after the last counted record, so a header claiming 3
    /// records needs a length of exactly GetOffset(3).
    /// </summary>
    private bool IsLengthConsistent()
    {
        return GetOffset(header.Count) == store.GetLength();
    }

    /// <summary>
    /// Writes from the current position; it is only called on an empty file, so the version record
    /// lands first and the storage header right after it.
    /// </summary>
    private void WriteHeaders()
    {
        versionRecord.Write(store);
        header.Write(store);
    }

    private void ReadHeaders()
    {
        versionRecord.Read(store);
        // A file written by a newer format version is rejected before its storage header is read
        // with the current layout; the constructor lets this through rather than wiping the file.
        if (versionRecord.Version > CurrentVersion)
        {
            throw new VersionMismatchException(StringResolver.GetString(-997537137));
        }
        header.Read(store);
    }

    /// <summary>
    /// Rewrites only the storage header in place; the version record ahead of it stays unchanged.
    /// </summary>
    private void FlushHeader()
    {
        store.SetPosition(header.GetBegin());
        header.Write(store);
    }

    /// <summary>
    /// Comparison used by MergeAt's binary search, which therefore treats two records with equal
    /// timestamps as the same record.
    /// </summary>
    private int CompareByTimestamp(T x, T y)
    {
        return recordFormat.GetTimestamp(x).CompareTo(recordFormat.GetTimestamp(y));
    }

    /// <summary>
    /// Returns the index of the record with exactly this timestamp; callers read a negative result
    /// as the complement of the insertion point, e.g. -1 (~0) when empty or before the first record
    /// and ~Count after the last. Only in-range timestamps reach the binary search, which reads one
    /// record from the file per probe.
    /// </summary>
    private long FindIndex(DateTime timestamp)
    {
        if (header.Count == 0L)
        {
            return -1L;
        }

        if (timestamp < header.GetCreatedTime())
        {
            return -1L;
        }

        if (timestamp > header.GetModifiedTime())
        {
            return ~header.Count;
        }

        Func<long, DateTime> timestampAt = index => recordFormat.GetTimestamp(ReadAt(index));
        Func<DateTime, DateTime, int> compare = (x, y) => x.CompareTo(y);
        return BinarySearchHelper.BinarySearchRange<DateTime>(timestamp, 0L, header.Count, true, false, timestampAt, compare);
    }

    private long FindItemIndex(T item)
    {
        return FindIndex(recordFormat.GetTimestamp(item));
    }

    /// <summary>
    /// Records follow the header back to back: with a header ending at 64 and 16-byte records,
    /// index 3 starts at 64 + 16 * 3 = 112.
    /// </summary>
    private long GetOffset(long index)
    {
        return header.GetEnd() + recordFormat.GetSize() * index;
    }

    private void SeekToIndex(long index)
    {
        store.SetPosition(GetOffset(index));
    }

    private void SeekToEnd()
    {
        store.SetPosition(GetOffset(header.Count));
    }

    /// <summary>
    /// Both ends are inclusive and come from reading the two records, which moves the shared file
    /// position.
    /// </summary>
    private ITimeValidator CreateRange(long fromIndex, long toIndex)
    {
        T first = ReadAt(fromIndex);
        T last = ReadAt(toIndex);
        return new DateRange(new DateTime?(recordFormat.GetTimestamp(first)), new DateTime?(recordFormat.GetTimestamp(last)));
    }

    private T ReadAt(long index)
    {
        SeekToIndex(index);
        return recordFormat.Read(store);
    }

    /// <summary>
    /// As an iterator it seeks only when enumeration starts, so callers copy it with ToArray before
    /// seeking elsewhere; otherwise a later seek would move the position it reads from. A start
    /// equal to Count yields nothing.
    /// </summary>
    private IEnumerable<T> ReadFrom(long startIndex)
    {
        long count = header.Count - startIndex;
        SeekToIndex(startIndex);
        for (int i = 0; i < count; i++)
        {
            yield return recordFormat.Read(store);
        }
    }

    /// <summary>
    /// Overwrites in place and keeps the count; header times are refreshed only when the replaced
    /// record is the first or the last.
    /// </summary>
    private void ReplaceAt(long index, T item)
    {
        SeekToIndex(index);
        recordFormat.Write(store, item);
        if (index == 0L)
        {
            header.SetCreatedTime(recordFormat.GetTimestamp(item));
        }

        if (index == header.Count - 1L)
        {
            header.SetModifiedTime(recordFormat.GetTimestamp(item));
        }
    }

    /// <summary>
    /// Merges items, assumed ascending, into the tail from index, which holds every record at or
    /// after the first item's timestamp. Tail records with a matching timestamp are overwritten by
    /// the item; the other items are added, the union sorted and written back from index. Example:
    /// tail 5, 7, 9 and items 7, 8 write 5, 7, 8, 9 and raise Count by one.
    /// </summary>
    private long MergeAt(long index, IList<T> items)
    {
        if (items.Count == 0)
        {
            return 0L;
        }

        T[] existing = ReadFrom(index).ToArray();
        var added = new List<T>(items.Count);
        Comparer<T> comparer = Comparer<T>.Create(new Comparison<T>(CompareByTimestamp));
        foreach (T item in items)
        {
            // existing is already in timestamp order because the file is, which the binary search
            // requires.
            int found = Array.BinarySearch<T>(existing, item, comparer);
            if (found >= 0)
            {
                existing[found] = item;
            }
            else
            {
                added.Add(item);
            }
        }

        SeekToIndex(index);
        IOrderedEnumerable<T> ordered = ((IEnumerable<T>)added).Concat(existing).OrderBy(new Func<T, DateTime>(recordFormat.GetTimestamp));
        foreach (T item in ordered)
        {
            recordFormat.Write(store, item);
        }

        if (index == 0L)
        {
            header.SetCreatedTime(recordFormat.GetTimestamp(ordered.First()));
        }

        header.SetModifiedTime(recordFormat.GetTimestamp(ordered.Last()));
        // Count grows only by the new timestamps; overwritten records keep their slots.
        header.Count += added.Count;
        return added.Count;
    }

    /// <summary>
    /// Writes the items and then the old tail from index on; AddRange calls it only when every item
    /// precedes the first stored record, so the items must already be ascending.
    /// </summary>
    private void InsertRangeAt(long index, IList<T> items)
    {
        if (items.Count == 0)
        {
            return;
        }

        T[] existing = ReadFrom(index).ToArray();
        SeekToIndex(index);
        foreach (T item in items.Concat(existing))
        {
            recordFormat.Write(store, item);
        }

        if (index == 0L)
        {
            header.SetCreatedTime(recordFormat.GetTimestamp(items.First()));
        }

        // Checked before Count grows, so it means the items went after every existing record.
        if (index == header.Count)
        {
            header.SetModifiedTime(recordFormat.GetTimestamp(items.Last()));
        }

        header.Count += items.Count;
    }

    /// <summary>
    /// Shifts every record from index on one slot to the right by buffering them and writing item
    /// followed by them; the cost grows with the number of records after index.
    /// </summary>
    private void InsertAt(long index, T item)
    {
        T[] existing = ReadFrom(index).ToArray();
        SeekToIndex(index);
        recordFormat.Write(store, item);
        foreach (T next in existing)
        {
            recordFormat.Write(store, next);
        }

        if (index == 0L)
        {
            header.SetCreatedTime(recordFormat.GetTimestamp(item));
        }

        if (index == header.Count)
        {
            header.SetModifiedTime(recordFormat.GetTimestamp(item));
        }

        header.Count++;
    }

    private void Append(T item)
    {
        SeekToEnd();
        recordFormat.Write(store, item);
        DateTime timestamp = recordFormat.GetTimestamp(item);
        // Count is raised first, so a value of 1 marks the first record ever stored, which also
        // sets the created time.
        header.Count = header.Count + 1L;
        header.SetModifiedTime(timestamp);
        if (header.Count == 1L)
        {
            header.SetCreatedTime(timestamp);
        }
    }

    private void AppendRange(IList<T> items)
    {
        if (items.Count == 0)
        {
            return;
        }

        SeekToEnd();
        foreach (T item in items)
        {
            recordFormat.Write(store, item);
        }

        DateTime last = recordFormat.GetTimestamp(items.Last());
        header.Count += items.Count;
        header.SetModifiedTime(last);
        // A count equal to the batch size means the store was empty before this append.
        if (header.Count == items.Count)
        {
            DateTime first = recordFormat.GetTimestamp(items.First());
            header.SetCreatedTime(first);
        }
    }

    /// <summary>
    /// Removing the last record only cuts the file and takes the new last record's timestamp, or
    /// resets the header when none remain; otherwise the following records move one slot left and
    /// the file loses one record's length.
    /// </summary>
    private void RemoveAt(long index)
    {
        if (index == header.Count - 1L)
        {
            store.SetLength(GetOffset(index));
            header.Count = header.Count - 1L;
            if (header.Count > 0L)
            {
                T last = ReadAt(header.Count - 1L);
                header.SetModifiedTime(recordFormat.GetTimestamp(last));
                return;
            }

            header.Reset();
            return;
        }

        T[] following = ReadFrom(index + 1L).ToArray();
        SeekToIndex(index);
        foreach (T item in following)
        {
            recordFormat.Write(store, item);
        }

        // Uses the old Count, so this cuts off the now duplicated final slot; the modified time
        // stays because the last record is unchanged.
        store.SetLength(GetOffset(header.Count - 1L));
        header.Count = header.Count - 1L;
        if (index == 0L)
        {
            T first = ReadAt(0L);
            header.SetCreatedTime(recordFormat.GetTimestamp(first));
        }
    }

    /// <summary>
    /// Keeps the first count records and reads the new last one to restore the modified time; zero
    /// resets the header.
    /// </summary>
    private void TruncateTo(long count)
    {
        store.SetLength(GetOffset(count));
        header.Count = count;
        if (header.Count > 0L)
        {
            T last = ReadAt(header.Count - 1L);
            header.SetModifiedTime(recordFormat.GetTimestamp(last));
            return;
        }

        header.Reset();
    }

    /// <summary>
    /// Appends when newer than the last record and inserts at the front when older than the first;
    /// otherwise it replaces the record with the same timestamp or inserts at its sorted place. The
    /// header is flushed after every case.
    /// </summary>
    public void Add(T item)
    {
        ThrowIfDisposed();
        DateTime timestamp = recordFormat.GetTimestamp(item);
        using (lockManager.EnterWriteScope())
        {
            if (header.Count == 0L || timestamp > header.GetModifiedTime())
            {
                Append(item);
            }
            else if (timestamp < header.GetCreatedTime())
            {
                InsertAt(0L, item);
            }
            else
            {
                long index = FindItemIndex(item);
                if (index >= 0L)
                {
                    ReplaceAt(index, item);
                }
                else
                {
                    InsertAt(~index, item);
                }
            }

            FlushHeader();
        }
    }

    /// <summary>
    /// Expects items in ascending timestamp order: only the first and last items decide between
    /// appending, prepending and merging.
    /// </summary>
    public void AddRange(IList<T> items)
    {
        ThrowIfDisposed();
        if (items.Count == 0)
        {
            return;
        }

        DateTime first = recordFormat.GetTimestamp(items.First());
        DateTime last = recordFormat.GetTimestamp(items.Last());
        using (lockManager.EnterWriteScope())
        {
            if (header.Count == 0L || first > header.GetModifiedTime())
            {
                AppendRange(items);
            }
            else if (last < header.GetCreatedTime())
            {
                InsertRangeAt(0L, items);
            }
            else
            {
                // Merging starts at the first item's position, so records before it are never read
                // or rewritten.
                long found = FindItemIndex(items.First());
                long index = found >= 0L ? found : ~found;
                MergeAt(index, items);
            }

            FlushHeader();
        }
    }

    public ITimeValidator GetLatestRange(long count)
    {
        ThrowIfDisposed();
        // Reads seek the one shared store, so they take the write lock like the writers do.
        using (lockManager.EnterWriteScope())
        {
            if (header.Count == 0L)
            {
                return new DateRange();
            }

            if (header.Count <= count)
            {
                return CreateRange(0L, header.Count - 1L);
            }

            // Example: Count 10 and count 3 give indices 7 to 9, the records GetLatestItems reads.
            return CreateRange(header.Count - count, header.Count - 1L);
        }
    }

    /// <summary>
    /// Returns the last count records, or all of them when count is at least Count.
    /// </summary>
    public List<SubT> GetLatestItems<SubT>(long count) where SubT : T
    {
        ThrowIfDisposed();
        using (lockManager.EnterWriteScope())
        {
            if (header.Count == 0L)
            {
                return new List<SubT>();
            }

            if (header.Count <= count)
            {
                return CollectionExtensions.AsReusable<SubT>(ReadFrom(0L).Cast<SubT>());
            }

            return CollectionExtensions.AsReusable<SubT>(ReadFrom(header.Count - count).Cast<SubT>());
        }
    }

    public List<SubT> GetAllItems<SubT>() where SubT : T
    {
        ThrowIfDisposed();
        using (lockManager.EnterWriteScope())
        {
            if (header.Count == 0L)
            {
                return new List<SubT>();
            }

            return CollectionExtensions.AsReusable<SubT>(ReadFrom(0L).Cast<SubT>());
        }
    }

    /// <summary>
    /// Returns the records timestamped at or after from: an exact match starts the list, otherwise
    /// the insertion point does, so a time before the first record returns everything.
    /// </summary>
    public List<SubT> GetItemsFrom<SubT>(DateTime from) where SubT : T
    {
        ThrowIfDisposed();
        using (lockManager.EnterWriteScope())
        {
            if (header.Count == 0L)
            {
                return new List<SubT>();
            }

            long found = FindIndex(from);
            long start = found >= 0L ? found : ~found;
            return CollectionExtensions.AsReusable<SubT>(ReadFrom(start).Cast<SubT>());
        }
    }

    /// <summary>
    /// Only an exact timestamp match removes a record; otherwise the result is false and the file
    /// is left as it is.
    /// </summary>
    public bool Remove(DateTime timestamp)
    {
        ThrowIfDisposed();
        using (lockManager.EnterWriteScope())
        {
            long index = FindIndex(timestamp);
            if (index < 0L)
            {
                return false;
            }

            RemoveAt(index);
            FlushHeader();
            return true;
        }
    }

    /// <summary>
    /// Keeps only records strictly before timestamp, so a record with exactly this timestamp goes
    /// too. Example: with timestamps 1, 2, 3, 4, timestamp 3 finds index 2 and keeps 1 and 2; a
    /// time past the last keeps all, one before the first clears all.
    /// </summary>
    public void TruncateAfter(DateTime timestamp)
    {
        ThrowIfDisposed();
        using (lockManager.EnterWriteScope())
        {
            if (header.Count == 0L)
            {
                return;
            }

            long found = FindIndex(timestamp);
            long count = found >= 0L ? found : ~found;
            TruncateTo(count);
            FlushHeader();
        }
    }

    public void Clear()
    {
        ThrowIfDisposed();
        using (lockManager.EnterWriteScope())
        {
            if (header.Count == 0L)
            {
                return;
            }

            TruncateTo(0L);
            FlushHeader();
        }
    }

    /// <summary>
    /// Check if the storage is in the disposed state, and in such case throw an <see cref="ObjectDisposedException"/>.
    /// </summary>
    protected void ThrowIfDisposed()
    {
        if (disposedFlag.IsSet())
        {
            throw new ObjectDisposedException(GetType().Name);
        }
    }

    void IDisposable.Dispose()
    {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// TrySet lets only the first call through; taking the write lock waits for any running
    /// operation before the file is closed, and the lock is disposed only after it has been
    /// released.
    /// </summary>
    protected void ReleaseResources(bool disposing)
    {
        if (disposedFlag.TrySet())
        {
            using (lockManager.EnterWriteScope())
            {
                if (disposing)
                {
                    store.Dispose();
                }
            }

            if (disposing)
            {
                lockManager.Dispose();
            }
        }
    }
}
