/*
 * A migration whose up step runs one resolved SQL statement through Dapper on the current
 * connection and transaction. Its down step does nothing.
 */
using Dapper;

[VersionInfo(201704041510L, null)]
public sealed class StatementExecutor : MigrationBase
{
    protected override void ExecuteUp()
    {
        GetConnection().Execute(
            StringResolver.GetString(-997549421),
            new System.Tuple<bool, int, int>(false, 1, 1),
            transaction: GetTransaction());
    }

    protected override void ExecuteDown()
    {
    }
}
