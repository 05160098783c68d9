/*
 * Database migration whose up step runs nine commands in sequence. Each command's text is built by
 * a StringFormatter helper from strings that StringResolver returns. The down step is empty, so
 * rolling this version back runs no commands and leaves the changes in place. Warning 1591, a
 * missing XML doc comment on a public member, is turned off for the rest of the file.
 */
#pragma warning disable 1591

[VersionInfo(201703231701L, null)]
public sealed class SettingsSeeder2 : MigrationBase
{
    /// <summary>
    /// Commands four to six and seven to nine share one shape, FormatThreeLabels then
    /// FormatFiveValues then JoinWithPrefix, over the same second resolved string, each group with
    /// its own leading name. Every call passes null as ExecuteCommand's second argument.
    /// </summary>
    protected override void ExecuteUp()
    {
        this.ExecuteCommand(StringFormatter.FormatThreeLabels(StringResolver.GetString(-997550453), StringResolver.GetString(-997500968), StringResolver.GetString(-997550222)), null);
        this.ExecuteCommand(StringFormatter.FormatThreeValues(StringResolver.GetString(-997550453), StringResolver.GetString(-997550240), StringResolver.GetString(-997501179)), null);
        this.ExecuteCommand(StringFormatter.FormatThreeValues(StringResolver.GetString(-997550453), StringResolver.GetString(-997507420), StringResolver.GetString(-997507870)), null);
        this.ExecuteCommand(StringFormatter.FormatThreeLabels(StringResolver.GetString(-997550453), StringResolver.GetString(-997507351), StringResolver.GetString(-997550252)), null);
        this.ExecuteCommand(StringFormatter.FormatFiveValues(StringResolver.GetString(-997550453), StringResolver.GetString(-997507351), StringResolver.GetString(-997550269), StringResolver.GetString(-997507351), StringResolver.GetString(-997554084)), null);
        this.ExecuteCommand(StringFormatter.JoinWithPrefix(StringResolver.GetString(-997550311), StringResolver.GetString(-997550453), new string[] { StringResolver.GetString(-997507351) }), null);
        this.ExecuteCommand(StringFormatter.FormatThreeLabels(StringResolver.GetString(-997507923), StringResolver.GetString(-997507351), StringResolver.GetString(-997550252)), null);
        this.ExecuteCommand(StringFormatter.FormatFiveValues(StringResolver.GetString(-997507923), StringResolver.GetString(-997507351), StringResolver.GetString(-997550081), StringResolver.GetString(-997507351), StringResolver.GetString(-997554084)), null);
        this.ExecuteCommand(StringFormatter.JoinWithPrefix(StringResolver.GetString(-997550123), StringResolver.GetString(-997507923), new string[] { StringResolver.GetString(-997507351) }), null);
    }

    protected override void ExecuteDown()
    {
    }
}
