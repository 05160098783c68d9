/// <summary>
/// Database migration whose upgrade runs a single command built from three resolved strings.
/// </summary>
[VersionInfo(201701231248L)]
public sealed class SettingsInitializer : MigrationBase
{
    protected override void ExecuteUp()
    {
        string statement = StringFormatter.FormatThreeLabels(StringResolver.GetString(-997508706), StringResolver.GetString(-997506879), StringResolver.GetString(-997552619));
        ExecuteCommand(statement, default(int?));
    }

    /// <summary>
    /// Left empty, so rolling back this migration changes nothing in the database.
    /// </summary>
    protected override void ExecuteDown()
    {
    }
}
