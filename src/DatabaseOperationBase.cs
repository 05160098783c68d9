/*
 * Base for database operations that take connections from a factory: a one-off scalar query runs
 * on its own short-lived connection, while OpenConnection and CloseConnection bracket a session
 * holding two connections, a main one used with the stored transaction and a second one returned
 * to the caller. Derived classes react through the opened and closing hooks.
 */
using System;
using System.Data.Common;
using System.Xml.Schema;

internal abstract class DatabaseOperationBase : DatabaseOperation
{
    private readonly Func<DbConnection> getDatabaseConnection;

    private DbConnection databaseConnection;
    private DbTransaction databaseTransaction;
    private DbConnection databaseConnectionProduct;

    protected abstract void OnConnectionOpened();
    protected abstract void OnConnectionClosing();

    /// <summary>
    /// Create new database operation.
    /// </summary>
    /// <param name="databaseConnection">The function which creates a database connection.</param>
    public DatabaseOperationBase(Func<DbConnection> databaseConnection)
    {
        getDatabaseConnection = databaseConnection;
    }

    protected Func<DbConnection> GetConnectionFactory()
    {
        return getDatabaseConnection;
    }

    protected DbConnection GetConnection()
    {
        return databaseConnection;
    }

    protected void SetConnection(DbConnection connection)
    {
        databaseConnection = connection;
    }

    protected DbTransaction GetTransaction()
    {
        return databaseTransaction;
    }

    protected void SetTransaction(DbTransaction transaction)
    {
        databaseTransaction = transaction;
    }

    protected DbConnection GetMetaConnection()
    {
        return databaseConnectionProduct;
    }

    protected void SetMetaConnection(DbConnection connection)
    {
        databaseConnectionProduct = connection;
    }

    public override long ExecuteScalar()
    {
        using (DbConnection connection = GetConnectionFactory()())
        {
            connection.Open();

            // No transaction is used here; the connection is disposed by the using block once the
            // result is read.
            long count = ExecuteScalar(connection, null);

            return count;
        }
    }

    public override DbConnection OpenConnection()
    {
        SetConnection(GetConnectionFactory()());
        GetConnection().Open();

        SetMetaConnection(GetConnectionFactory()());
        GetMetaConnection().Open();

        // Runs only after both connections are open, so a derived class can use either of them.
        OnConnectionOpened();

        return GetMetaConnection();
    }

    public override void CloseConnection()
    {
        // Runs while both connections are still open; calling this without a prior OpenConnection
        // fails on the null connection.
        OnConnectionClosing();

        GetConnection().Dispose();
        SetConnection(null);

        GetMetaConnection().Dispose();
        SetMetaConnection(null);
    }

    public override long ExecuteInTransaction()
    {
        // Uses the main connection with whatever transaction is stored, which stays null unless a
        // derived class sets one.
        return ExecuteScalar(GetConnection(), GetTransaction());
    }

    public override void Update(long id, long count, string template)
    {
        Update(id, count, template, GetConnection(), GetTransaction());
    }
}
