/*
 * Runs SQL commands against one table whose name starts as a resolved string and can be replaced
 * through SetTableName. BeginOperation and EndOperation each create a command on the base class's
 * connection, format the current table name into resolved command text and execute it. The three
 * Build overrides return resolved templates formatted with pfa().
 */
using System.Data;
using System.Data.Common;

internal sealed class CommandRunner : ConnectionCommand
{
    private string tableName = StringResolver.GetString(-997590695);

    public CommandRunner(DbConnection connection)
      : base(connection)
    {
    }

    public string GetTableName() => tableName;

    public void SetTableName(string value) => tableName = value;

    protected override void BeginOperation()
    {
        using (DbCommand command = GetConnection().CreateCommand())
        {
            // The timeout goes into the command text as whole seconds, and the int cast truncates,
            // so a 2.9 second timeout becomes 2.
            command.CommandText = string.Format(StringResolver.GetString(-997589993), GetTableName(), (int)GetCommandTimeout().TotalSeconds);
            // Zero removes the ADO.NET wait limit for this command, so only the limit written into
            // the text applies.
            command.CommandTimeout = 0;
            command.ExecuteNonQuery();
        }
    }

    protected override void EndOperation()
    {
        using (DbCommand dbCommand = GetConnection().CreateCommand())
        {
            dbCommand.CommandText = string.Format(StringResolver.GetString(-997589783), GetTableName());
            dbCommand.ExecuteNonQuery();
        }
    }

    protected override string BuildSelectQuery() => string.Format(StringResolver.GetString(-997589816), pfa());

    protected override string BuildInsertSql() => string.Format(StringResolver.GetString(-997589745), pfa());

    protected override string BuildDeleteSql() => string.Format(StringResolver.GetString(-997589560), pfa());
}
