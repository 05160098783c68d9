/*
 * Runs a schema migration whose up step sends a fixed sequence of commands. Every statement text
 * and identifier comes from StringResolver keys and is assembled by StringFormatter helpers. After
 * three setup commands, three groups follow the same five-step pattern for a different name: two-
 * and three-value statements, a prefixed join over one column, a five-value statement, and a
 * closing single-item statement. The first group uses its own column, and the other two share one.
 * It ends by running one parameterized statement through Dapper on the migration's connection and
 * transaction. The down step is empty, so reverting this migration changes nothing.
 */
using Dapper;

[VersionInfo(201701191812L, null)]
public sealed partial class DatabaseSeeder : MigrationBase
{
    protected override void ExecuteUp()
    {
        // These three commands run before any group and are not tied to a group's name.
        this.ExecuteCommand(StringResolver.GetString(-997553511), null);
        this.ExecuteCommand(StringFormatter.FormatFourValues(StringResolver.GetString(-997553322), StringResolver.GetString(-997553355)), null);
        this.ExecuteCommand(StringFormatter.FormatOneItem(StringResolver.GetString(-997553387)), null);

        // First group of statements.
        string firstName = StringResolver.GetString(-997516320);
        string firstColumn = StringResolver.GetString(-997500219);
        this.ExecuteCommand(StringFormatter.FormatTwoValues(firstName, StringResolver.GetString(-997553173)), null);
        this.ExecuteCommand(StringFormatter.FormatThreeValues(firstName, StringResolver.GetString(-997553215), firstColumn), null);
        this.ExecuteCommand(StringFormatter.JoinWithPrefix(StringResolver.GetString(-997553248), firstName, new[] { firstColumn }), null);
        // The fourth argument uses the same key that is later resolved into sharedColumn, so the
        // first group already refers to that column.
        this.ExecuteCommand(StringFormatter.FormatFiveValues(firstName, firstColumn, StringResolver.GetString(-997553274), StringResolver.GetString(-997508025), StringResolver.GetString(-997554084)), null);
        this.ExecuteCommand(StringFormatter.FormatOneItem(StringResolver.GetString(-997554090)), null);

        // Second group of statements.
        string secondName = StringResolver.GetString(-997517233);
        // The second and third groups both use this column, in their three-value, join and
        // five-value steps.
        string sharedColumn = StringResolver.GetString(-997508025);
        this.ExecuteCommand(StringFormatter.FormatTwoValues(secondName, StringResolver.GetString(-997554132)), null);
        this.ExecuteCommand(StringFormatter.FormatThreeValues(secondName, StringResolver.GetString(-997554174), sharedColumn), null);
        this.ExecuteCommand(StringFormatter.JoinWithPrefix(StringResolver.GetString(-997553940), secondName, new[] { sharedColumn }), null);
        // sharedColumn fills both column positions here, where the first group passed firstColumn
        // and the shared column.
        this.ExecuteCommand(StringFormatter.FormatFiveValues(secondName, sharedColumn, StringResolver.GetString(-997553982), sharedColumn, StringResolver.GetString(-997554084)), null);
        this.ExecuteCommand(StringFormatter.FormatOneItem(StringResolver.GetString(-997554024)), null);

        // Third group of statements.
        string thirdName = StringResolver.GetString(-997505640);
        this.ExecuteCommand(StringFormatter.FormatTwoValues(thirdName, StringResolver.GetString(-997553794)), null);
        this.ExecuteCommand(StringFormatter.FormatThreeValues(thirdName, StringResolver.GetString(-997554174), sharedColumn), null);
        this.ExecuteCommand(StringFormatter.JoinWithPrefix(StringResolver.GetString(-997553836), thirdName, new[] { sharedColumn }), null);
        this.ExecuteCommand(StringFormatter.FormatFiveValues(thirdName, sharedColumn, StringResolver.GetString(-997553878), sharedColumn, StringResolver.GetString(-997554084)), null);
        this.ExecuteCommand(StringFormatter.FormatOneValue(StringResolver.GetString(-997554174)), null);

        // Dapper reads the public properties of the parameter object, so this tuple binds as
        // parameters named Item1 and Item2.
        var row = new System.Tuple<string, string>(StringResolver.GetString(-997553778), StringResolver.GetString(-997552566));
        // Runs inside the migration's transaction, so it commits or rolls back together with the
        // commands above.
        this.GetConnection().Execute(StringResolver.GetString(-997553920), row, this.GetTransaction());
    }

    protected override void ExecuteDown()
    {
    }
}
