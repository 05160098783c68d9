using System;
using System.Data;
using System.Data.Common;

public abstract class MigrationBase : IMigrationRunner<DbConnection>
{
    private DbConnection connection;
    private IErrorReporter connectionScope;
    private DbTransaction transaction;

    protected abstract void ExecuteUp();

    protected abstract void ExecuteDown();

    private readonly bool useTransaction = true;

    protected MigrationBase()
    {
    }

    protected virtual bool UseTransaction()
    {
        return useTransaction;
    }

    protected DbConnection GetConnection()
    {
        return connection;
    }

    private void SetConnection(DbConnection value)
    {
        connection = value;
    }

    protected IErrorReporter GetConnectionScope()
    {
        return connectionScope;
    }

    private void SetConnectionScope(IErrorReporter value)
    {
        connectionScope = value;
    }

    protected DbTransaction GetTransaction()
    {
        return transaction;
    }

    private void SetTransaction(DbTransaction value)
    {
        transaction = value;
    }

    /// <summary>
    /// Each statement is reported to the connection scope before it runs. That throws if
    /// RunMigration has not set the scope yet.
    /// </summary>
    protected virtual void ExecuteCommand(string sql, int? timeout)
    {
        if (GetConnectionScope() == null)
        {
            throw new InvalidOperationException(StringResolver.GetString(-997654240));
        }
        GetConnectionScope().OnMessage(sql);
        using (DbCommand command = CreateCommand2(sql, timeout))
        {
            command.ExecuteNonQuery();
        }
    }

    protected virtual DbCommand CreateCommand2(string sql, int? timeout)
    {
        if (GetConnection() == null)
        {
            throw new InvalidOperationException(StringResolver.GetString(-997654109));
        }
        DbCommand command = GetConnection().CreateCommand();
        command.CommandText = sql;
        command.Transaction = GetTransaction();
        // With no timeout given, the command keeps the provider's default CommandTimeout.
        if (timeout.HasValue)
        {
            command.CommandTimeout = timeout.Value;
        }
        return command;
    }

    /// <summary>
    /// Stores the connection and the reporter first, because ExecuteCommand and CreateCommand2 read
    /// them through the getters. A context value of 0 runs ExecuteUp, and any other value runs
    /// ExecuteDown.
    /// </summary>
    void IMigrationRunner<DbConnection>.RunMigration(ValueBinding<DbConnection> binding)
    {
        SetConnection(binding.GetValue());
        SetConnectionScope(binding.GetOwner());
        if (UseTransaction())
        {
            // The Serializable isolation level keeps the schema changes of one migration isolated
            // from concurrent sessions until commit.
            DbTransaction newTransaction = binding.GetValue().BeginTransaction(IsolationLevel.Serializable);
            // The transaction is stored before the migration body runs so that every command built
            // by CreateCommand2 enlists in it.
            SetTransaction(newTransaction);
            using (newTransaction)
            {
                try
                {
                    if ((int)binding.GetContext() == 0)
                    {
                        ExecuteUp();
                    }
                    else
                    {
                        ExecuteDown();
                    }
                    GetTransaction().Commit();
                    // Returning here skips the non-transactional path below, so the migration body
                    // never runs twice.
                    return;
                }
                catch
                {
                    // Any exception from the body or from Commit rolls back and is rethrown
                    // unchanged. The caller sees the original failure.
                    GetTransaction()?.Rollback();
                    throw;
                }
                finally
                {
                    // Clearing the transaction in finally means commands created later, outside
                    // this run, are not attached to a completed transaction.
                    SetTransaction(null);
                }
            }
        }
        // This path is reached only when UseTransaction returns false. Commands then run with a
        // null Transaction, and each statement stands alone.
        if ((int)binding.GetContext() == 0)
        {
            ExecuteUp();
            return;
        }
        ExecuteDown();
    }
}
