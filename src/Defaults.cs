/// <summary>
/// Migration whose up step runs two commands, wrapping the second command's name first, and whose
/// down step does nothing.
/// </summary>
[VersionInfo(201701232043L, null)]
public sealed class Defaults : MigrationBase
{
    protected override void ExecuteUp()
    {
        ExecuteCommand("Tools", null);
        ExecuteCommand(StringFormatter.FormatWrapped("About"), null);
    }

    protected override void ExecuteDown()
    {
    }
}
