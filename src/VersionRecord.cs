/*
 * Stored workspace section that holds a Version. It is written as a fixed int signature followed
 * by the serialized version. Write and Read both record the stream positions before and after, so
 * the section's extent can be queried. Read throws FileFormatException when the signature does not
 * match.
 */
using System;
using System.IO;

public sealed class VersionRecord : IStoredSection
{
    #region fields

    private const int WorkspaceVersionSignature = -1083019155;

    private long _begin;
    private long _end;

    #endregion

    #region properties

    public Version Version { get; private set; }

    #endregion

    #region constructors

    public VersionRecord(Version version)
    {
        Version = version;
    }

    #endregion

    #region methods

    public long GetBegin() => _begin;

    private void SetBegin(long begin)
    {
        _begin = begin;
    }

    public long GetEnd() => _end;

    private void SetEnd(long end)
    {
        _end = end;
    }

    /// <summary>
    /// For example, begin 100 and end 120 give 20. The result is 0 until Write or Read has run.
    /// </summary>
    public long GetLength() => GetEnd() - GetBegin();

    public void Write(IBinaryWriter writer)
    {
        SetBegin(writer.GetPosition());
        writer.WriteInt(WorkspaceVersionSignature);
        VersionSerializer.WriteVersion(writer, Version);
        SetEnd(writer.GetPosition());
    }

    public void Read(IBinaryReader reader)
    {
        SetBegin(reader.GetPosition());
        // Begin is already recorded when this check throws, while end keeps its previous value.
        if (reader.ReadInt() != WorkspaceVersionSignature)
            throw new FileFormatException("Workspace file format error!");

        Version = VersionSerializer.ReadVersion(reader);
        SetEnd(reader.GetPosition());
    }

    #endregion
}
