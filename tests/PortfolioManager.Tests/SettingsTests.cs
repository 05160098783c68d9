using System;
using System.IO;
using PortfolioManager.AppSetting;
using PortfolioManager.Core;
using Xunit;

namespace PortfolioManager.Tests
{
    public class SettingsTests
    {
        private sealed class Options
        {
            public string Symbol { get; set; }
            public CloseTradeAssignmentStrategyType Strategy { get; set; }
        }

        // The settings store writes each settings group to its XML file and reads it back
        // (AppSettingsStore.SaveSettings / LoadOrCreate through XmlStorage). The store's own file
        // paths are hidden strings, so the files here are temporary ones.
        [Fact]
        public void UserSettingsSavedToXmlAreReadBack()
        {
            var path = Path.GetTempFileName();
            try
            {
                var settings = new UserPortfolioManagementSettings
                {
                    CloseTradeAssignmentStrategyType = CloseTradeAssignmentStrategyType.OldestFirst,
                    TaxDeferredComponentReducesCostBase = false
                };
                XmlStorage.SaveXml(path, settings);

                var read = XmlStorage.LoadXml<UserPortfolioManagementSettings>(path);

                Assert.Equal(CloseTradeAssignmentStrategyType.OldestFirst, read.CloseTradeAssignmentStrategyType);
                Assert.False(read.TaxDeferredComponentReducesCostBase);

                // A file written before a setting existed loads with that setting's default.
                File.WriteAllText(path, "<UserPortfolioManagementSettings><TaxDeferredComponentReducesCostBase>false</TaxDeferredComponentReducesCostBase></UserPortfolioManagementSettings>");
                read = XmlStorage.LoadXml<UserPortfolioManagementSettings>(path);
                Assert.Equal(CloseTradeAssignmentStrategyType.NewestFirst, read.CloseTradeAssignmentStrategyType);
                Assert.False(read.TaxDeferredComponentReducesCostBase);
            }
            finally
            {
                File.Delete(path);
            }
        }

        // The settings dialog edits copies: changing a copy leaves the live settings as they were.
        [Fact]
        public void CopyOfUserSettingsIsSeparateFromTheOriginal()
        {
            var live = new UserDataFeedSettings { MaximumNumberOfDaysOfTickDataToDownload = 3 };

            var copy = live.Copy();
            copy.MaximumNumberOfDaysOfTickDataToDownload = 9;

            Assert.NotSame(live, copy);
            Assert.Equal(3, live.MaximumNumberOfDaysOfTickDataToDownload);
            Assert.Equal(live.MaximumNumberOfYearsOfEndOfDayDataToDownload, copy.MaximumNumberOfYearsOfEndOfDayDataToDownload);
        }

        // A setting editor reads its value from the settings object, writes it back, and an edit
        // can be cancelled; an enum setting also reads and writes its value as text.
        [Fact]
        public void SettingEditorCopiesValuesAndCancelRestoresThem()
        {
            var setting = new EnumSettingProperty<Options, CloseTradeAssignmentStrategyType>("Strategy", "", "strategy",
                o => o.Strategy, (o, v) => o.Strategy = v, CloseTradeAssignmentStrategyType.NewestFirst, (v, all) => ValidationResult2.CreateEmpty());

            setting.SetValueFromObject(new Options { Strategy = CloseTradeAssignmentStrategyType.OldestFirst });
            Assert.Equal("OldestFirst", setting.SettingPropertyValueAsString);

            setting.BeginEdit();
            setting.SettingPropertyValueAsString = "NewestFirst";
            Assert.Equal(CloseTradeAssignmentStrategyType.NewestFirst, setting.SettingPropertyValue);
            setting.CancelEdit();
            Assert.Equal(CloseTradeAssignmentStrategyType.OldestFirst, setting.SettingPropertyValue);

            var target = new Options();
            setting.ApplyValue(target);
            Assert.Equal(CloseTradeAssignmentStrategyType.OldestFirst, target.Strategy);
        }

        // A text setting accepts up to 256 characters before its own rule is asked; a rule that
        // throws is reported as a failed result.
        [Fact]
        public void TextSettingLimitsLengthAndReportsThrowingRules()
        {
            var asked = 0;
            var setting = new KeyedLookupHandler<Options>("Symbol", "", "symbol", o => o.Symbol, (o, v) => o.Symbol = v, "",
                (v, all) => { asked++; return ValidationResult2.CreateEmpty(); });

            setting.SettingPropertyValue = new string('x', 256);
            Assert.False(setting.Validate(null).HasText);
            Assert.Equal(1, asked);

            setting.SettingPropertyValue = new string('x', 257);
            Assert.True(setting.Validate(null).HasText);
            Assert.Equal(1, asked);

            var failing = new KeyedLookupHandler<Options>("Symbol", "", "symbol", o => o.Symbol, (o, v) => o.Symbol = v, "",
                (v, all) => { throw new InvalidOperationException("broken rule"); });
            Assert.Equal("broken rule", failing.Validate(null).Text);
        }
    }
}
