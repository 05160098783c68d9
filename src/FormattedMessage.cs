/// <summary>
/// Formats a resolved template with the chart library once at construction; GetMessage returns that
/// stored text.
/// </summary>
public sealed class FormattedMessage : ChartEngine
{
    private readonly string _message;

    public FormattedMessage(ChartLibrary library)
    {
        _message = string.Format(StringResolver.GetString(-997537467), library);
    }

    public string GetMessage()
    {
        return _message;
    }
}
