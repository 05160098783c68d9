/*
 * Starts a process for the given file name, wrapped in double quotes.
 */
using System.Diagnostics;

public sealed class ShellLauncher
{
	public static void OpenInShell(string fileName)
	{
		Process.Start($@"""{fileName}""");
	}
}
