/*
 * Reads public static members of an entity type by names taken from the database model's
 * constants. Members inherited from base types are found as well. The settings lookup turns any
 * failure into an empty optional. The three string readers let a missing property or a non-string
 * value surface as an exception.
 */
using System;
using System.Reflection;
using PortfolioManager.ObjectSetting;

public sealed class StaticPropertyReader
{
    /// <summary>
    /// FlattenHierarchy makes public static members declared on base types visible through the
    /// derived type.
    /// </summary>
    private static readonly BindingFlags BindingFlags = System.Reflection.BindingFlags.Static
                                                      | System.Reflection.BindingFlags.Public
                                                      | System.Reflection.BindingFlags.FlattenHierarchy;

    public static OptionalValue<IObjectSettings> GetObjectSettings(Type type)
    {
        try
        {
            // Any exception from the reflective call or the cast lands in the catch and yields an
            // empty result, not an exception.
            var objectSetting = ResultFactory.Success((IObjectSettings)type.InvokeMember(PortfolioManager.DatabaseModel.Constants.MemberNames.ObjectSettingPropertyName,
                BindingFlags, null, null, null));

            return objectSetting;
        }
        catch (Exception)
        {
            return ResultFactory.Empty();
        }
    }

    public static string ReadId(Type type)
    {
        return (string)type.GetProperty(PortfolioManager.DatabaseModel.Constants.MemberNames.EntityNumberPropertyName,
                 BindingFlags).GetValue(null, null);
    }

    public static string ReadName(Type type)
    {
        return (string)type.GetProperty(PortfolioManager.DatabaseModel.Constants.MemberNames.EntityNamePropertyName,
                 BindingFlags).GetValue(null, null);
    }

    /// <summary>
    /// Returns the value of the property named by EntityDescriptionPropertyName.
    /// </summary>
    public static string ReadVersion(Type type)
    {
        return (string)type.GetProperty(PortfolioManager.DatabaseModel.Constants.MemberNames.EntityDescriptionPropertyName,
                 BindingFlags).GetValue(null, null);
    }
}
