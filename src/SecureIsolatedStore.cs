using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;

internal sealed class SecureIsolatedStore : LicenseBase
{
	private bool isLoaded;

	private TripleDESCryptoServiceProvider tripleDes;

	private IsolatedStorageFile storageFile;

	private static byte[] storedKey;

	private static byte[] storedVector;

	public SecureIsolatedStore(string name, bool system)
		: base(name, system)
	{
	}

	/// <summary>
	/// Runs once before any other member of this type is used.
	/// </summary>
	static SecureIsolatedStore()
	{
		ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "JiK$]OcYci", null);
	}

	/// <summary>
	/// The three ref values go in through the array and come back out of it afterwards.
	/// </summary>
	private static void ReadState(TripleDESCryptoServiceProvider provider, IsolatedStorageFile store, string fileName, ref DateTime firstDate, ref DateTime lastDate, ref int count)
	{
		object[] array = new object[]
		{
			provider,
			store,
			fileName,
			firstDate,
			lastDate,
			count
		};
		IlInterpreter interpreter = ManifestResourceProvider.GetEngine();
		Stream stream = ManifestResourceProvider.GetResourceStream();
		try
		{
			interpreter.Execute(stream, "<]QG2OcYci", array);
		}
		finally
		{
			firstDate = (DateTime)array[3];
			lastDate = (DateTime)array[4];
			count = (int)array[5];
		}
	}

	/// <summary>
	/// Only passes values in; nothing is read back from the array.
	/// </summary>
	private static void WriteState(TripleDESCryptoServiceProvider provider, IsolatedStorageFile store, string fileName, DateTime firstDate, DateTime lastDate, int count)
	{
		object[] array = new object[]
		{
			provider,
			store,
			fileName,
			firstDate,
			lastDate,
			count
		};
		ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "+?PjSOcYci", array);
	}

	/// <summary>
	/// Each override passes this instance first so the embedded routine can reach its fields.
	/// </summary>
	protected override void Apply(string value)
	{
		object[] array = new object[]
		{
			this,
			value
		};
		ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "n33,'OcYci", array);
	}

	protected override void EnsureReady()
	{
		object[] array = new object[]
		{
			this
		};
		ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "4scJ[OcYci", array);
	}

	protected override void OnStateChanged(bool state)
	{
		object[] array = new object[]
		{
			this,
			state
		};
		ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "X!X*tOcYci", array);
	}

	/// <summary>
	/// Only text and flag are returned; input and option are read-only.
	/// </summary>
	private static void ResolveValue(ref string text, ref bool flag, string input, bool option)
	{
		object[] array = new object[]
		{
			text,
			flag,
			input,
			option
		};
		IlInterpreter interpreter = ManifestResourceProvider.GetEngine();
		Stream stream = ManifestResourceProvider.GetResourceStream();
		try
		{
			interpreter.Execute(stream, "O\"uudOcYci", array);
		}
		finally
		{
			text = (string)array[0];
			flag = (bool)array[1];
		}
	}

	private void Save(string text, bool flag)
	{
		object[] array = new object[]
		{
			this,
			text,
			flag
		};
		ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "F>K2JOcYci", array);
	}

	/// <summary>
	/// Writes text and both flags back to the caller, even when the routine throws.
	/// </summary>
	private static void ParseValue(ref string text, ref bool firstFlag, ref bool secondFlag, string input)
	{
		object[] array = new object[]
		{
			text,
			firstFlag,
			secondFlag,
			input
		};
		IlInterpreter interpreter = ManifestResourceProvider.GetEngine();
		Stream stream = ManifestResourceProvider.GetResourceStream();
		try
		{
			interpreter.Execute(stream, "2a*FlOcYci", array);
		}
		finally
		{
			text = (string)array[0];
			firstFlag = (bool)array[1];
			secondFlag = (bool)array[2];
		}
	}

	private void Save()
	{
		object[] array = new object[]
		{
			this
		};
		ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "[Q]tBOcYci", array);
	}
}
