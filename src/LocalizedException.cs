/*
 * Abstract serializable exception base whose private helper formats a message by attaching three
 * labelled pairs: the enum code's type name, that code's display text and the caller's details.
 */
using System;

[Serializable]
internal abstract class LocalizedException : Exception
{
	private static string FormatMessage(string message, Enum code, string details)
	{
		Tuple<string, string>[] pairs = new Tuple<string, string>[3];
		pairs[0] = new Tuple<string, string>(StringResolver.GetString(-997501212), code.GetType().ToString());
		string displayKey = StringResolver.GetString(-997651200);
		// The display text is looked up from the enum value itself, not its type.
		EnumDisplayInfo display = EnumDisplayCache.GetEnumDisplay(code);
		pairs[1] = new Tuple<string, string>(displayKey, display.Display);
		pairs[2] = new Tuple<string, string>(StringResolver.GetString(-997650957), details);
		return ErrorReportBuilder.FormatMessageWithPairs(message, pairs);
	}
}
