/*
 * Stores a user name and password fixed at construction; the password is exposed only through a
 * method.
 */
using System.Windows;

public sealed class Credentials
{
    private readonly string userName;

    private readonly string password;

    public Credentials(string userName, string password)
    {
        this.userName = userName;
        this.password = password;
    }

    public string UserName { get { return userName; } }

    public string GetPassword()
    {
        return password;
    }
}
