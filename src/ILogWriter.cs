/*
 * Logger contract in which every level's method takes the message plus a member name, file path
 * and line number; one LogError overload also takes an Exception.
 */
using System;

public interface ILogWriter {
	void LogInfo(string message, string memberName, string filePath, int lineNumber);

	void LogWarning(string message, string memberName, string filePath, int lineNumber);

	void LogError(string message, string memberName, string filePath, int lineNumber);

	void LogError(string message, Exception exception, string memberName, string filePath, int lineNumber);
}
