/*
 * Builds a list of plugin descriptors by scanning the executing assembly for types assignable to
 * ICsvSourcePlugin, keeping those the persistence metadata allows, and wrapping each with the
 * shared data context.
 */
using System.Collections.Generic;
using System.Reflection;
using PortfolioManager.ImportTransaction.Core.Plugin;



public sealed class CsvSourcePluginInfoProvider : List<CsvSourcePluginInfo>
{
	public CsvSourcePluginInfoProvider(LazyDataContext dataContext) : base(GetCsvSourcePluginInfoEnumerable(dataContext))
	{
	}

	private static IEnumerable<CsvSourcePluginInfo> GetCsvSourcePluginInfoEnumerable(LazyDataContext dataContext)
	{
		foreach(var currentCsvSourcePluginType in ReflectionHelper.GetAssignableTypes(
			Assembly.GetExecutingAssembly(),
			typeof (ICsvSourcePlugin)))
		{
			// Types the metadata does not allow are skipped without any error.
			if (!PersistenceConfig.GetMetadata().IsAllowed(currentCsvSourcePluginType))
				continue;

			yield return new CsvSourcePluginInfo(dataContext, currentCsvSourcePluginType);
		}
	}
}
