/*
 * Builds a display name for the running operating system from the major and minor numbers of
 * Environment.OSVersion. Each known pair selects its own resolved format string, which is filled
 * with the service pack, an architecture label and the full version. Any other pair falls through
 * to a generic format that omits the service pack.
 */
using System;

public static class WindowsVersionInfo
{
        public static string GetOperatingSystemName()
        {
            var osVersion = System.Environment.OSVersion.Version;
      string architecture;

      try
        {
            // If reading Is64BitOperatingSystem throws, a third label is used instead, so the
            // method still returns a string.
            architecture = System.Environment.Is64BitOperatingSystem ? StringResolver.GetString(-997508937) : StringResolver.GetString(-997508973);
        }
        catch (Exception)
        {
            architecture = StringResolver.GetString(-997606269);
        }
      // For example, version 6.1 enters case 6 and returns the minor-1 format, while 5.3 breaks
      // out to the generic format.
      switch (osVersion.Major)
        {
            case 5:
                switch (osVersion.Minor)
                {
                    case 0:
                        // The format arguments are passed in the order service pack, architecture,
                        // full version.
                        return string.Format(StringResolver.GetString(-997606047), System.Environment.OSVersion.ServicePack, architecture, osVersion);
                    case 1:
                        return string.Format(StringResolver.GetString(-997606074), System.Environment.OSVersion.ServicePack, architecture, osVersion);
                    case 2:
                        return string.Format(StringResolver.GetString(-997606115), System.Environment.OSVersion.ServicePack, architecture, osVersion);
                }
                break;
            case 6:
                switch (osVersion.Minor)
                {
                    case 0:
                        return string.Format(StringResolver.GetString(-997605951), System.Environment.OSVersion.ServicePack, architecture, osVersion);
                    case 1:
                        return string.Format(StringResolver.GetString(-997605987), System.Environment.OSVersion.ServicePack, architecture, osVersion);
                    case 2:
                        return string.Format(StringResolver.GetString(-997604747), System.Environment.OSVersion.ServicePack, architecture, osVersion);
                }
                break;
            case 10:
                // Under major 10, only minor 0 has its own format.
                if (osVersion.Minor == 0)
                {
                    return string.Format(StringResolver.GetString(-997604787), System.Environment.OSVersion.ServicePack, architecture, osVersion);
                }
                break;
        }
        // Fallback for any unmatched pair, such as 10.1 or 7.0; it passes only the architecture
        // and the version.
        return string.Format(StringResolver.GetString(-997604842), architecture, osVersion);
    }
}
