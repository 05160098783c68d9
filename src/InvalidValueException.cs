/*
 * Exception that carries a numeric exit code, both put into its message and kept for GetCode.
 */
using System;

internal sealed class InvalidValueException : PluginLoadException
{
    readonly private Int64 exitCode;

    public InvalidValueException(Int64 exitCode)
        : base(String.Format("Process trapped an error: '{0}'", exitCode))
    {
        this.exitCode = exitCode;
    }

    public Int64 GetCode()
    {
        return this.exitCode;
    }
}
