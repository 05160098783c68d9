/*
 * Reads a plugin type's metadata through reflection on its public static members. Each reader
 * fetches a static property whose name comes from StringResolver and casts its value to the
 * expected type. CreateSettings instead invokes a static method to obtain the settings object.
 */
using PortfolioManager.DataFeed.Core.Plugin;
using PortfolioManager.DataFeed.Core.Plugin.Setting;
using PortfolioManager.DatabaseModel;
using System;
using System.Reflection;

public sealed class PluginReflection
{
    /// <summary>
    /// FlattenHierarchy lets public static members declared on a base class be found through the
    /// derived plugin type.
    /// </summary>
    private static readonly BindingFlags _BIND_FLAGS = BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy;
    public static IDataFeedSettings CreateSettings(Type clazz) {
        // The target and the argument list are both null, since the member is static and called
        // without arguments. A result that is not an IDataFeedSettings fails the cast.
        return (IDataFeedSettings)clazz.InvokeMember(StringResolver.GetString(-997511438), _BIND_FLAGS |  BindingFlags.InvokeMethod, null, null, null);
    }

    public static string ReadId(Type clazz) {
        // GetProperty returns null when no matching public static property exists, and the
        // GetValue call then throws. A value of another type fails the cast.
        return (string)clazz.GetProperty(StringResolver.GetString(-997511643), _BIND_FLAGS).GetValue(null, null);
    }

    public static string ReadName(Type clazz) {
        return (string)clazz.GetProperty(StringResolver.GetString(-997511652), _BIND_FLAGS).GetValue(null, null);
    }

    public static string ReadVersion(Type clazz) {
        return (string)clazz.GetProperty(StringResolver.GetString(-997511671), _BIND_FLAGS).GetValue(null, null);
    }

    public static string ReadAuthor(Type clazz) {
        return (string)clazz.GetProperty(StringResolver.GetString(-997511673), _BIND_FLAGS).GetValue(null, null);
    }

    public static ExactDataFeedType ReadFeedType(Type clazz) {
        return (ExactDataFeedType)clazz.GetProperty(StringResolver.GetString(-997511452), _BIND_FLAGS).GetValue(null, null);
    }

    public static DataFeedDataType ReadDataType(Type clazz) {
        return (DataFeedDataType)clazz.GetProperty(StringResolver.GetString(-997511476), _BIND_FLAGS).GetValue(null, null);
    }

    public static ExecutionMode ReadPluginType(Type clazz) {
        return (ExecutionMode)clazz.GetProperty(StringResolver.GetString(-997511499), _BIND_FLAGS).GetValue(null, null);
    }
}
