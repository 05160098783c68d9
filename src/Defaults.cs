[VersionInfo(201701232043L, null)]
public sealed class Defaults : MigrationBase
{
    protected override void ExecuteUp()
    {
        // ExecuteDown is empty, so rolling this step back leaves these entries in place.
        __nb258e92468e4248e8bd4dbea("Tools", null);
        __nb258e92468e4248e8bd4dbea(StringFormatter.FormatWrapped("About"), null);
    }

    protected override void ExecuteDown()
    {
    }
}
