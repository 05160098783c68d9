using System.Diagnostics;
using System.CodeDom.Compiler;
using System.Resources;
using System.Globalization;

/// <summary>
/// Strongly-typed and parameterized string resources.
/// </summary>
[GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[DebuggerNonUserCodeAttribute()]
internal sealed class Resources2
{
    private static ResourceManager resourceManager;

    private static CultureInfo resourceCulture;

    /// <summary>
    /// Returns the cached ResourceManager instance used by this class.
    /// </summary>
    public static ResourceManager GetResourceManager()
    {
        if ((resourceManager == null))
        {
            ResourceManager temp = new ResourceManager(StringResolver.GetString(-997473789)
                , typeof(Resources2).Assembly);
            resourceManager = temp;
        }

        return resourceManager;
    }

    /// <summary>
    /// Overrides the current thread's CurrentUICulture property for all
    /// resource lookups using this strongly typed resource class.
    /// </summary>
    public static CultureInfo GetResourceCulture()
    {
        return resourceCulture;
    }

    /// <summary>
    /// Overrides the current thread's CurrentUICulture property for all
    /// resource lookups using this strongly typed resource class.
    /// </summary>
    public static void SetResourceCulture(CultureInfo value)
    {
        resourceCulture = value;
    }

    public static string LocalizedText01()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997473540), resourceCulture);
    }

    public static string LocalizedText02()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997473571), resourceCulture);
    }

    public static string LocalizedText03()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997473604), resourceCulture);
    }

    public static string LocalizedText04()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997473617), resourceCulture);
    }

    public static string LocalizedText05()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997473651), resourceCulture);
    }

    public static string LocalizedText06()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997473425), resourceCulture);
    }

    public static string LocalizedText07()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997473469), resourceCulture);
    }

    public static string LocalizedText08()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997473494), resourceCulture);
    }

    public static string LocalizedText09()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997473519), resourceCulture);
    }

    public static string LocalizedText10()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997473531), resourceCulture);
    }

    public static string LocalizedText11()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997473301), resourceCulture);
    }

    public static string LocalizedText12()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997473323), resourceCulture);
    }

    public static string LocalizedText13()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997473347), resourceCulture);
    }

    public static string LocalizedText14()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997473369), resourceCulture);
    }

    public static string LocalizedText15()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997473402), resourceCulture);
    }

    public static string LocalizedText16()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997474194), resourceCulture);
    }

    public static string LocalizedText17()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997474218), resourceCulture);
    }

    public static string LocalizedText18()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997474245), resourceCulture);
    }

    public static string LocalizedText19()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997474258), resourceCulture);
    }

    public static string LocalizedText20()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997474284), resourceCulture);
    }

    public static string LocalizedText21()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997474051), resourceCulture);
    }

    public static string LocalizedText22()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997474086), resourceCulture);
    }

    public static string LocalizedText23()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997474108), resourceCulture);
    }

    public static string LocalizedText24()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997474142), resourceCulture);
    }

    public static string LocalizedText25()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997474174), resourceCulture);
    }

    public static string LocalizedText26()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997473930), resourceCulture);
    }

    public static string LocalizedText27()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997473961), resourceCulture);
    }

    public static string LocalizedText28()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997473998), resourceCulture);
    }

    public static string LocalizedText29()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997474023), resourceCulture);
    }

    public static string LocalizedText30()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997473795), resourceCulture);
    }

    public static string LocalizedText31()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997473827), resourceCulture);
    }

    public static string LocalizedText32()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997473851), resourceCulture);
    }

    public static string LocalizedText33()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997473873), resourceCulture);
    }

    public static string LocalizedText34()
    {
        return GetResourceManager().GetString(StringResolver.GetString(-997473901), resourceCulture);
    }
}
