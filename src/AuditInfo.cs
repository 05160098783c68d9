/*
 * Holds an immutable audit record: title, creation time and the name of the user.
 */
using System;

public sealed class AuditInfo
{
    public AuditInfo(string name, DateTime createdOn, string user)
    {
        Title = name;
        CreatedOnDateTime = createdOn;
        UserName = user;
    }

    public string Title { get; }
    public DateTime CreatedOnDateTime { get; }
    public string UserName { get; }
}
