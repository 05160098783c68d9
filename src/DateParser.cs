/*
 * Extracts dates and times of day from free text with regular expressions whose patterns, group
 * names and keywords all come from StringResolver, and returns them as ParseResult values or plain
 * DateTime values. TryParseDateRange finds a date, and TryParseTime finds a time either across the
 * whole string or around a date already found. TryParseCombinedRange joins the two, filling a
 * missing date from GetNow and a missing time with midnight. The public TryParseDateTime methods
 * are thin wrappers that pick one of these paths and hand back only the DateTime. GetNow reads
 * static clock state that SetTimeOverride changes for every caller.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

public static class DateParser
{
    #region dates
    /// <summary>
    /// Read only when UseSystemClock is false; it starts as the clock value at type initialization
    /// until SetTimeOverride replaces it.
    /// </summary>
    private static DateTime _referenceDate = DateTime.Now;
    /// <summary>
    /// Public and static, so setting it back to true restores the live clock for all callers
    /// without clearing _referenceDate.
    /// </summary>
    public static bool UseSystemClock = true;
    /// <summary>
    /// Freezes GetNow at dt for the whole process; GetNow supplies the year for dates written
    /// without one and the day for times found without a date.
    /// </summary>
    public static void SetTimeOverride(DateTime dt)
    {
        _referenceDate = dt;
        UseSystemClock = false;
    }
    public static DateTime GetNow()
    {
        if (UseSystemClock) return DateTime.Now;
        else return _referenceDate;
    }

    public enum DateOrder
    {
        MonthDayYear,
        DayMonthYear
    }

    /// <summary>
    /// Succeeds only when the text holds both a date and a time, as TryParseMatched requires; on
    /// failure o is 1/1/0001 00:00.
    /// </summary>
    public static bool TryParseDateTime(this string data, DateOrder option, out DateTime o)
    {
        ParseResult result;
        if (!data.TryParseMatched(option, out result))
        {
            o = new DateTime(1, 1, 1);
            return false;
        }
        else
        {
            o = result.DateTime;
            return true;
        }
    }

    /// <summary>
    /// Accepts a date alone, a time alone or both; a lone time is placed on today's date from
    /// GetNow and a lone date gets midnight.
    /// </summary>
    public static bool TryParseDateTimeWithTime(this string data, DateOrder option, out DateTime o)
    {
        ParseResult result;
        if (!data.TryParseCombinedRange(option, out result))
        {
            o = new DateTime(1, 1, 1);
            return false;
        }
        else
        {
            o = result.DateTime;
            return true;
        }
    }

    /// <summary>
    /// Reads only a time of day, so the returned DateTime always falls on 1/1/0001 with the parsed
    /// hour, minute and second.
    /// </summary>
    public static bool TryParseDateTimeLoose(this string data, DateOrder option, out DateTime o)
    {
        ParseResult result;
        if (!data.TryParseTimeOfDay(option, out result))
        {
            o = new DateTime(1, 1, 1);
            return false;
        }
        else
        {
            o = result.DateTime;
            return true;
        }
    }

    /// <summary>
    /// Reads only a date; the returned value has a midnight time, and any time in the text is
    /// ignored.
    /// </summary>
    public static bool TryParseDateTimeStrict(this string data, DateOrder option, out DateTime o)
    {
        ParseResult result;
        if (!data.TryParseDateRange(option, out result))
        {
            o = new DateTime(1, 1, 1);
            return false;
        }
        else
        {
            o = result.DateTime;
            return true;
        }
    }

    public static bool TryParseMatched(this string data, DateOrder option, out ParseResult o)
    {
        // The combined parse also succeeds for date-only or time-only text, so both flags are
        // checked; a lone date gives HasTime false, and this returns false with o set to null.
        if (data.TryParseCombinedRange(option, out o) && o.HasDate() && o.HasTime())
            return true;

        o = null;
        return false;
    }

    public static bool TryParseTimeOfDay(this string data, DateOrder option, out ParseResult o)
    {
        // Passing null makes TryParseTime search the whole string rather than the text around a
        // date.
        return data.TryParseTime(option, out o, null);
    }

    public static bool TryParseCombinedRange(this string data, DateOrder option, out ParseResult o)
    {
        o = null;
        ParseResult tdr;
        ParseResult mOffset;
        // A date is looked for first so the time search can be limited to the text after, before
        // or inside that date.
        if (!data.TryParseDateRange(option, out tdr))
        {
            if (!data.TryParseTimeOfDay(option, out mOffset))
                return false;

            // Time-only input takes today's year, month and day from GetNow and keeps the time's
            // offset and match position; the date positions are -1, so HasDate is false.
            var tdrDateTime = new DateTime(GetNow().Year, GetNow().Month, GetNow().Day, mOffset.DateTime.Hour, mOffset.DateTime.Minute, mOffset.DateTime.Second);
            o = new ParseResult(-1, -1, mOffset.SecondIndex(), mOffset.SecondLength(), tdrDateTime, mOffset.Offset());
        }
        else
        {
            if (!data.TryParseTime(option, out mOffset, tdr))
            {
                // Date found but no time: midnight is used with the five-argument constructor, so
                // HasTime is false and Offset() reports 25 hours.
                var tdrDateTime = new DateTime(tdr.DateTime.Year, tdr.DateTime.Month, tdr.DateTime.Day, 0, 0, 0);
                o = new ParseResult(tdr.MatchIndex(), tdr.MatchLength(), -1, -1, tdrDateTime);
            }
            else
            {
                var mDateTime = new DateTime(tdr.DateTime.Year, tdr.DateTime.Month, tdr.DateTime.Day, mOffset.DateTime.Hour, mOffset.DateTime.Minute, mOffset.DateTime.Second);
                // Both found: the calendar part comes from the date match, and the clock part and
                // offset come from the time match, so HasDate and HasTime are both true.
                o = new ParseResult(tdr.MatchIndex(), tdr.MatchLength(), mOffset.SecondIndex(), mOffset.SecondLength(), mDateTime, mOffset.Offset());
            }
        }
        return true;
    }

    private static bool TryParseTime(this string ms, DateOrder option, out ParseResult output, ParseResult existingDr)
    {
        output = null;

        Match m;
        // The same pattern halves are joined around a fragment that depends on option.
        var strAmPm = option == DateOrder.MonthDayYear ? StringResolver.GetString(-997610904) : StringResolver.GetString(-997610939);
        if (existingDr != null && existingDr.MatchIndex() > -1)
        {
            // With a date already located, the text after the date is tried with two patterns,
            // then the text before it, then the date's own span; the first success wins.
            m = Regex.Match(ms.Substring(existingDr.MatchIndex() + existingDr.MatchLength()), StringResolver.GetString(-997610970));
            if (!m.Success)
                m = Regex.Match(ms.Substring(existingDr.MatchIndex() + existingDr.MatchLength()), StringResolver.GetString(-997610645) + strAmPm + StringResolver.GetString(-997610524));
            if (!m.Success)
                m = Regex.Match(ms.Substring(0, existingDr.MatchIndex()), StringResolver.GetString(-997610552) + strAmPm + StringResolver.GetString(-997611430));
            if (!m.Success)
                m = Regex.Match(ms.Substring(existingDr.MatchIndex(), existingDr.MatchLength()), StringResolver.GetString(-997610552) + strAmPm + StringResolver.GetString(-997611430));
        }
        else
        {
            m = Regex.Match(ms, StringResolver.GetString(-997611441));
            if (!m.Success)
                m = Regex.Match(ms, StringResolver.GetString(-997611346) + strAmPm + StringResolver.GetString(-997610524));
        }

        // When a substring is searched, the m.Index and m.Length stored below are positions within
        // that substring.
        if (!m.Success)
            return false;

        int hour = int.Parse(m.Groups[StringResolver.GetString(-997611210)].Value);
        // Hour is range-checked before the marker adjustment, so values 0 to 23 pass here whatever
        // marker follows.
        if (hour < 0 || hour > 23)
            return false;

        int minute = int.Parse(m.Groups[StringResolver.GetString(-997611229)].Value);
        if (minute < 0 || minute > 59)
            return false;

        int second = 0;
        if (!String.IsNullOrEmpty(m.Groups[StringResolver.GetString(-997611234)].Value))
        {
            second = int.Parse(m.Groups[StringResolver.GetString(-997611234)].Value);
            if (second < 0 || second > 59)
                return false;
        }

        // One marker, compared ignoring case, adds 12 to hours below 12, so 3 becomes 15; the
        // other marker turns 12 into 0; any other hour is left as is.
        if (String.Compare(m.Groups[StringResolver.GetString(-997611251)].Value, StringResolver.GetString(-997611258), true) == 0 && hour < 12)
        {
            hour = hour + 12;
        }
        else if (String.Compare(m.Groups[StringResolver.GetString(-997611251)].Value, StringResolver.GetString(-997611023), true) == 0 && hour == 12)
        {
            hour = hour - 12;
        }
        // The time sits on 1/1/0001; callers that have a date copy only its hour, minute and
        // second.
        DateTime dt = new DateTime(1, 1, 1, hour, minute, second);

        // A numeric offset is checked before a named zone: hours plus optional minutes (0 when
        // absent), negated when the sign group equals the resolved string, so 5 and 30 give 05:30
        // or -05:30.
        if (m.Groups[StringResolver.GetString(-997611032)].Success)
        {
            var h = int.Parse(m.Groups[StringResolver.GetString(-997611032)].Value);
            int mi = m.Groups[StringResolver.GetString(-997611047)].Success ? int.Parse(m.Groups[StringResolver.GetString(-997611047)].Value) : 0;
            TimeSpan offset = new TimeSpan(h, mi, 0);
            if (m.Groups[StringResolver.GetString(-997611050)].Value == StringResolver.GetString(-997469681))
                offset = -offset;

            // Date positions are -1 and the time match position goes in the second pair, so the
            // result reports HasDate false and HasTime true.
            output = new ParseResult(-1, -1, m.Index, m.Length, dt, offset);
        }
        else if (m.Groups[StringResolver.GetString(-997611079)].Success)
        {
            var tz = m.Groups[StringResolver.GetString(-997611079)].Value;
            TimeSpan tsOffset;

            // Named zones map to fixed offsets: two names to zero, one to -6 hours and one to -5
            // hours.
            if (tz == StringResolver.GetString(-997472203) || tz == StringResolver.GetString(-997611082))
            {
                tsOffset = new TimeSpan(0, 0, 0);
            }
            else if (tz == StringResolver.GetString(-997611104))
            {
                tsOffset = new TimeSpan(-6, 0, 0);
            }
            else if (tz == StringResolver.GetString(-997611110))
            {
                tsOffset = new TimeSpan(-5, 0, 0);
            }
            else
            {
                // Any other zone name throws rather than returning false, so the exception reaches
                // callers of every Try method that takes this path.
                throw new Exception(string.Format(StringResolver.GetString(-997611116), m.Groups[StringResolver.GetString(-997611079)].Value));
            }
            output = new ParseResult(-1, -1, m.Index, m.Length, dt, tsOffset);
        }
        else
        {
            // Without an offset the result carries the 25-hour value from the five-argument
            // constructor, and IsSmallOffset is false.
            output = new ParseResult(-1, -1, m.Index, m.Length, dt);
        }

        return true;
    }

    public static bool TryParseDateRange(this string data, DateOrder option, out ParseResult o)
    {
        o = null;
        // Null or empty text fails at once with o null.
        if (String.IsNullOrEmpty(data)) return false;

        // Patterns are tried in a fixed order and the first match decides; a match whose numbers
        // do not form a valid date returns false without trying the later patterns.
        var m = Regex.Match(data, StringResolver.GetString(-997609877), RegexOptions.IgnoreCase);
        if (m.Success)
        {
            DateTime dt;
            // The year group is read first in both orders; the other two groups swap between month
            // and day according to option.
            if (option == DateOrder.MonthDayYear)
            {
                if (!DateTime30(Int32.Parse(m.Groups[StringResolver.GetString(-997609750)].Value), Int32.Parse(m.Groups[StringResolver.GetString(-997609753)].Value), Int32.Parse(m.Groups[StringResolver.GetString(-997609775)].Value), out dt))
                    return false;
            }
            else
            {
                if (!DateTime30(Int32.Parse(m.Groups[StringResolver.GetString(-997609750)].Value), Int32.Parse(m.Groups[StringResolver.GetString(-997609775)].Value), Int32.Parse(m.Groups[StringResolver.GetString(-997609753)].Value), out dt))
                    return false;
            }
            o = new ParseResult(m.Index, m.Length, -1, -1, dt);
            return true;
        }

        // This pattern ignores option and always uses the same group mapping as the DayMonthYear
        // branch above.
        m = Regex.Match(data, StringResolver.GetString(-997609779), RegexOptions.IgnoreCase);
        if (m.Success)
        {
            DateTime dt;
            if (!DateTime30(Int32.Parse(m.Groups[StringResolver.GetString(-997609750)].Value), Int32.Parse(m.Groups[StringResolver.GetString(-997609775)].Value), Int32.Parse(m.Groups[StringResolver.GetString(-997609753)].Value), out dt))
                return false;

            o = new ParseResult(m.Index, m.Length, -1, -1, dt);
            return true;
        }

        // Up to five month-name patterns are tried in turn; in each, the month text is read from
        // the group named by key -997609775 and the day from the group named by key -997609753.
        m = Regex.Match(data, StringResolver.GetString(-997609656), RegexOptions.IgnoreCase);
        if (!m.Success)
            m = Regex.Match(data, StringResolver.GetString(-997609564), RegexOptions.IgnoreCase);
        if (!m.Success)
            m = Regex.Match(data, StringResolver.GetString(-997610273), RegexOptions.IgnoreCase);
        if (!m.Success)
            m = Regex.Match(data, StringResolver.GetString(-997610188), RegexOptions.IgnoreCase);
        if (!m.Success)
            m = Regex.Match(data, StringResolver.GetString(-997608839), RegexOptions.IgnoreCase);
        if (m.Success)
        {
            // month stays -1 when the name equals none of the resolved strings, and DateTime30
            // then fails, so the method returns false; month 7 is checked against one string, the
            // others against two.
            var month = -1;
            var monthName = m.Groups[StringResolver.GetString(-997609775)].Value;
            if (monthName == StringResolver.GetString(-997608760) || monthName == StringResolver.GetString(-997608766))
                month = 1;
            else if (monthName == StringResolver.GetString(-997608772) || monthName == StringResolver.GetString(-997608778))
                month = 2;
            else if (monthName == StringResolver.GetString(-997608800) || monthName == StringResolver.GetString(-997608806))
                month = 3;
            else if (monthName == StringResolver.GetString(-997608812) || monthName == StringResolver.GetString(-997608818))
                month = 4;
            else if (monthName == StringResolver.GetString(-997608584) || monthName == StringResolver.GetString(-997608590))
                month = 5;
            else if (monthName == StringResolver.GetString(-997608596) || monthName == StringResolver.GetString(-997608602))
                month = 6;
            else if (monthName == StringResolver.GetString(-997608624))
                month = 7;
            else if (monthName == StringResolver.GetString(-997608630) || monthName == StringResolver.GetString(-997608636))
                month = 8;
            else if (monthName == StringResolver.GetString(-997608642) || monthName == StringResolver.GetString(-997608664))
                month = 9;
            else if (monthName == StringResolver.GetString(-997608670) || monthName == StringResolver.GetString(-997608676))
                month = 10;
            else if (monthName == StringResolver.GetString(-997608682) || monthName == StringResolver.GetString(-997608704))
                month = 11;
            else if (monthName == StringResolver.GetString(-997608454) || monthName == StringResolver.GetString(-997608460))
                month = 12;

            int year;
            // Without a year group the current year from GetNow is used, so the result follows
            // SetTimeOverride.
            if (!String.IsNullOrEmpty(m.Groups[StringResolver.GetString(-997609750)].Value))
                year = int.Parse(m.Groups[StringResolver.GetString(-997609750)].Value);
            else
            {
                var now = DateParser.GetNow();
                year = now.Year;
            }

            DateTime dt;
            if (!DateTime30(year, month, int.Parse(m.Groups[StringResolver.GetString(-997609753)].Value), out dt))
                return false;

            o = new ParseResult(m.Index, m.Length, -1, -1, dt);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Two-digit years are windowed: 31 to 99 become 1931 to 1999 and 0 to 30 become 2000 to 2030,
    /// so 45 gives 1945 and 30 gives 2030.
    /// </summary>
    private static bool DateTime30(int year, int month, int day, out DateTime dt)
    {
        if (year < 100)
        {
            if (year > 30)
            {    // 70=>1970s,
                year = year + 1900;
            }
            else
            {
                year = year + 2000;
            }
        }
        else if (year < 1000)
        {
            // Three-digit years 100 to 999 are rejected; years of 1000 and above pass through
            // unchanged.
            dt = new DateTime(1, 1, 1);
            return false;
        }

        try
        {
            // An out-of-range month or day, such as month -1 from an unknown name or 31 April,
            // makes the constructor throw, which is turned into false with dt 1/1/0001.
            dt = new DateTime(year, month, day);
        }
        catch
        {
            dt = new DateTime(1, 1, 1);
            return false;
        }

        return true;
    }
    #endregion

    /// <summary>
    /// 时间或日期分析结果类
    /// </summary>
    public sealed class ParseResult
    {
        /// <summary>
        /// The value as parsed with no offset applied; this is what the DateTime property returns.
        /// </summary>
        private readonly DateTime localDate;
        /// <summary>
        /// True when a date match position was given (iBeginIndex &gt; -1); HasDate reports it.
        /// </summary>
        private readonly bool bIsDateTime;
        /// <summary>
        /// True when a time match position was given (iOffsetBegin &gt; -1); HasTime reports it.
        /// </summary>
        private readonly bool bHasOffset;
        private readonly TimeSpan timeSpanOffset;
        /// <summary>
        /// Set when the offset is under 12 hours in size; only then is utcDateTime computed.
        /// </summary>
        private readonly bool bLocal;
        /// <summary>
        /// localDate minus the offset, or 1/1/0001 when IsSmallOffset is false.
        /// </summary>
        private readonly DateTime utcDateTime;
        /// <summary>
        /// Date match position and length in the parsed text; -1 when no date was found.
        /// </summary>
        private readonly int iBeginIndex = -1;
        private readonly int iLength = -1;
        /// <summary>
        /// Time match position and length; -1 when no time was found.
        /// </summary>
        private readonly int iOffsetBegin = -1;
        private readonly int iOffsetLength = -1;

        public ParseResult(int iBeginIndex, int iLength, int iOffsetBegin, int iOffsetLength, DateTime localDate)
        {
            this.iBeginIndex = iBeginIndex;
            this.iLength = iLength;
            this.iOffsetBegin = iOffsetBegin;
            this.iOffsetLength = iOffsetLength;
            this.localDate = localDate;

            bIsDateTime = iBeginIndex > -1;
            bHasOffset = iOffsetBegin > -1;
            // No offset was parsed, so Offset() reports 25 hours, IsSmallOffset is false and
            // AdjustedDateTime returns 1/1/0001.
            timeSpanOffset = new TimeSpan(25, 0, 0);
            bLocal = false;
            utcDateTime = new DateTime(1, 1, 1);
        }

        public ParseResult(int iBeginIndex, int iLength, int iOffsetBegin, int iOffsetLength, DateTime localDate, TimeSpan offset)
        {
            this.iBeginIndex = iBeginIndex;
            this.iLength = iLength;
            this.iOffsetBegin = iOffsetBegin;
            this.iOffsetLength = iOffsetLength;
            this.localDate = localDate;
            bIsDateTime = iBeginIndex > -1;
            bHasOffset = iOffsetBegin > -1;
            timeSpanOffset = offset;
            // Offsets with an absolute value under 12 hours count as small; -6 hours qualifies and
            // 12 hours does not.
            bLocal = Math.Abs(offset.TotalHours) < 12;

            if (!IsSmallOffset())
            {
                utcDateTime = new DateTime(1, 1, 1);
            }
            else
            {
                // For a time with no date, the offset is taken from the time of day alone; a
                // negative result wraps by adding it to 2 January of year 1, so 01:00 with -05:00
                // gives 06:00 and 01:00 with +05:00 becomes 1/1/0001 20:00.
                if (iBeginIndex < 0)
                {
                    var ts = localDate.TimeOfDay - offset;
                    if (ts < new TimeSpan(0))
                    {
                        utcDateTime = new DateTime(1, 1, 2) + ts;
                    }
                    else
                    {
                        utcDateTime = new DateTime(1, 1, 1) + ts;
                    }
                }
                else
                {
                    // With a date, the offset is subtracted from the full value, so 10:00 at
                    // -05:00 gives 15:00 the same day and 02:00 at +05:00 rolls back to 21:00 the
                    // day before.
                    utcDateTime = localDate - offset;
                }
            }
        }

        public int MatchIndex()
        {
            return iBeginIndex;
        }

        public int MatchLength()
        {
            return iLength;
        }

        public int SecondIndex()
        {
            return iOffsetBegin;
        }

        public int SecondLength()
        {
            return iOffsetLength;
        }

        public DateTime DateTime
        {
            get { return localDate; }
        }

        public bool HasDate()
        {
            return bIsDateTime;
        }

        public bool HasTime()
        {
            return bHasOffset;
        }

        public TimeSpan Offset()
        {
            return timeSpanOffset;
        }

        public bool IsSmallOffset()
        {
            return bLocal;
        }

        /// <summary>
        /// Check IsSmallOffset first, since otherwise this returns 1/1/0001.
        /// </summary>
        public DateTime AdjustedDateTime()
        {
            return utcDateTime;
        }
    }
}
