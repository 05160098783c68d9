/*
 * Every method except the constructor forwards its work to the engine returned by
 * ManifestResourceProvider.GetEngine. It passes the resource stream, a fixed string identifier and
 * its arguments boxed into an object array. Instance methods put this in the first slot. Methods
 * with results cast the object returned by Invoke back to the declared type. Methods with ref
 * parameters copy the leading array slots back into those parameters after Execute returns.
 */
using System.IO;

public sealed class SerializedProxy : ResourceLicenseProvider
{
	public SerializedProxy(DocumentSettings settings, string text, bool allowExceptions)
		: base(settings, text, allowExceptions)
	{
	}

	/// <summary>
	/// The engine's result is cast to string, so a null result passes through, but any other
	/// non-string type throws InvalidCastException.
	/// </summary>
	public override string GetLicenseText()
	{
		object[] array = new object[1]
		{
			this
		};
		return (string)ManifestResourceProvider.GetEngine().Invoke(ManifestResourceProvider.GetResourceStream(), "SRe\"OOcYci", array);
	}

	private static string ComputeChecksum(Crc32Hasher hasher, string value)
	{
		object[] array = new object[2]
		{
			hasher,
			value
		};
		return (string)ManifestResourceProvider.GetEngine().Invoke(ManifestResourceProvider.GetResourceStream(), "\\7LqkOcYci", array);
	}

	/// <summary>
	/// The engine's result is cast to BlockBuffer, which throws if the engine returns some other
	/// type.
	/// </summary>
	public override BlockBuffer LookupLicenseKey(string key)
	{
		object[] array = new object[2]
		{
			this,
			key
		};
		return (BlockBuffer)ManifestResourceProvider.GetEngine().Invoke(ManifestResourceProvider.GetResourceStream(), "$>,QhOcYci", array);
	}

	/// <summary>
	/// Slots 0 to 2 carry the current ref values in and out, and slots 3 to 5 carry the replacement
	/// values in only. Only the first three are written back.
	/// </summary>
	private static void ExchangeSettings(ref DocumentSettings settings, ref string text, ref bool flag, DocumentSettings newSettings, string newText, bool newFlag)
	{
		object[] array = new object[6] { settings, text, flag, newSettings, newText, newFlag };
		IlInterpreter interpreter = ManifestResourceProvider.GetEngine();
		Stream stream = ManifestResourceProvider.GetResourceStream();
		try
		{
			interpreter.Execute(stream, ";0\\@lOcYci", array);
		}
		finally
		{
			settings = (DocumentSettings)array[0];
			text = (string)array[1];
			flag = (bool)array[2];
		}
	}

	private void Prepare()
	{
		object[] array = new object[1] { this };
		ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "g3JsLOcYci", array);
	}

	/// <summary>
	/// This is the two-value form of the same pattern: slots 0 and 1 are read back, and slots 2 and
	/// 3 are inputs only.
	/// </summary>
	private static void ExchangeSettings(ref DocumentSettings settings, ref string text, DocumentSettings newSettings, string newText)
	{
		object[] array = new object[4] { settings, text, newSettings, newText };
		IlInterpreter interpreter = ManifestResourceProvider.GetEngine();
		Stream stream = ManifestResourceProvider.GetResourceStream();
		try
		{
			interpreter.Execute(stream, "k'<5XOcYci", array);
		}
		finally
		{
			settings = (DocumentSettings)array[0];
			text = (string)array[1];
		}
	}

	private void Refresh()
	{
		object[] array = new object[1] { this };
		ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "6[=r_OcYci", array);
	}

	/// <summary>
	/// The layout matches the six-slot ExchangeSettings, with two strings in the first two slots
	/// and the flag in slot 2, all copied back in finally.
	/// </summary>
	private static void ExchangeValues(ref string first, ref string second, ref bool flag, string newFirst, string newSecond, bool newFlag)
	{
		object[] array = new object[6] { first, second, flag, newFirst, newSecond, newFlag };
		IlInterpreter interpreter = ManifestResourceProvider.GetEngine();
		Stream stream = ManifestResourceProvider.GetResourceStream();
		try
		{
			interpreter.Execute(stream, "BmGu0OcYci", array);
		}
		finally
		{
			first = (string)array[0];
			second = (string)array[1];
			flag = (bool)array[2];
		}
	}

	private void Reload()
	{
		object[] array = new object[1] { this };
		ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "&:0V-OcYci", array);
	}

	/// <summary>
	/// Only slots 0 and 1 are copied back, after Execute returns or throws.
	/// </summary>
	private static void ExchangeValues(ref string first, ref string second, string newFirst, string newSecond)
	{
		object[] array = new object[4] { first, second, newFirst, newSecond };
		IlInterpreter interpreter = ManifestResourceProvider.GetEngine();
		Stream stream = ManifestResourceProvider.GetResourceStream();
		try
		{
			interpreter.Execute(stream, "5'iK[OcYci", array);
		}
		finally
		{
			first = (string)array[0];
			second = (string)array[1];
		}
	}

	private void Release()
	{
		object[] array = new object[1] { this };
		ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "R<t3bOcYci", array);
	}
}
