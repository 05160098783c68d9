/// <summary>
/// Name of the rule set that the validators of the program ask for (ValidatorBase.ValidateAndCollect
/// callers); rule classes that must run through them put their rules under it.
/// </summary>
public static class SwitchableRules
{
    public static string RuleSetBasicRequirements => StringResolver.GetString(-997508982);
}
