using System.Data.Common;

internal sealed class ValueLabelFormatter : ConnectionCommand
{
    public ValueLabelFormatter(DbConnection connection) : base(connection) { }

    protected override void BeginOperation()
    {

    }

    protected override void EndOperation()
    {

    }

    /// <summary>
    /// The table name is passed twice, once for each of two format placeholders.
    /// </summary>
    protected override string BuildSelectQuery()
    {
        // Each label is formatted from a resolved text, so the text must have as many placeholders
        // as arguments given.
        string myString = StringResolver.GetString(-997590363);
        return string.Format(myString, pfa(), pfa());
    }

    protected override string BuildInsertSql()
    {
        string myString = StringResolver.GetString(-997591015);

        return string.Format(myString, pfa());
    }

    protected override string BuildDeleteSql()
    {
        string myString = StringResolver.GetString(-997590811);

        return string.Format(myString, pfa());
    }
}
