namespace Views
{
    /// <summary>
    /// The program's working folder, under which the report preview looks for its reports.
    /// </summary>
    internal static class UtilityFunc
    {
        public static string currentDir => System.Environment.CurrentDirectory;
    }
}
