/*
 * Carries a reload request type and its string array as read-only event data; the array is stored
 * and returned as given, without copying.
 */
using System;
using Views;

public sealed class MessageEventArgs :
    EventArgs
{
    private readonly ReloadRequestType message;
    private readonly string[] data;

    public MessageEventArgs(ReloadRequestType message, string[] data)
    {
        this.message = message;
        this.data = data;
    }

    public ReloadRequestType Message { get { return message; } }
    public string[] Data { get { return data; } }
}
