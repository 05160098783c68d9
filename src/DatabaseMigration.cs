/*
 * Runs one upward migration step that executes a SQL statement, resolved at run time, with an
 * accountType parameter of 2 inside the migration's transaction; the down step does nothing.
 */
using System.Data;
using Dapper;

[VersionInfo(201701231249L, null)]
public sealed class DatabaseMigration : MigrationBase
{
    protected override void ExecuteUp()
    {
        IDbConnection objDbConnection = GetConnection();
        string sqlStatement = StringResolver.GetString(-997552637);
        var param = new
        {
            accountType = 2
        };
        IDbTransaction objDbTransaction = GetTransaction();
        // Null timeout and command type leave Dapper's own defaults in place.
        int? nullable = null;
        CommandType? commandType = null;
        objDbConnection.Execute(sqlStatement, param, objDbTransaction, nullable, commandType);
    }

    protected override void ExecuteDown()
    {
    }
}
