/*
 * Sets up the WPF application: at startup it creates the logger, attaches three process-wide
 * exception handlers, runs the initialization steps and only then opens the users window.
 * InitializeApplication shows the splash screen, loads settings, runs two database updates,
 * optionally rotates database backups and clears items marked for deletion. If either update
 * throws, HandleError logs and shows the error, offers a restore through RestoreDatabaseDialog and
 * shuts the application down. Each of the three unhandled-exception handlers closes any active
 * splash, logs, shows an error dialog and ends the process.
 */
using DevExpress.Xpf.Core;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace Views
{
    public sealed partial class MainApplication : Application
    {
        /// <summary>
        /// Assigned in App_Startup before any handler is attached, so every handler and HandleError
        /// can log through it.
        /// </summary>
        private FileLabelFormatter _logger;

        private void App_Startup(object sender, StartupEventArgs e)
        {
            _logger = new FileLabelFormatter();

            // Attached before InitializeApplication, so exceptions from steps outside its two try
            // blocks still reach a handler that closes the splash and logs.
            DispatcherUnhandledException += App_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

            // False means HandleError has already called Shutdown, so the users window must not
            // open.
            if (InitializeApplication())
            {
                ShowUsersView();
            }
        }

        /// <summary>
        /// The first window: the licence check, then the user list with the licence it yields; the
        /// user chosen there opens the main window (UsersView.IsUserLicensed). Without a licence
        /// the application ends.
        /// </summary>
        private void ShowUsersView()
        {
            // A null result means no licence was obtained. The splash is closed first so it does
            // not stay on screen, and the return is needed because Shutdown does not stop this
            // method.
            LicenseInfo licenseInfo = LicenseCheck.Run(_logger);
            if (licenseInfo == null)
            {
                if (DXSplashScreen.IsActive)
                {
                    DXSplashScreen.Close();
                }
                Shutdown();
                return;
            }

            UsersView usersView;
            // Only a window that was shown becomes MainWindow; if it could not be shown, the
            // application shuts down.
            if (DialogHelper.TryShowWindow(() => new UsersView(licenseInfo), out usersView, null))
            {
                MainWindow = usersView;
            }
            else
            {
                Shutdown();
            }
        }

        private void App_Exit(object sender, ExitEventArgs e)
        {
        }

        /// <summary>
        /// Returns false when an update failed: HandleError has then asked for shutdown, and the
        /// steps after the failed one do not run.
        /// </summary>
        private bool InitializeApplication()
        {
            ApplicationThemeHelper.ApplicationThemeName = "MetropolisLight";
            ApplicationThemeHelper.UpdateApplicationThemeName();

            DXSplashScreen.Show<SplashWindow2>(WindowStartupLocation.CenterScreen);

            // The backup rotator is built before the updates run, so HandleError can offer a
            // restore from the existing backups if an update fails.
            ResourceAssemblyResolver.RegisterResolver();

            // Initialize settings
            StartupTasks.Initialize();

            // Setup backup for the database
            var databaseManager = new FileBackupRotator(
                AppSettingsStore.Instance.DeveloperGeneralSettings.GetExpandedRawDatabaseFilePath(),
                AppSettingsStore.Instance.UserGeneralSettings.GetExpandedDatabaseBackupDirectoryPath(),
                AppSettingsStore.Instance.DeveloperGeneralSettings.MaximumDatabaseRollingBackups);

            // Each update has its own try block and its own message, and a failure stops the
            // remaining steps.
            try
            {
                // Run any data updates required
                StartupTasks.UpdateDatasets();
            }
            catch (Exception ex)
            {
                HandleError(databaseManager, ex, "An error occurred during database update. Restore it from a backup.");
                return false;
            }

            try
            {
                StartupTasks.UpdateUserCurrencyCashSymbols();
            }
            catch (Exception ex)
            {
                HandleError(databaseManager, ex, "An error occurred during cash update for currency. Restore the database from a backup.");
                return false;
            }

            // Optional database backup (to be udpated after loading of data update step, so the backup contains the data updates)
            if (AppSettingsStore.Instance.UserGeneralSettings.BackupDatabaseOnStartup)
            {
                databaseManager.RotateBackups();
            }

            // Initialize default settings values
            StartupTasks.InitializeDefaultSettings();

            // The cleanup steps run only after both updates succeeded and any backup was taken.
            LayoutStore.CommitDeletions();

            TickerRepository.PurgeMarkedTickers();

            MarketObjectCache.DeleteMarkedMarkets();

            return true;
        }

        /// <summary>
        /// Handles an exception from a task whose exception was never observed; it follows the same
        /// steps as the other two handlers.
        /// </summary>
        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // Handle any exceptions here

            if (DXSplashScreen.IsActive)
            {
                DXSplashScreen.Close();
            }

            _logger.LogError("A background exception occurred", e.Exception);

            StaWindowHelper.ShowErrorDialog(e.Exception);

            // Environment.Exit ends the process at once with exit code 0, even though an error
            // occurred.
            Environment.Exit(0);
        }

        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Handle the UI exceptions here

            if (DXSplashScreen.IsActive)
            {
                DXSplashScreen.Close();
            }

            // Logged before the dialog, so the error is on record even if showing the dialog
            // fails.
            _logger.LogError("A UI exception occurred", e.Exception);

            StaWindowHelper.ShowErrorDialog(e.Exception);

            Environment.Exit(0);
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Handle any exceptions here

            if (DXSplashScreen.IsActive)
            {
                DXSplashScreen.Close();
            }

            var ex = (Exception)e.ExceptionObject;

            _logger.LogError("An unknown exception occurred", ex);

            StaWindowHelper.ShowErrorDialog(ex);

            Environment.Exit(0);
        }

        private void HandleError(FileBackupRotator databaseManager, Exception ex, string message)
        {
            // With explicit shutdown, closing the error dialog or the restore windows does not end
            // the application while the user is still choosing; the Shutdown call at the end of
            // this method ends it.
            ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;

            DXSplashScreen.Close();

            _logger.LogError(message, ex);

            var mainView = new ErrorDialog(message, ex, null);
            mainView.ShowDialog();

            // If the user answers No, no restore is attempted and the application shuts down
            // straight away.
            if (DXMessageBox.Show("Do you want to restore database from a backup?", "Confirm", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                RestoreDatabaseDialog(databaseManager);
            }

            Shutdown();
        }

        private void RestoreDatabaseDialog(FileBackupRotator databaseManager)
        {
            Exception backupException = null;

            // No restore happens if the backup list could not be shown or the user cancelled it.
            if (DialogHelper.TryShowDialog<RollingFileBackupView>(() => new RollingFileBackupView(databaseManager), out var view, null))
            {
                if (!view.GetPresenter().CancelClicked)
                {
                    try
                    {
                        // RestoreBackup takes the number of the selected backup; a false result
                        // and a thrown exception are reported to the user in different ways.
                        if (databaseManager.RestoreBackup(view.GetPresenter().SelectedBackupFileItem.Number))
                        {
                            DXMessageBox.Show("Database restored successfully", "Success", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        else
                        {
                            DXMessageBox.Show("There was an error restoring the database. Check the log file.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                    catch (Exception ex)
                    {
                        backupException = ex;
                        // The message names the number of the selected backup, so the log shows
                        // which restore failed.
                        var exceptionMessage = "An error occurred restoring the database from file " + view.GetPresenter().SelectedBackupFileItem.Number;
                        _logger.LogError(exceptionMessage, backupException);
                        var mainView2 = new ErrorDialog(exceptionMessage, backupException, null);
                        mainView2.ShowDialog();
                    }
                }
            }
        }
    }
}
