/*
 * Builds one shared TypeMatcher in the static constructor, which runs before the first GetRegistry
 * call, so every caller gets the same instance. That instance requires IFunction and carries four
 * keyed rules: two mapping to string, one to string[], and one to a Delegate constructed from an
 * IBusinessModelState.
 */
using System;
using PortfolioManager.BusinessModel;
using PortfolioManager.Formula.Core;

public static class FormulaRegistration
{
    private static readonly TypeMatcher Registry;

    static FormulaRegistration()
    {
        Registry = new TypeMatcher(true);
        GetRegistry().AddRequiredType(typeof(IFunction));
        GetRegistry().AddPlainRule(false, StringResolver.GetString(-997511652), typeof(string));
        GetRegistry().AddPlainRule(false, StringResolver.GetString(-997507515), typeof(string));
        GetRegistry().AddPlainRule(false, StringResolver.GetString(-997497098), typeof(string[]));
        GetRegistry().AddConstructedRule(false, StringResolver.GetString(-997497123), typeof(Delegate),
            new[] { typeof(IBusinessModelState) });
    }

    public static TypeMatcher GetRegistry()
    {
        return Registry;
    }
}
