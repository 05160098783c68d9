/*
 * Runs two SQL commands in order, the second passed through FormatWrapped first, then a
 * parameterized Dapper statement in the current transaction; rolling back does nothing.
 */
using System.Text;
using System.Data;
using Dapper;

[VersionInfo(201704191637L, null)]
public sealed class SettingsSeedMigration : MigrationBase
{
    protected override void ExecuteUp()
    {
        string sql = StringResolver.GetString(-997549100);
        int? commandTimeout = null;

        ExecuteCommand(sql, commandTimeout);

        ExecuteCommand(StringFormatter.FormatWrapped(StringResolver.GetString(-997549614)), commandTimeout);

        // Dapper binds the tuple's Item1 and Item2 properties as the statement's parameters,
        // inside the migration's transaction.
        GetConnection().Execute(StringResolver.GetString(-997549636), new System.Tuple<string, string>(StringResolver.GetString(-997548538), StringResolver.GetString(-997548340)), GetTransaction());
    }

    protected override void ExecuteDown()
    {
        
    }
}
