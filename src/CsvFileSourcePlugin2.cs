using PortfolioManager.ImportTransaction.Core.Plugin;
using System;
using System.IO;
using System.Threading;

public sealed class CsvFileSourcePlugin2 : ICsvSourcePlugin
{
	private readonly string _filePath;

	public CsvFileSourcePlugin2(string filePath)
	{
		_filePath = filePath;
	}

	/// <summary>
	/// Reads the whole file at once; the token and progress callback are not used.
	/// </summary>
	public EvaluationResult<string> GetCsvText(CancellationToken cancellationToken, Action<string> progressCallback)
	{
		if (File.Exists(_filePath))
		{
			return EvaluationResultFactory.Wrap(File.ReadAllText(_filePath));
		}
		else
		{
			// The failure message ends with the path that was not found.
			var failure = new Failure(StringResolver.GetString(-997494421) + _filePath);

			return failure;
		}
	}
}
