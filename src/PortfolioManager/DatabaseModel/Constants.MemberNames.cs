namespace PortfolioManager.DatabaseModel
{
    public static partial class Constants
    {
        /// <summary>
        /// Names of the static members a CSV source plugin type declares (checked by the rules in
        /// PersistenceConfig, read by StaticPropertyReader): its id, name and version strings and
        /// the factory of its object settings.
        /// </summary>
        public static class MemberNames
        {
            public static string EntityNumberPropertyName => StringResolver.GetString(-997511643);

            public const string EntityNamePropertyName = "Name";

            public const string EntityDescriptionPropertyName = "OsVersion";

            public const string ObjectSettingPropertyName = "CreateObjectSettings";
        }
    }
}
