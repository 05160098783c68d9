using System;

public sealed class ObjectReferenceException : Exception
{
	/// <summary>
	/// Builds a message from the ticker object's Oid.
	/// </summary>
	static string FormatMessage(TickerObjectId a)
	{
		return string.Format(StringResolver.GetString(-997606374), a.Oid);
	}

	static string FormatMessage(string a, string b)
	{
		return string.Format(StringResolver.GetString(-997606150), a, b);
	}
}
