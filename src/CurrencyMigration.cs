/// <summary>
/// A migration step whose upgrade runs a command on the KEY_CURRENCY_OBJECTS table with a null
/// argument and whose downgrade does nothing.
/// </summary>
[VersionInfo(201705071900L, null)]
public sealed class CurrencyMigration : MigrationBase
{
	protected override void ExecuteUp()
	{
		var tableName = "KEY_CURRENCY_OBJECTS";
		int? args = null;
		this.ExecuteCommand(tableName, args);
	}

	protected override void ExecuteDown()
	{
	}
}
