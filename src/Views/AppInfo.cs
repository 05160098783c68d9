/*
 * Holds fixed application text plus two values read once in the static constructor: the entry
 * assembly's version string and a log file path under a Data folder beside the base directory.
 */
using System.IO;
using System.Reflection;

namespace Views
{
    /// <summary>
    /// Contains static application information
    /// </summary>
    public static class AppInfo
    {
        public const string ApplicationTitle = "Stock Portfolio Organizer (Beta)";

        public const string Copyright = "© 2016 Dana Holt";

        private static readonly string VersionString;

        public static string VersionStringGet
        {
             get
             {
                 return VersionString;
             }
        }

        private static readonly string DataFilePath;

        static AppInfo()
        {
            VersionString = Assembly.GetEntryAssembly().GetName().Version.ToString();
            // For a base directory C:\App\ the result is C:\App\Data\PortfolioManager.log; the
            // folder is not created here.
            DataFilePath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Data", "PortfolioManager.log");
        }

        public static string GetDataFilePath()
        {
            return DataFilePath;
        }
    }
}
