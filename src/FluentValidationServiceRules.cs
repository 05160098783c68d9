/// <summary>
/// Names of the rule sets of the validators.
/// </summary>
public static class FluentValidationServiceRules
{
    public static class RuleSets
    {
        public const string Create = nameof(Create);
        public const string Extended = nameof(Extended);
    }
}
