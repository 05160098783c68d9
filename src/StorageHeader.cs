/*
 * Holds the header of a stored section: an identifier, a version, a record count, and created and
 * modified times. Write serializes these fields into one checksummed payload, and Read reads them
 * back in the same order. Read rejects a payload whose identifier differs from the record format's
 * or whose version is newer. Both methods record the stream positions before and after the header,
 * so GetLength gives its size on disk.
 */
using System;
using System.IO;
using System.Text;

public sealed class StorageHeader<T0> : IStoredSection
{
    /// <summary>
    /// Supplies the expected identifier and the highest version that Read will accept.
    /// </summary>
    private readonly IVersionedRecord<T0> record;
    
    private Guid identifier;
    
    private Version version;
    
    private long count;
    
    private DateTime createdTime;
    
    private DateTime modifiedTime;
    
    /// <summary>
    /// Set only by Read or Write to the stream positions before and after the header, and zero
    /// until one of them runs; for example, begin 100 and end 164 give GetLength 64.
    /// </summary>
    private long begin;
    
    private long end;
    
    /// <summary>
    /// Identifier and version start as the record's own, so a new header written right away matches
    /// what Read expects.
    /// </summary>
    public StorageHeader(IVersionedRecord<T0> recordFormat) {
        record = recordFormat;
        SetIdentifier(recordFormat.GetIdentifier());
        SetVersion(recordFormat.Version);
        Reset();
    }

    public Guid GetIdentifier() => identifier;

    private void SetIdentifier(Guid value) {
        identifier = value;
    }

    public Version GetVersion() => version;

    private void SetVersion(Version value) {
        version = value;
    }
    
    public long Count {
        get {
            return count;
        }
        set {
            count = value;
        }
    }

    public DateTime GetCreatedTime() => createdTime;

    public void SetCreatedTime(DateTime value) {
        createdTime = value;
    }

    public DateTime GetModifiedTime() => modifiedTime;

    public void SetModifiedTime(DateTime value) {
        modifiedTime = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public long GetBegin() => begin;

    private void SetBegin(long value) {
        begin = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public long GetEnd() => end;

    private void SetEnd(long value) {
        end = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public long GetLength() => GetEnd() - GetBegin();

    /// <summary>
    /// Clears the count and both times but keeps the identifier and version.
    /// </summary>
    public void Reset() {
        Count = 0L;
        SetCreatedTime(DateTime.MinValue);
        SetModifiedTime(DateTime.MinValue);
    }

    public void Read(IBinaryReader reader) {
        SetBegin(reader.GetPosition());
		using (IBinaryReader querySummaryReader = reader.ReadChecksummedPayload())
        {
            SetIdentifier(querySummaryReader.ReadGuid());
            // A different identifier means the bytes are not this kind of section, so the read
            // stops before any other field is trusted.
            if (GetIdentifier() != record.GetIdentifier())
            {
                throw new FileFormatException(StringResolver.GetString(-997538399));
            }
            SetVersion(VersionSerializer.ReadVersion(querySummaryReader));
            // Only newer versions are rejected; for example, a stored 1.2 read with record version
            // 1.3 passes, while 2.0 fails.
            if (GetVersion() > record.Version)
            {
                throw new VersionMismatchException(StringResolver.GetString(-997538418));
            }
            Count = querySummaryReader.ReadLong();
            // The times round-trip through ToBinary and FromBinary, which keeps their
            // DateTimeKind.
            SetCreatedTime(DateTime.FromBinary(querySummaryReader.ReadLong()));
            SetModifiedTime(DateTime.FromBinary(querySummaryReader.ReadLong()));
        }
        // Taken after the checksummed block has been consumed, so the span covers the whole block.
        SetEnd(reader.GetPosition());
    }

    public void Write(IBinaryWriter writer) {
        SetBegin(writer.GetPosition());
		// Fields are gathered in a memory buffer first so they can be written as one checksummed
		// block; the order must match Read.
		using (var querySummaryWriter = new BinaryPayloadStream(new System.IO.MemoryStream()))
        {
            querySummaryWriter.WriteGuid(GetIdentifier());
            VersionSerializer.WriteVersion(querySummaryWriter, GetVersion());
            querySummaryWriter.WriteLong(Count);
            querySummaryWriter.WriteLong(GetCreatedTime().ToBinary());
            querySummaryWriter.WriteLong(GetModifiedTime().ToBinary());
            querySummaryWriter.Reset();
            writer.WriteChecksummedPayload(querySummaryWriter.ReadBlock());
        }
        SetEnd(writer.GetPosition());
    }
}
