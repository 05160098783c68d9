/// <summary>
/// Builds a FormulaEngine configured for strict mode, with statement and recursion-depth limits
/// read from developer formula settings.
/// </summary>
public static class FormulaLimitsProvider
{
	public static FormulaEngine CreateLimitsAction()
	{
		return new FormulaEngine(context =>
		{
			context.EnableStrictMode();
			context.SetMaxStatements(AppSettingsStore.Instance.DeveloperFormulaSettings.MaxStatements);
			context.SetMaxRecursionDepth(AppSettingsStore.Instance.DeveloperFormulaSettings.MaxRecursionDepth);
		});
	}
}
