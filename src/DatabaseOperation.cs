using System.Data.Common;
using Dapper;

/// <summary>
/// Base of the operations that read a count from the database and update a range through a
/// statement template, either on a connection of their own or on the one they keep open.
/// </summary>
internal abstract class DatabaseOperation
{
    public abstract long ExecuteScalar();

    public abstract DbConnection OpenConnection();

    public abstract void CloseConnection();

    public abstract long ExecuteInTransaction();

    public abstract void Update(long id, long count, string template);

    protected abstract string BuildSelectQuery();

    /// <summary>
    /// Runs the select statement; its single value is the count.
    /// </summary>
    protected long ExecuteScalar(DbConnection connection, DbTransaction transaction)
    {
        return connection.ExecuteScalar<long>(BuildSelectQuery(), null, transaction);
    }

    /// <summary>
    /// The template is the statement; the id and the count travel as parameters.
    /// </summary>
    protected void Update(long id, long count, string template, DbConnection connection, DbTransaction transaction)
    {
        connection.Execute(template, new { id, count }, transaction);
    }
}
