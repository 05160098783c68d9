/// <summary>
/// Database migration that on upgrade runs four SQL commands built from resolved strings, the first
/// formatted through FormatOneValue and the last two joined with a shared prefix, each passing null
/// as its second argument.
/// </summary>
[VersionInfo(201701191035L, null)]
public sealed class SeedDataMigration : MigrationBase
{
    protected override void ExecuteUp()
    {
        var sqlBetType = StringFormatter.FormatOneValue(StringResolver.GetString(-997554859));
        int? defaultValue = null;

        ExecuteCommand(sqlBetType, defaultValue);

        ExecuteCommand(StringResolver.GetString(-997554873), null);

        ExecuteCommand(StringFormatter.JoinWithPrefix(StringResolver.GetString(-997553423), StringResolver.GetString(-997508025), new[] { StringResolver.GetString(-997553449) }), null);

        ExecuteCommand(StringFormatter.JoinWithPrefix(StringResolver.GetString(-997553468), StringResolver.GetString(-997508025), new[] { StringResolver.GetString(-997511652) }), null);
    }

    /// <summary>
    /// Downgrade does nothing, so the upgrade's changes stay in place.
    /// </summary>
    protected override void ExecuteDown()
    {
    }
}
