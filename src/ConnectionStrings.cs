/*
 * Rebuilds a connection string after setting two named parts to one shared value with DevExpress
 * XPO's ConnectionStringParser; the string overload parses first and then calls the parser
 * overload.
 */
using System;

public sealed class ConnectionStrings
{
    public static string Normalize(string connectionString)
    {
        return ConnectionStrings.Normalize(new DevExpress.Xpo.DB.Helpers.ConnectionStringParser(connectionString));
    }

    public static string Normalize(DevExpress.Xpo.DB.Helpers.ConnectionStringParser parser)
    {
        parser.UpdatePartByName(StringResolver.GetString(-997604632), StringResolver.GetString(-997604647));
        parser.UpdatePartByName(StringResolver.GetString(-997604659), StringResolver.GetString(-997604647));
        return parser.GetConnectionString();
    }
}
