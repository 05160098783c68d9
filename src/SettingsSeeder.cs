/// <summary>
/// Migration whose up step runs ten commands in order, each built from resolved strings, in two
/// groups of five with the same shape, while the down step does nothing.
/// </summary>
[VersionInfo(201704191702L, null)]
public sealed class SettingsSeeder : MigrationBase
{
    protected override void ExecuteUp()
    {
        // Each group runs three commands formatted from two strings, one unformatted command, and
        // one formatted from five strings; every call gets a null second argument.
        ExecuteCommand(StringFormatter.FormatTwoValues(StringResolver.GetString(-997507682), StringResolver.GetString(-997547191)), default(int?));
        ExecuteCommand(StringFormatter.FormatTwoValues(StringResolver.GetString(-997548889), StringResolver.GetString(-997547220)), default(int?));
        ExecuteCommand(StringFormatter.FormatTwoValues(StringResolver.GetString(-997547262), StringResolver.GetString(-997547047)), default(int?));
        ExecuteCommand(StringResolver.GetString(-997547073), default(int?));
        ExecuteCommand(StringFormatter.FormatFiveValues(StringResolver.GetString(-997551686), StringResolver.GetString(-997554084), StringResolver.GetString(-997546118), StringResolver.GetString(-997520808), StringResolver.GetString(-997554084)), default(int?));
        // The second group reuses the first group's format strings for its first two commands and
        // the same five-value pieces apart from the first and third.
        ExecuteCommand(StringFormatter.FormatTwoValues(StringResolver.GetString(-997507682), StringResolver.GetString(-997546138)), default(int?));
        ExecuteCommand(StringFormatter.FormatTwoValues(StringResolver.GetString(-997548889), StringResolver.GetString(-997546180)), default(int?));
        ExecuteCommand(StringFormatter.FormatTwoValues(StringResolver.GetString(-997546222), StringResolver.GetString(-997546008)), default(int?));
        ExecuteCommand(StringResolver.GetString(-997546034), default(int?));
        ExecuteCommand(StringFormatter.FormatFiveValues(StringResolver.GetString(-997550571), StringResolver.GetString(-997554084), StringResolver.GetString(-997545092), StringResolver.GetString(-997520808), StringResolver.GetString(-997554084)), default(int?));
    }

    protected override void ExecuteDown()
    {
    }
}
