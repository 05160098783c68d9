internal sealed class ValueLabelFormatter : ConnectionCommand
{
    protected override void BeginOperation()
    {

    }

    protected override void HandleExited()
    {

    }

    /// <summary>
    /// The process output is passed twice, once for each of two format placeholders.
    /// </summary>
    protected override string ErrorDataAppendMessage()
    {
        // Each label is formatted from a resolved text, so the text must have as many placeholders
        // as arguments given.
        string myString = StringResolver.GetString(-997590363);
        return string.Format(myString, GetProcessOutput(), GetProcessOutput());
    }

    protected override string BuildPrimaryLabel()
    {
        string myString = StringResolver.GetString(-997591015);

        return string.Format(myString, GetProcessOutput());
    }

    protected override string BuildSecondaryLabel()
    {
        string myString = StringResolver.GetString(-997590811);

        return string.Format(myString, GetProcessOutput());
    }
}
