/*
 * Declares FluentValidation range checks on a data-feed configuration's common settings, grouped
 * in a rule set named "DEFAULT".
 */
using FluentValidation;
using PortfolioManager.DataFeed.Core.Plugin.Setting;

#pragma warning disable CS1591

public sealed class DataFeedSettingsValidator2 : AbstractValidator<IDataFeedSettings>
{
    public DataFeedSettingsValidator2()
    {
        RuleSet("DEFAULT", () =>
        {
            // Every bound is inclusive. For example, MaxThreads passes at 1 and 16 but fails at 0
            // or 17, and the 86400-second limits equal one day. WithName sets the property label
            // shown in error messages.
            base.RuleFor((IDataFeedSettings x) => x.CommonSettings.MaxErrors).InclusiveBetween(1, 10000).WithName(StringResolver.GetString(-997598338));
            base.RuleFor((IDataFeedSettings x) => x.CommonSettings.MaxThreads).InclusiveBetween(1, 16).WithName(StringResolver.GetString(-997506657));
            base.RuleFor((IDataFeedSettings x) => x.CommonSettings.UpdateIntervalInSeconds).InclusiveBetween(1, 86400).WithName(StringResolver.GetString(-997598367));
            base.RuleFor((IDataFeedSettings x) => x.CommonSettings.MaximumNumberOfRequests).InclusiveBetween(1, 100).WithName(StringResolver.GetString(-997598377));
            base.RuleFor((IDataFeedSettings x) => x.CommonSettings.ThrottleTimeSpanInSeconds).InclusiveBetween(1, 86400).WithName(StringResolver.GetString(-997598410));
        });
    }
}

#pragma warning restore CS1591
