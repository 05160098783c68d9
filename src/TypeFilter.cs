using System;
using PortfolioManager.DataFeed.Core.Plugin;
using PortfolioManager.DataFeed.Core.Plugin.Setting;
using PortfolioManager.DatabaseModel;

/// <summary>
/// Tells which types are offered as data feed plug-ins: constructible DataFeedBase types with the
/// static metadata PluginReflection reads and the static settings factory it calls.
/// </summary>
public sealed class TypeFilter
{
    private static readonly TypeFilter DefaultFilter = new TypeFilter();

    private readonly TypeMatcher matcher;

    private TypeFilter()
    {
        // The member names are the ones PluginReflection reads, with the types it casts them to.
        matcher = new TypeMatcher(true);
        matcher.AddRequiredType(typeof(DataFeedBase));
        matcher.AddPlainRule(false, StringResolver.GetString(-997511643), typeof(string));
        matcher.AddPlainRule(false, StringResolver.GetString(-997511652), typeof(string));
        matcher.AddPlainRule(false, StringResolver.GetString(-997511671), typeof(string));
        matcher.AddPlainRule(false, StringResolver.GetString(-997511673), typeof(string));
        matcher.AddPlainRule(false, StringResolver.GetString(-997511452), typeof(ExactDataFeedType));
        matcher.AddPlainRule(false, StringResolver.GetString(-997511476), typeof(DataFeedDataType));
        matcher.AddPlainRule(false, StringResolver.GetString(-997511499), typeof(ExecutionMode));
        matcher.AddConstructedRule(false, StringResolver.GetString(-997511438), typeof(IDataFeedSettings), Type.EmptyTypes);
    }

    public static TypeFilter Default()
    {
        return DefaultFilter;
    }

    public bool Matches(Type type)
    {
        return matcher.IsAllowed(type);
    }
}
