/// <summary>
/// Database migration that sets up the default settings.
/// </summary>
[VersionInfo(201703091720L, null)]
public sealed class DefaultSettingsInitializer : MigrationBase
{
    /// <summary>
    /// Runs two groups of five commands with the same shape, one group per table name resolved
    /// above: a standalone command, then a three-value command and a prefixed join for one column,
    /// then a three-label command and a prefixed join for a second column.
    /// </summary>
    protected override void ExecuteUp()
    {
        string firstTable = StringResolver.GetString(-997551686);
        string secondTable = StringResolver.GetString(-997550571);

        // Each prefixed join names the same table and column as the formatting call just before
        // it, so the two must change together; both groups also pass the same third argument to
        // their three-label call.
        ExecuteCommand(StringFormatter.FormatOneItem(StringResolver.GetString(-997551655)), null);
        ExecuteCommand(StringFormatter.FormatThreeValues(firstTable, StringResolver.GetString(-997551711), StringResolver.GetString(-997496174)), null);
        ExecuteCommand(StringFormatter.JoinWithPrefix(StringResolver.GetString(-997551726), firstTable, new[] { StringResolver.GetString(-997496174) }), null);
        ExecuteCommand(StringFormatter.FormatThreeLabels(firstTable, StringResolver.GetString(-997501265), StringResolver.GetString(-997550488)), null);
        ExecuteCommand(StringFormatter.JoinWithPrefix(StringResolver.GetString(-997550504), firstTable, new[] { StringResolver.GetString(-997501265) }), null);

        ExecuteCommand(StringFormatter.FormatOneItem(StringResolver.GetString(-997550529)), null);
        ExecuteCommand(StringFormatter.FormatThreeValues(secondTable, StringResolver.GetString(-997550349), StringResolver.GetString(-997495849)), null);
        ExecuteCommand(StringFormatter.JoinWithPrefix(StringResolver.GetString(-997550369), secondTable, new[] { StringResolver.GetString(-997495849) }), null);
        ExecuteCommand(StringFormatter.FormatThreeLabels(secondTable, StringResolver.GetString(-997495831), StringResolver.GetString(-997550488)), null);
        ExecuteCommand(StringFormatter.JoinWithPrefix(StringResolver.GetString(-997550411), secondTable, new[] { StringResolver.GetString(-997495831) }), null);
    }

    protected override void ExecuteDown()
    {
    }
}
