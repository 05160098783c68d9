using System;
using System.Data.Common;
using Dapper;

/// <summary>
/// Base of the commands that work on one table through a connection: counting its rows and
/// removing a range of them, with the statements each subclass builds for its database. The
/// statements come from the subclasses as they are; the range's bounds and name travel as
/// parameters.
/// </summary>
internal abstract class ConnectionCommandBase
{
    private string tableName = string.Empty;
    private int nameSize;

    public abstract long ExecuteCount();

    public abstract DbConnection AcquireConnection();

    public abstract void ReleaseConnection();

    public abstract long ExecuteCountNoTransaction();

    public abstract void RemoveRange(long fromId, long toId, string name);

    protected abstract string BuildSelectQuery();

    protected abstract string BuildInsertSql();

    protected abstract string BuildDeleteSql();

    /// <summary>
    /// Only some databases have an update statement; the others keep this one.
    /// </summary>
    protected virtual string BuildUpdateSql()
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// The table the statements work on.
    /// </summary>
    protected string GetTableName()
    {
        return tableName;
    }

    protected string pfa() => GetTableName();

    /// <summary>
    /// The size of the name the statements store, set once by the subclass.
    /// </summary>
    protected int GetNameSize() => nameSize;

    protected void SetNameSize(int size) => nameSize = size;

    /// <summary>
    /// Runs the select statement; its single value is the count.
    /// </summary>
    protected long CountRows(DbConnection connection, DbTransaction transaction)
    {
        return connection.ExecuteScalar<long>(BuildSelectQuery(), null, transaction);
    }

    protected void RemoveRange(long fromId, long toId, string name, DbConnection connection, DbTransaction transaction)
    {
        connection.Execute(BuildDeleteSql(), new { fromId, toId, name }, transaction);
    }
}
