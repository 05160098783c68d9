/*
 * Builds one shared TypeMatcher once, in the static constructor, and GetMetadata returns that same
 * instance. It adds three plain string-typed rules, one constructed rule for CreateObjectSettings
 * that yields IObjectSettings with no parameter types, and marks ICsvSourcePlugin as required.
 */
using System;
using PortfolioManager.ImportTransaction.Core.Plugin;
using PortfolioManager.ObjectSetting;

public static class PersistenceConfig
{
    private static readonly TypeMatcher ObjectFactoryRegistration;

    static PersistenceConfig() {
        ObjectFactoryRegistration = new TypeMatcher(true);

        ObjectFactoryRegistration.AddPlainRule(false, StringResolver.GetString(-997511643), typeof(System.String));
        ObjectFactoryRegistration.AddPlainRule(false, "Name", typeof(System.String));
        ObjectFactoryRegistration.AddPlainRule(false, "OsVersion", typeof(System.String));

        ObjectFactoryRegistration.AddConstructedRule(true, "CreateObjectSettings", typeof(IObjectSettings), Array.Empty<Type>());

        ObjectFactoryRegistration.AddRequiredType(typeof(ICsvSourcePlugin));
     }

    public static TypeMatcher GetMetadata() {
        return ObjectFactoryRegistration;
    }
}
