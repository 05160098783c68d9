/*
 * Wraps a CSV source plugin. The constructor asks the info object to create the plugin once, and
 * GetCsvText passes the token and progress callback to it unchanged.
 */
using System;
using System.Threading;
using PortfolioManager.ImportTransaction.Core.Plugin;

public sealed class CsvSourcePluginWrapper : ICsvSourcePlugin
{
	private readonly ICsvSourcePlugin _plugin;

	public CsvSourcePluginWrapper(CsvSourcePluginInfo info)
	{
		_plugin = info.CreateCsvSourcePlugin();
	}

	public EvaluationResult<string> GetCsvText(CancellationToken cancellationToken, Action<string> progressCallback) => _plugin.GetCsvText(cancellationToken, progressCallback);
}
