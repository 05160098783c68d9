using System;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class ManifestResourceProvider
{
	private static FieldTable fieldTable;

	/// <summary>
	/// Each thread caches its own stream, so concurrent callers never share a read position.
	/// </summary>
	[ThreadStatic]
	private static Stream resourceStream;

	/// <summary>
	/// Synchronized so that two threads cannot each create a FieldTable. Every engine shares the
	/// same table, while a new interpreter is returned on each call.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public static IlInterpreter GetEngine()
	{
		if (ManifestResourceProvider.fieldTable != null)
		{
			return new IlInterpreter(ManifestResourceProvider.fieldTable);
		}
		ManifestResourceProvider.fieldTable = new FieldTable();
		return new IlInterpreter(ManifestResourceProvider.fieldTable);
	}

	public static Stream GetResourceStream()
	{
		if (ManifestResourceProvider.resourceStream != null)
		{
			return ManifestResourceProvider.resourceStream;
		}
		// Returns null if the resource is absent, and callers then fail inside Execute.
		ManifestResourceProvider.resourceStream = typeof(ManifestResourceProvider).Assembly.GetManifestResourceStream("6622307101b44ab99185df3a5b258630");
		return ManifestResourceProvider.resourceStream;
	}
}
