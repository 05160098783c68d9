/// <summary>
/// A migration whose upgrade runs three commands, each built from three resolved strings and given
/// a null integer argument. The downgrade does nothing, so rolling back leaves these changes in
/// place.
/// </summary>
[VersionInfo(201704041509L, null)]
public sealed class NullableIntegerSetter : MigrationBase
{
	protected override void ExecuteUp()
	{
		this.ExecuteCommand(StringFormatter.FormatThreeLabels(StringResolver.GetString(-997549396), StringResolver.GetString(-997505462), StringResolver.GetString(-997550222)), (int?)null);
		this.ExecuteCommand(StringFormatter.FormatThreeLabels(StringResolver.GetString(-997549396), StringResolver.GetString(-997505485), StringResolver.GetString(-997552619)), (int?)null);
		this.ExecuteCommand(StringFormatter.FormatThreeLabels(StringResolver.GetString(-997549396), StringResolver.GetString(-997505519), StringResolver.GetString(-997552619)), (int?)null);
	}

	protected override void ExecuteDown()
	{
	}
}
