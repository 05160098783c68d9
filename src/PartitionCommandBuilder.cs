/*
 * Builds and runs SQL text for a ConnectionCommand bound to a DbConnection. The database and table
 * names start from StringResolver values and can be replaced through the setters. Every SQL
 * statement comes from a StringResolver format template filled with these names and other values.
 * BeginOperation and EndOperation execute their statements on the spot, while the Build methods
 * only return text for the base class to use.
 */
using System;
using System.Data.Common;

internal sealed class PartitionCommandBuilder : ConnectionCommand
{
    private string _databaseName = StringResolver.GetString(-997590673);
    private string _tableName = StringResolver.GetString(-997590695);

    public PartitionCommandBuilder(DbConnection connection)
        : base(connection)
    {
        // The value 256 set here is read back by GetNameSize and becomes format argument {4} of
        // the insert SQL.
        SetNameSize(256);
    }

    public string GetDatabaseName()
    {
        return _databaseName;
    }

    public void SetDatabaseName(string value)
    {
        _databaseName = value;
    }

    public string GetTableName()
    {
        return _tableName;
    }

    public void SetTableName(string value)
    {
        _tableName = value;
    }

    protected override void BeginOperation()
    {
        using (DbCommand command = GetConnection().CreateCommand())
        {
            TimeSpan timeout = GetCommandTimeout();
            // The timeout is truncated to whole milliseconds, so a 30-second timeout becomes 30000
            // and 1.9999 ms becomes 1.
            command.CommandText = string.Format(StringResolver.GetString(-997590725), GetTableName(), (int)timeout.TotalMilliseconds);
            // A value of 0 makes ADO.NET wait indefinitely, so the client never cancels this
            // command; the time limit is carried only in the statement text.
            command.CommandTimeout = 0;
            command.ExecuteNonQuery();
        }
    }

    protected override void EndOperation()
    {
        using (DbCommand command = GetConnection().CreateCommand())
        {
            command.CommandText = string.Format(StringResolver.GetString(-997590570), GetTableName());
            // No CommandTimeout is set here, so the provider's default applies.
            command.ExecuteNonQuery();
        }
    }

    protected override string BuildSelectQuery()
    {
        // The database name fills both {0} and {1} of the template.
        return string.Format(StringResolver.GetString(-997590648), GetDatabaseName(), GetDatabaseName());
    }

    protected override string BuildInsertSql()
    {
        // The values go into {0} to {4}: database name, pfa(), database name again, pfa() again,
        // and the name size.
        object[] args = new object[5];
        args[0] = GetDatabaseName();
        args[1] = pfa();
        args[2] = GetDatabaseName();
        args[3] = pfa();
        args[4] = GetNameSize();
        return string.Format(StringResolver.GetString(-997589476), args);
    }

    protected override string BuildUpdateSql()
    {
        return string.Format(StringResolver.GetString(-997589053), GetDatabaseName(), pfa());
    }

    protected override string BuildDeleteSql()
    {
        return string.Format(StringResolver.GetString(-997589115), GetDatabaseName(), pfa());
    }
}
