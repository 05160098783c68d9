using System;
using System.Collections.Generic;
using System.Linq;

using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.Window.MarketTradingHoursTemplate.Common;
using PortfolioManager.Util.PropertyChangedLinker;

/// <summary>
/// A helper class to <see cref="MarketTradingHoursTemplateObject"/> and <see cref="MarketTradingHoursPeriodObject"/>.
/// </summary>
public sealed class MarketHoursPeriodSplitter
{
    /// <summary>
    /// Splits the <paramref name="tradingHoursPeriodObject"/> into follow-up periods until a period reaches a Friday.
    /// </summary>
    /// <param name="tradingHoursPeriodObject">The <see cref="MarketTradingHoursPeriodObject"/> to start with.</param>
    /// <param name="sessionProvider">The <see cref="SessionProvider"/> used to create the new periods.</param>
    public static void SplitPeriodsByDay(MarketTradingHoursPeriodObject tradingHoursPeriodObject, SessionProvider sessionProvider)
    {
        // The loop is capped at seven passes, one for each weekday, so a chain that never reaches
        // Friday still stops.
        for (var dayIndex = 0; dayIndex < 7; dayIndex++)
        {
            // The period's current start and end days are read again on every pass because the
            // period is replaced at the end of each pass.
            var startDay = (SortKey)tradingHoursPeriodObject.StartDayOfWeek;
            var endDay = (SortKey)tradingHoursPeriodObject.EndDayOfWeek;
            IReadOnlyList<SortKey> availableWeekDays = startDay.Until(endDay);

            // No more work to do!
            if (availableWeekDays.Any(weekDay => weekDay == (SortKey)DayOfWeek.Friday))
            {
                break;
            }

            // The new period is created in the provider's current session, and it is only
            // reachable through that session, since nothing here links it to the original.
            var toAdd = sessionProvider.GetPeriodRepository().CreateObject<MarketTradingHoursPeriodObject>(Array.Empty<object>());
            toAdd.StartDayOfWeek = (DayOfWeek)endDay.Next();
            toAdd.StartTime = tradingHoursPeriodObject.StartTime;
            // The new end day is the start day advanced by the number of days in the previous
            // span, so each new period covers the same count of market days.
            toAdd.EndDayOfWeek = (DayOfWeek)endDay.Next(availableWeekDays.Count);
            toAdd.EndTime = tradingHoursPeriodObject.EndTime;
            // The next pass continues from the period just created, not from the original one.
            tradingHoursPeriodObject = toAdd;
        }
    }

    /// <summary>
    /// Sets the <see cref="MarketTradingHoursTemplateObject.TimeZoneID" /> to exactly one time zone.
    /// </summary>
    /// <param name="propertyChangedLinks">The <see cref="PropertyChangedLinks"/> to add the link to.</param>
    /// <param name="templateWindow">Anything that implements <see cref="IMarketTradingHoursTemplateWindow"/>.</param>
    public static void BindTimeZone(PropertyChangedLinks propertyChangedLinks, IMarketTradingHoursTemplateWindow templateWindow)
    {
        // This runs whenever the window's selected time zone changes, and it keeps the template's
        // TimeZoneID equal to that zone's Id.
        propertyChangedLinks.WatchShallow(templateWindow, window => window.SelectedTimeZoneInfo, () =>
        {
            if (templateWindow.SelectedTimeZoneInfo != null)
            {
                templateWindow.MarketTradingHoursTemplateObject.TimeZoneID = templateWindow.SelectedTimeZoneInfo.Id;
            }
            else
            {
                // Clearing the selection stores an empty string rather than null in TimeZoneID.
                templateWindow.MarketTradingHoursTemplateObject.TimeZoneID = string.Empty;
            }
        });
    }
}
