using System;
using System.IO;
using System.Threading;
using System.Windows.Input;
using PortfolioManager.API;
using PortfolioManager.Common.Helper.Service;
using PortfolioManager.Common.Helper.Utility;
using PortfolioManager.Data.StoreDataManagement;
using DevExpress.Xpf.Core;
using PortfolioManager.AppSetting;

namespace PortfolioManager.Presenter.License
{
    /// <summary>
    /// Provides the functionality for evaluation of the system
    /// </summary>
    public partial class EvaluationPresenter: ModelHolderBase<EvaluationView>
    {
        private EvaluationViewResult evaluationViewResultType;
        private TrialSettings evaluationSettings;
        private LicenseBase evaluationMonitor;
        private string productName;
        private UserEvaluationSettings userEvaluationSettings;
        private int daysInUse;
        private string evaluationMessage;
        private bool isExtendedTrialOrInvalid;
        private bool isContinueButtonEnabled;
        private Timer licenseMonitorTimer;
        private ICommand loadedCommand;
        private ICommand installLicenseCommand;
        private ICommand continueCommand;
        private ICommand exitCommand;

        /// <summary>
        /// Gets or sets the type of the evaluation view result.
        /// </summary>
        public EvaluationViewResult EvaluationViewResultType
        {
            get
            {
                return this.evaluationViewResultType;
            }
            // Only the command handlers in this class set the result.
            private set
            {
                this.evaluationViewResultType = value;
            }
        }

        /// <summary>
        /// Gets the evaluation settings.
        /// </summary>
        public TrialSettings EvaluationSettings
        {
            get
            {
                return this.evaluationSettings;
            }
        }

        /// <summary>
        /// Gets the evaluation monitor.
        /// </summary>
        public LicenseBase EvaluationMonitor
        {
            get
            {
                return this.evaluationMonitor;
            }
        }

        /// <summary>
        /// Gets the name of the product.
        /// </summary>
        public string ProductName
        {
            get
            {
                return this.productName;
            }
        }

        /// <summary>
        /// Gets the user evaluation settings.
        /// </summary>
        /// <value>
        /// The user evaluation settings.
        /// </value>
        public UserEvaluationSettings UserEvaluationSettings
        {
            get
            {
                return this.userEvaluationSettings;
            }
        }

        /// <summary>
        /// Gets the days in use.
        /// </summary>
        public int DaysInUse
        {
            get
            {
                return this.daysInUse;
            }
        }

        /// <summary>
        /// Gets the evaluation message.
        /// </summary>
        public string EvaluationMessage
        {
            get
            {
                return this.evaluationMessage;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is extended trial or invalid.
        /// </summary>
        public bool IsExtendedTrialOrInvalid
        {
            get
            {
                return this.isExtendedTrialOrInvalid;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is continue button enabled.
        /// </summary>
        public bool IsContinueButtonEnabled
        {
            get
            {
                return this.isContinueButtonEnabled;
            }
            set
            {
                // Change notification lets a bound Continue button update when this value changes.
                this.SetProperty(ref this.isContinueButtonEnabled, value, () => this.GetPropertyName(() => this.IsContinueButtonEnabled), new { this.IsContinueButtonEnabled });
            }
        }

        /// <summary>
        /// Gets the loaded command.
        /// </summary>
        public ICommand LoadedCommand
        {
            get
            {
                return this.loadedCommand;
            }
        }

        /// <summary>
        /// Gets the install license command.
        /// </summary>
        public ICommand InstallLicenseCommand
        {
            get
            {
                return this.installLicenseCommand;
            }
        }

        /// <summary>
        /// Gets the continue command.
        /// </summary>
        public ICommand ContinueCommand
        {
            get
            {
                return this.continueCommand;
            }
        }

        /// <summary>
        /// Gets the exit command.
        /// </summary>
        public ICommand ExitCommand
        {
            get
            {
                return this.exitCommand;
            }
        }

        #region Commands
        /// <summary>
        /// Called when [preset loaded].
        /// </summary>
        private void OnPresetLoaded()
        {
            this.SetupMonitorTimer();
        }

        /// <summary>
        /// Called when [continue].
        /// </summary>
        private void OnContinue()
        {
            // Each command records its result before closing the view, so the caller reads the
            // choice once the view is disposed.
            this.EvaluationViewResultType = EvaluationViewResult.Continue;
            this.GetModel().Close();
        }

        /// <summary>
        /// Called when [exit].
        /// </summary>
        private void OnExit()
        {
            this.EvaluationViewResultType = EvaluationViewResult.Exit;
            this.GetModel().Close();
        }

        /// <summary>
        /// Called when [install license].
        /// </summary>
        private void OnInstallLicense(object licenseData)
        {
            // The licence data argument is not used. Only the result type is recorded.
            this.EvaluationViewResultType = EvaluationViewResult.InstallLicense;
            this.GetModel().Close();
        }
        #endregion

        /// <summary>
        /// Initializes the properties.
        /// </summary>
        private void InitializeProperties()
        {
            this.productName = Views.AppInfo.ApplicationTitle;
            
            // Order matters. Settings must be loaded before the internal values are computed, and
            // the days count must be known before the public flags and message are derived from
            // it.
            this.LoadSettingsFiles();
            this.UpdateInternalProperties();
            this.UpdatePublicProperties();
        }

        /// <summary>
        /// Gets the days in use.
        /// </summary>
        /// <param name="evaluationMonitor">The evaluation monitor.</param>
        /// <returns></returns>
        public static int getDaysInUse(LicenseBase evaluationMonitor)
        {
            int daysInUse;

            daysInUse = 0;

            // Returns 0 when the monitor or either date is missing. Callers cannot tell that apart
            // from a real zero.
            if (evaluationMonitor != null && evaluationMonitor.CurrentDate != null && evaluationMonitor.OriginalDate != null)
            {
                // This is OriginalDate minus CurrentDate, in whole days with the fraction dropped.
                // Example: OriginalDate 10 June 09:00 and CurrentDate 3 June 18:00 give 6 days 15
                // hours, which is 6. If CurrentDate is the later date, the result is negative.
                daysInUse = (evaluationMonitor.OriginalDate.Value - evaluationMonitor.CurrentDate.Value).Days;
            }

            return daysInUse;
        }
 
        /// <summary>
        /// Gets a value indicating whether this instance is extended trial or invalid.
        /// </summary>
        /// <param name="evaluationMonitor">The evaluation monitor.</param>
        /// <param name="evaluationSettings">The evaluation settings.</param>
        /// <param name="daysInUse">The days in use.</param>
        /// <returns></returns>
        public static bool getIsExtendedTrialOrInvalid(LicenseBase evaluationMonitor, TrialSettings evaluationSettings, int daysInUse)
        {
            bool isExtendedTrialOrInvalid;

            isExtendedTrialOrInvalid = false;

            // Without a monitor or LastRunDate the result stays false. The message for that case
            // still says expired.
            if (evaluationMonitor != null && evaluationMonitor.LastRunDate != null)
            {
                // Reaching the period exactly counts as expired. Example: with a period of 30, day
                // 30 is expired and day 29 is not.
                isExtendedTrialOrInvalid = daysInUse >= evaluationSettings.EvaluationPeriod;
            }

            return isExtendedTrialOrInvalid;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is continue button enabled.
        /// </summary>
        /// <param name="evaluationMonitor">The evaluation monitor.</param>
        /// <param name="evaluationSettings">The evaluation settings.</param>
        /// <param name="daysInUse">The days in use.</param>
        /// <returns></returns>
        public static bool getIsContinueButtonEnabled(LicenseBase evaluationMonitor, TrialSettings evaluationSettings, int daysInUse)
        {
            bool isContinueButtonEnabled;

            isContinueButtonEnabled = false;

            // Any missing monitor, LastRunDate or settings leaves Continue disabled.
            if (evaluationMonitor != null && evaluationMonitor.LastRunDate != null && evaluationSettings != null)
            {
                // This is the exact inverse of the expiry test above, so Continue is enabled only
                // while the trial has not expired.
                isContinueButtonEnabled = daysInUse < evaluationSettings.EvaluationPeriod;
            }

            return isContinueButtonEnabled;
        }

        /// <summary>
        /// Gets the evaluation message.
        /// </summary>
        /// <param name="evaluationMonitor">The evaluation monitor.</param>
        /// <param name="evaluationSettings">The evaluation settings.</param>
        /// <param name="daysInUse">The days in use.</param>
        /// <returns></returns>
        public static string getEvaluationMessage(LicenseBase evaluationMonitor, TrialSettings evaluationSettings, int daysInUse)
        {
            string evaluationMessage;

            evaluationMessage = string.Empty;

            if (evaluationMonitor != null && evaluationMonitor.LastRunDate != null)
            {
                // Zero is checked before the period, so a value of 0 shows "expires today" even if
                // EvaluationPeriod is 0 or less.
                if (daysInUse == 0)
                {
                    evaluationMessage = "Your Evaluation Copy expires today.";
                }
                else if (daysInUse >= evaluationSettings.EvaluationPeriod)
                {
                    evaluationMessage = "Your Evaluation Copy has expired.";
                }
                else
                {
                    // The remaining count is EvaluationPeriod minus daysInUse. Example: a period
                    // of 30 with a value of 12 shows "expires after 18 Days".
                    evaluationMessage = string.Format("Your Evaluation Copy expires after {0} Days", (evaluationSettings.EvaluationPeriod - daysInUse));
                }
            }
            else
            {
                evaluationMessage = "Your Evaluation Copy has expired.";
            }

            return evaluationMessage;
        }

        /// <summary>
        /// Updates the internal properties.
        /// </summary>
        private void UpdateInternalProperties()
        {
            ServiceLicenseApplication licenseApplication;

            licenseApplication = new ServiceLicenseApplication();

            // If the monitor data cannot be read, the evaluationMonitor field keeps its earlier
            // value, which may be null. Every later step handles a null monitor.
            try
            {
                this.evaluationMonitor = licenseApplication.EvaluationMonitorData;
            }
            catch (DataPersistenceException)
            {
            }

            this.daysInUse = getDaysInUse(this.evaluationMonitor);

            // This must run after LoadSettingsFiles and after the monitor is read, because it
            // takes both.
            this.userEvaluationSettings = new UserEvaluationSettings(this.evaluationSettings, this.evaluationMonitor);
        }

        /// <summary>
        /// Updates the public properties.
        /// </summary>
        private void UpdatePublicProperties()
        {
            this.isExtendedTrialOrInvalid = getIsExtendedTrialOrInvalid(this.evaluationMonitor, this.evaluationSettings, this.daysInUse);

            // This goes through the property setter so the view is notified. The other two values
            // are written straight to their fields.
            this.IsContinueButtonEnabled = getIsContinueButtonEnabled(this.evaluationMonitor, this.evaluationSettings, this.daysInUse);

            this.evaluationMessage = getEvaluationMessage(this.evaluationMonitor, this.EvaluationSettings, this.daysInUse);
        }

        // <summary>
        // Updates the license days.
        // </summary>
        private void UpdateLicenseDays()
        {
            ServiceEvaluationMonitor serviceEvaluationMonitor;
            DateTime currentDateTime;
            int daysInUse;

            serviceEvaluationMonitor = new ServiceEvaluationMonitor();

            currentDateTime = DateTime.Now;

            // A persistence failure while saving is swallowed, so the timer keeps running and the
            // next tick tries again.
            try
            {
                // With no monitor loaded, a tick does nothing and nothing is saved.
                if (this.evaluationMonitor != null)
                {
                    // Days are computed from the monitor already in memory, which this method
                    // updates itself on each non-dongle run. It is not reloaded from storage.
                    daysInUse = getDaysInUse(this.evaluationMonitor);

                    // In either dongle mode the stored dates are never updated here; once the
                    // period is reached, only the message and flag are changed.
                    if (SystemConfigurationProvider.EnableTrial.Equals(SystemConfigurationProvider.DatabaseDongal) ||
                        SystemConfigurationProvider.EnableTrial.Equals(SystemConfigurationProvider.TrailDongal))
                    {
                        if (daysInUse >= this.evaluationSettings.EvaluationPeriod)
                        {
                            this.DisplayDongalSnackbar();
                        }
                    }
                    else
                    {
                        // LastRunDate takes the unshifted current time. CurrentDate is then moved
                        // forward by EvaluationAdditionalCurrentHours before both are saved.
                        // Example: with 2 additional hours, a run at 10:00 stores LastRunDate
                        // 10:00 and CurrentDate 12:00.
                        this.evaluationMonitor.LastRunDate = currentDateTime;
                        currentDateTime = currentDateTime.AddHours(SystemConfigurationProvider.EvaluationAdditionalCurrentHours);
                        this.evaluationMonitor.CurrentDate = currentDateTime;
                        serviceEvaluationMonitor.Save(this.evaluationMonitor);
                    }
                }
            }
            catch (DataPersistenceException)
            {
            }
        }

        /// <summary>
        /// Loads the settings files.
        /// </summary>
        private void LoadSettingsFiles()
        {
            string evaluationSettingsFilePath;

            evaluationSettingsFilePath = Path.Combine(PathUtil.GetInstance().SettingsPath, "Evaluation.setting");
            // The settings folder is created first so that saving a new file has a directory to
            // write into.
            if (!Directory.Exists(PathUtil.GetInstance().SettingsPath))
            {
                Directory.CreateDirectory(PathUtil.GetInstance().SettingsPath);
            }

            if (File.Exists(evaluationSettingsFilePath))
            {
                this.evaluationSettings = new EvaluationXMLFileSettingStore().Load(evaluationSettingsFilePath);
            }
            else
            {
                // When no settings file exists, a default TrialSettings is created and written, so
                // evaluationSettings is not null after this call.
                this.SaveEvaluationSettings();
            }
        }

        /// <summary>
        /// Saves the license settings.
        /// </summary>
        private static void SaveEvaluationSettings(TrialSettings EvaluationSettings)
        {
            string evaluationSettingsFilePath;

            evaluationSettingsFilePath = Path.Combine(PathUtil.GetInstance().SettingsPath, "Evaluation.setting");

            new EvaluationXMLFileSettingStore().Save(EvaluationSettings, evaluationSettingsFilePath);
        }

        /// <summary>
        /// Setups the monitor timer.
        /// </summary>
        private void SetupMonitorTimer()
        {
            // Only one timer is created per presenter, so raising the loaded event again does not
            // start a second callback chain.
            if (this.licenseMonitorTimer == null)
            {
                TimerCallback timerCallback = new TimerCallback((state) => this.UpdateLicenseDays());

                // Due time 0 runs UpdateLicenseDays at once. The period is in milliseconds: 1 *
                // 3600 * 10000 = 36,000,000 ms, so it repeats every ten hours. The callback runs
                // on a thread-pool thread, not the UI thread.
                this.licenseMonitorTimer = new Timer(timerCallback, null, 0, 1 * 3600 * 10000);
            }
        }

        /// <summary>
        /// Displays the dongal snackbar.
        /// </summary>
        private void DisplayDongalSnackbar()
        {
            // Only the fields are written. No change notification is raised for the message or the
            // flag.
            this.evaluationMessage = "This is based on total available of Dongel";
            this.isExtendedTrialOrInvalid = true;
        }

        /// <summary>
        /// Saves the evaluation settings.
        /// </summary>
        private void SaveEvaluationSettings()
        {
            // Any settings already held are kept. A new default object is created only when none
            // exists.
            if (this.evaluationSettings == null)
            {
                this.evaluationSettings = new TrialSettings();
            }

            SaveEvaluationSettings(this.evaluationSettings);
        }
    }
}
