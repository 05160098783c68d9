/// <summary>
/// Holds two process-wide switches.
/// </summary>
internal sealed class FeatureFlags
{
    /// <summary>
    /// Both flags are static fields that start out false and are read and written without any lock.
    /// </summary>
    private static bool firstFlag;
    private static bool secondFlag;

    public static bool GetFirstFlag() => firstFlag;

    public static void SetFirstFlag(bool value)
    {
        firstFlag = value;
    }

    public static bool GetSecondFlag() => secondFlag;

    public static void SetSecondFlag(bool value)
    {
        secondFlag = value;
    }
}
