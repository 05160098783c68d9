/// <summary>
/// A schema migration whose up step sends sixteen commands, in the order written, through
/// ExecuteCommand. Each command's text is built by a StringFormatter helper from strings resolved
/// by numeric id.
/// </summary>
[VersionInfo(201704191701L, null)]
public sealed class ColumnSetup : MigrationBase {
    /// <summary>
    /// Every ExecuteCommand call here passes null as its second argument.
    /// </summary>
    protected override void ExecuteUp() {
        // The first three commands share one resolved first name and the string -997520808, which
        // recurs in most commands below. They are built with the three-label, prefix-join and
        // five-value formatters in turn.
        ExecuteCommand(StringFormatter.FormatThreeLabels(StringResolver.GetString(-997548889), StringResolver.GetString(-997520808), StringResolver.GetString(-997550252)), null);
        ExecuteCommand(StringFormatter.JoinWithPrefix(StringResolver.GetString(-997548928), StringResolver.GetString(-997548889), new[] { StringResolver.GetString(-997520808) }), null);
        ExecuteCommand(StringFormatter.FormatFiveValues(StringResolver.GetString(-997548889), StringResolver.GetString(-997520808), StringResolver.GetString(-997548698), StringResolver.GetString(-997520808), StringResolver.GetString(-997554084)), null);
        // These three repeat the pattern above with another first name, and different prefixes and
        // final strings.
        ExecuteCommand(StringFormatter.FormatThreeLabels(StringResolver.GetString(-997507682), StringResolver.GetString(-997520808), StringResolver.GetString(-997550252)), null);
        ExecuteCommand(StringFormatter.JoinWithPrefix(StringResolver.GetString(-997548740), StringResolver.GetString(-997507682), new[] { StringResolver.GetString(-997520808) }), null);
        ExecuteCommand(StringFormatter.FormatFiveValues(StringResolver.GetString(-997507682), StringResolver.GetString(-997520808), StringResolver.GetString(-997548781), StringResolver.GetString(-997520808), StringResolver.GetString(-997554084)), null);
        // The next three prefix-joins all use -997548593 as their second argument, each with its
        // own prefix and single extra value.
        ExecuteCommand(StringFormatter.JoinWithPrefix(StringResolver.GetString(-997548567), StringResolver.GetString(-997548593), new[] { StringResolver.GetString(-997553449) }), null);
        ExecuteCommand(StringFormatter.JoinWithPrefix(StringResolver.GetString(-997548640), StringResolver.GetString(-997548593), new[] { StringResolver.GetString(-997520808) }), null);
        ExecuteCommand(StringFormatter.JoinWithPrefix(StringResolver.GetString(-997548666), StringResolver.GetString(-997548593), new[] { StringResolver.GetString(-997517233) }), null);
        // The last seven prefix-joins all use -997520808 as their second argument and differ only
        // in prefix and extra value.
        ExecuteCommand(StringFormatter.JoinWithPrefix(StringResolver.GetString(-997547428), StringResolver.GetString(-997520808), new[] { StringResolver.GetString(-997503097) }), null);
        ExecuteCommand(StringFormatter.JoinWithPrefix(StringResolver.GetString(-997547469), StringResolver.GetString(-997520808), new[] { StringResolver.GetString(-997553449) }), null);
        ExecuteCommand(StringFormatter.JoinWithPrefix(StringResolver.GetString(-997547502), StringResolver.GetString(-997520808), new[] { StringResolver.GetString(-997503896) }), null);
        ExecuteCommand(StringFormatter.JoinWithPrefix(StringResolver.GetString(-997547288), StringResolver.GetString(-997520808), new[] { StringResolver.GetString(-997508094) }), null);
        ExecuteCommand(StringFormatter.JoinWithPrefix(StringResolver.GetString(-997547318), StringResolver.GetString(-997520808), new[] { StringResolver.GetString(-997547345) }), null);
        ExecuteCommand(StringFormatter.JoinWithPrefix(StringResolver.GetString(-997547362), StringResolver.GetString(-997520808), new[] { StringResolver.GetString(-997516333) }), null);
        ExecuteCommand(StringFormatter.JoinWithPrefix(StringResolver.GetString(-997547148), StringResolver.GetString(-997520808), new[] { StringResolver.GetString(-997516320) }), null);
    }

    protected override void ExecuteDown() {
    }
}
