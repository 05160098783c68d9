namespace PortfolioManager.DatabaseModel
{
    /// <summary>
    /// Names of the rule sets the model validators define; the insert/update set is the one the
    /// trade validators (e.g. LeverageValidator) and their callers name by the string table.
    /// </summary>
    public static class DefaultRuleSets
    {
        public static string InsertUpdateRuleSet => StringResolver.GetString(-997508982);
    }
}
