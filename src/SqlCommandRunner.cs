/*
 * Supplies SQL text for a ConnectionCommand from resolved format strings. It fills in a settable
 * command text and, for insert, delete and update, the base class's table name. BeginOperation and
 * EndOperation each run one non-query on the base connection with the timeout seconds formatted
 * into its text.
 */
using System.Data.Common;

internal sealed class SqlCommandRunner : ConnectionCommand
{
    private string m_CommandText = StringResolver.GetString(-997461363);
    /// <summary>
    /// This default holds until SetTimeoutSeconds replaces it; neither setter checks its argument.
    /// </summary>
    private int m_TimeoutSeconds = 2609878;

    public SqlCommandRunner(DbConnection connection) : base(connection) { }

    public string GetCommandText()
    {
        return m_CommandText;
    }

    public void SetCommandText(string commandText)
    {
        m_CommandText = commandText;
    }

    public int GetTimeoutSeconds()
    {
        return m_TimeoutSeconds;
    }

    public void SetTimeoutSeconds(int timeoutSeconds)
    {
        m_TimeoutSeconds = timeoutSeconds;
    }

    protected override void BeginOperation()
    {
        using(var sqlCommand = GetConnection().CreateCommand())
        {
            sqlCommand.CommandText = string.Format(StringResolver.GetString(-997653905), GetTimeoutSeconds());
            var ts = GetCommandTimeout();
            // The base timeout is cut to whole seconds, so 2.9 s becomes 2; EndOperation sets no
            // timeout and keeps the provider default.
            sqlCommand.CommandTimeout = (int)ts.TotalSeconds;

            sqlCommand.ExecuteNonQuery();
        }
    }

    protected override void EndOperation()
    {
        using(var sqlCommand = GetConnection().CreateCommand())
        {
            sqlCommand.CommandText = string.Format(StringResolver.GetString(-997653952), GetTimeoutSeconds());

            sqlCommand.ExecuteNonQuery();
        }
    }

    protected override string BuildSelectQuery()
    {
        var sql = StringResolver.GetString(-997653977);
        // Only the command text goes into the select; the other builders also pass the table name
        // as the second argument.
        return string.Format(sql, GetCommandText());
    }

    protected override string BuildInsertSql()
    {
        var sql = StringResolver.GetString(-997653763);
        return string.Format(sql, GetCommandText(), GetTableName());
    }

    protected override string BuildDeleteSql()
    {
        var sql = StringResolver.GetString(-997653698);
        return string.Format(sql, GetCommandText(), GetTableName());
    }

    protected override string BuildUpdateSql()
    {
        var sql = StringResolver.GetString(-997653509);
        return string.Format(sql, GetCommandText(), GetTableName());
    }
}
