using System.Linq;
using FluentValidation;
using FluentValidation.Internal;
using PortfolioManager.AppSetting;
using Xunit;

namespace PortfolioManager.Tests
{
    public class ValidationTests
    {
        // The settings dialog rejects data feed settings that would download nothing (the
        // rules UserDataFeedSettingsValidator runs under the "DataImport" rule set).
        [Fact]
        public void DataFeedSettingsRulesRejectZeroDownloadLimits()
        {
            var settings = new UserDataFeedSettings { MaximumNumberOfDaysOfTickDataToDownload = 0 };

            var result = new UserDataFeedSettingsValidator2().Validate(settings, (IValidatorSelector)null, "DataImport");

            Assert.False(result.IsValid);
            Assert.Equal(new[] { "MaximumNumberOfDaysOfTickDataToDownload" }, result.Errors.Select(e => e.PropertyName).ToArray());
            Assert.Contains("Maximum Number of Days of Tick Data to Download", result.Errors[0].ErrorMessage);
        }

        // The rules run only in the rule set asked for; each limit is inclusive at 1.
        [Fact]
        public void DataFeedSettingsRulesRunOnlyInTheirRuleSetAndAcceptOne()
        {
            var settings = new UserDataFeedSettings { MaximumNumberOfDaysOfTickDataToDownload = 0 };
            Assert.True(new UserDataFeedSettingsValidator2().Validate(settings).IsValid);

            settings.MaximumNumberOfDaysOfTickDataToDownload = 1;
            settings.MaximumNumberOfDaysOfRealtimeDataToDownload = 1;
            settings.MaximumNumberOfYearsOfEndOfDayDataToDownload = 1;
            Assert.True(new UserDataFeedSettingsValidator2().Validate(settings, (IValidatorSelector)null, "DataImport").IsValid);
        }

        // Saving a formula, include or CSV preprocessing column checks its code first
        // (FormulaObjectValidator, IncludeObjectValidator, CsvDataColumnObjectValidator): code
        // that does not parse is refused with the parser's message, and the code is not run.
        [Fact]
        public void FormulaCodeCheckRefusesSyntaxErrorsWithoutRunningTheCode()
        {
            var engine = new FormulaEngine();

            Assert.False(engine.TryParse("var x = (1 +", out var error));
            Assert.IsType<ParseException>(error);
            Assert.StartsWith("Line 1", error.Message);

            Assert.True(engine.TryParse("throw 'not run while checking';", out error));
            Assert.Null(error);
        }
    }
}
