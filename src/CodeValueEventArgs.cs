using System;

/// <summary>
/// Event data holding a code and a message
/// </summary>
public sealed class CodeValueEventArgs : EventArgs
{
    /// <summary>
    /// Both values are fixed at construction; Message may be null.
    /// </summary>
    private readonly int m_Code;
    private readonly string m_Message;

    /// <summary>
    /// Initializes
    /// </summary>
    public CodeValueEventArgs(int Code, string Message)
    {
        m_Code = Code;
        m_Message = Message;
    }

    /// <summary>
    /// The code
    /// </summary>
    public int Code()
    {
        return m_Code;
    }

    /// <summary>
    /// The message
    /// </summary>
    public string Message()
    {
        return m_Message;
    }
}
