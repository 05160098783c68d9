using PortfolioManager.ImportTransaction.Core.Plugin;
using System;
using System.IO;
using System.Threading;

/// <summary>
/// Source of the import wizard's script type: the script file is run by the formula engine, as a
/// column's preprocessing code is, and the text it returns is the CSV data.
/// </summary>
public sealed class CsvFileSourcePlugin : ICsvSourcePlugin
{
	private readonly string _scriptPath;

	public CsvFileSourcePlugin(string scriptPath)
	{
		_scriptPath = scriptPath;
	}

	public EvaluationResult<string> GetCsvText(CancellationToken cancellationToken, Action<string> progressCallback)
	{
		return RequestHelper.QueryString(FormulaLimitsProvider.CreateLimitsAction(), File.ReadAllText(_scriptPath));
	}
}
