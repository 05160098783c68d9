/*
 * Wraps a DbConnection, opening it during construction if it is not already open, and brackets
 * work on it with the abstract BeginOperation and EndOperation hooks. ExecuteCount runs both hooks
 * around a single count, while AcquireConnection and ReleaseConnection split them across two
 * calls, so every acquire must be matched by a release. The no-transaction count and RemoveRange
 * bypass the hooks entirely.
 */
using System;
using System.Data;
using System.Data.Common;

internal abstract class ConnectionCommand : ConnectionCommandBase
{
    private readonly DbConnection _connection;

    protected abstract void BeginOperation();

    protected abstract void EndOperation();

    private TimeSpan _commandTimeout = TimeSpan.FromSeconds(600d);

    public ConnectionCommand(DbConnection connection)
    {
        _connection = connection;
        if (GetConnection().State != ConnectionState.Open)
        {
            GetConnection().Open();
        }
    }

    protected DbConnection GetConnection()
    {
        return _connection;
    }

    public TimeSpan GetCommandTimeout()
    {
        return _commandTimeout;
    }

    public void SetCommandTimeout(TimeSpan value)
    {
        _commandTimeout = value;
    }

    public override long ExecuteCount()
    {
        try
        {
            BeginOperation();
            return CountRows(GetConnection(), null);
        }
        finally
        {
            // EndOperation runs even when counting throws, which keeps the hooks paired.
            EndOperation();
        }
    }

    public override DbConnection AcquireConnection()
    {
        BeginOperation();
        return GetConnection();
    }

    public override void ReleaseConnection()
    {
        EndOperation();
    }

    public override long ExecuteCountNoTransaction()
    {
        return CountRows(GetConnection(), null);
    }

    public override void RemoveRange(long fromId, long toId, string name)
    {
        RemoveRange(fromId, toId, name, GetConnection(), null);
    }
}
