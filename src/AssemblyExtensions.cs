using System;
using System.Reflection;

public static class AssemblyExtensions
{
    public static DateTime GetBuildDate(this Assembly assembly)
    {
        var version = assembly.GetName().Version;
        // The build number counts days since 1 January 2000 and the revision counts half-seconds
        // since midnight, e.g. build 100 with revision 21600 gives 11 April 2000 at 12:00.
        var days = TimeSpan.TicksPerDay * version.Build; // days since 1 January 2000
        var seconds = TimeSpan.TicksPerSecond * version.Revision * 2; // seconds since midnight, (multiply by 2 to get original)
        var timeSpan = new TimeSpan(days + seconds);
        var dateTime = new DateTime(2000, 1, 1).Add(timeSpan);
        var timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(StringResolver.GetString(-997612287));

        // The computed time is taken to be in the resolved time zone and converted to UTC.
        return TimeZoneInfo.ConvertTime(dateTime, timeZoneInfo, TimeZoneInfo.Utc);
    }
}
