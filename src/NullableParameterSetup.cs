/// <summary>
/// On upgrade, calls ExecuteCommand with a null int for three tables: FormulaObject,
/// DefaultContextStore and DefaultPerformanceReport. Downgrade does nothing.
/// </summary>
[VersionInfo(201703231702L, null)]
public sealed class NullableParameterSetup : MigrationBase
{
	#region The Methods

	protected override void ExecuteUp()
	{
		this.ExecuteCommand("FormulaObject", default(int?));
		this.ExecuteCommand("DefaultContextStore", default(int?));
		this.ExecuteCommand("DefaultPerformanceReport", default(int?));
	}

	protected override void ExecuteDown()
	{
	}

	#endregion The Methods
}
