using PortfolioManager.Presenter.License;
using Xunit;

namespace PortfolioManager.Tests
{
    // The window bases, small controls and the licence windows (EvaluationWindow,
    // InstallAuthenticatedLicenseView) are WPF types: Mono has no PresentationFramework or
    // PresentationCore, so neither they nor a test view implementing IDispatcherHost (SetCursor takes
    // a Cursor) load here. The evaluation presenter stops as it is built, at the settings folder
    // (AppSettingsStore builds it from hidden strings) and then at the licence monitor (ModuleHost,
    // run by the refusing interpreter); a monitor (LicenseBase) can't be made at all, so the trial
    // day counts with a monitor don't run. The install-licence presenter needs such a view, and its
    // provider (ResourceLicenseProvider) runs the interpreter as its type loads. What runs: the
    // evaluation rules for the case the refused licence code leaves (no monitor).
    public class StartBasesTests
    {
        [Fact]
        public void Evaluation_without_a_licence_monitor_cannot_continue_and_reads_as_expired()
        {
            var settings = new TrialSettings { EvaluationPeriod = 30 };

            Assert.Equal(0, EvaluationPresenter.getDaysInUse(null));
            Assert.False(EvaluationPresenter.getIsContinueButtonEnabled(null, settings, 0));
            Assert.False(EvaluationPresenter.getIsExtendedTrialOrInvalid(null, settings, 0));
            Assert.Equal("Your Evaluation Copy has expired.", EvaluationPresenter.getEvaluationMessage(null, settings, 0));
        }
    }
}
