/*
 * Runs a license dialog. The user types an authentication key and installs it through the license
 * provider, saves the installed license to a file of their choice, or uninstalls it. The view
 * binds to the properties and commands here. Command handlers change
 * InstalledAuthenticatedLicense, AuthenticationKeyText and IsStatusOperationRunning, and the
 * dependency tree then raises change notices for the derived enabled flags and ComputerID.
 * InitializeLicense runs last in the constructor and first detaches earlier watches and worker
 * handlers, so the timer and worker must already exist when it runs.
 */
using GalaSoft.MvvmLight.CommandWpf;
using PortfolioManager.Util.PropertyChangedLinker;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace PortfolioManager.Presenter.License
{
   /// <summary>
   /// The view passed to the base constructor is reached through GetModel() for every dialog,
   /// prompt and message box this presenter shows.
   /// </summary>
   public class InstallAuthenticatedLicensePresenter : ModelHolderBase<IStringResolver>
   {
      private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(InstallAuthenticatedLicensePresenter));
      /// <summary>
      /// Maps a property name to the PropertyChanged handler that watches it, so UnwatchProperty
      /// can find and detach that handler by name; a name with no entry is simply ignored.
      /// </summary>
      private readonly Dictionary<string, PropertyChangedEventHandler> propertyWatches = new Dictionary<string, PropertyChangedEventHandler>();
      private PropertyChangedLinks propertyLinks;
      private DispatcherTimer timer;
      private BackgroundWorker saveBackgroundWorker;
      private string selectedKeyFile;
      private string initialDirectory;
      private ResourceLicenseProvider authenticatedLicenseProvider;
      private IFieldMapper authenticatedLicenseProductFamily;
      private ActivationLicense installedAuthenticatedLicense;
      private bool allowMultilineKeys;
      private string authenticationKeyText;
      private string licenseStatusText;
      private bool isStatusOperationRunning;
      private ICommand installLicenseCommand;
      private ICommand loadLicenseCommand;
      private ICommand saveLicenseCommand;
      private ICommand uninstallLicenseCommand;
      private ICommand closingCommand;

      /// <summary>
      /// The commands, timer and worker are all created before InitializeLicense, because that
      /// method stops the timer and unhooks the worker's events and would fail on null fields.
      /// </summary>
      public InstallAuthenticatedLicensePresenter(IStringResolver view, ResourceLicenseProvider licenseProvider, IFieldMapper productFamily, ActivationLicense installedLicense)
         : base(view)
      {
         installLicenseCommand = new RelayCommand(InstallLicense);
         loadLicenseCommand = new RelayCommand(LoadLicense);
         saveLicenseCommand = new RelayCommand(SaveInstalledLicense);
         uninstallLicenseCommand = new RelayCommand(UninstallLicense);
         closingCommand = new RelayCommand<CancelEventArgs>(Closing);
         timer = new DispatcherTimer();
         // Progress reporting must be on because SaveBackgroundWorker_DoWork calls ReportProgress,
         // which BackgroundWorker rejects with an exception when WorkerReportsProgress is false.
         saveBackgroundWorker = new BackgroundWorker { WorkerReportsProgress = true };
         InitializeLicense(licenseProvider, productFamily, installedLicense);
      }

      // -----------------------------------------------------------------
      // Dependent Properties
      // -----------------------------------------------------------------
      public ResourceLicenseProvider AuthenticatedLicenseProvider
      {
         get { return authenticatedLicenseProvider; }
      }

      public string ProductName
      {
         // Reads the title from the provider's license source on every access, so it needs the
         // provider that InitializeLicense stores.
         get { return AuthenticatedLicenseProvider.GetLicenseSource().GetTitle(); }
      }

      public ActivationLicense InstalledAuthenticatedLicense
      {
         get { return installedAuthenticatedLicense; }
         set
         {
            // Changes go through SetProperty so that bound views are notified, and the properties
            // that depend on this one in InitializePropertyDependencyTree follow it.
            SetProperty(ref installedAuthenticatedLicense, value, () => this.GetPropertyName(() => InstalledAuthenticatedLicense), new { InstalledAuthenticatedLicense });
         }
      }

      public bool AllowMultilineKeys
      {
         get { return allowMultilineKeys; }
         set
         {
            SetProperty(ref allowMultilineKeys, value, () => this.GetPropertyName(() => AllowMultilineKeys), new { AllowMultilineKeys });
         }
      }

      public string AuthenticationKeyText
      {
         get { return authenticationKeyText; }
         set
         {
            SetProperty(ref authenticationKeyText, value, () => this.GetPropertyName(() => AuthenticationKeyText), new { AuthenticationKeyText });
         }
      }

      public string LicenseStatusText
      {
         get { return licenseStatusText; }
         set
         {
            SetProperty(ref licenseStatusText, value, () => this.GetPropertyName(() => LicenseStatusText), new { LicenseStatusText });
         }
      }

      public bool IsStatusOperationRunning
      {
         get { return isStatusOperationRunning; }
         set
         {
            SetProperty(ref isStatusOperationRunning, value, () => this.GetPropertyName(() => IsStatusOperationRunning), new { IsStatusOperationRunning });
         }
      }

      public bool IsInstallButtonEnabled
      {
         get
         {
            // No install can start while another operation is running, whatever key text has been
            // typed.
            if (IsStatusOperationRunning)
            {
               return false;
            }
            // Only key text with at least one non-whitespace character enables install, so null,
            // "" and "   " all give false.
            return !string.IsNullOrWhiteSpace(AuthenticationKeyText);
         }
      }

      public bool IsButtonPanelEnabled
      {
         // The whole button panel is locked for as long as IsStatusOperationRunning is true.
         get { return !IsStatusOperationRunning; }
      }

      public bool IsSaveButtonEnabled
      {
         // Saving and uninstalling both act on the installed license, so both buttons stay
         // disabled until one exists.
         get { return InstalledAuthenticatedLicense != null; }
      }

      public bool IsUninstallButtonEnabled
      {
         get { return InstalledAuthenticatedLicense != null; }
      }

      /// <summary>
      /// With no installed license, the provider's license text is shown as the computer ID;
      /// InstallLicense uses the same fallback when the install call throws.
      /// </summary>
      public string ComputerID { get { return InstalledAuthenticatedLicense == null ? AuthenticatedLicenseProvider.GetLicenseText() : InstalledAuthenticatedLicense.ComputerID; } }

      // -----------------------------------------------------------------
      // Commands
      // -----------------------------------------------------------------
      public ICommand InstallLicenseCommand
      {
         get { return installLicenseCommand; }
      }

      public ICommand LoadLicenseCommand
      {
         get { return loadLicenseCommand; }
      }

      public ICommand SaveLicenseCommand
      {
         get { return saveLicenseCommand; }
      }

      public ICommand UninstallLicenseCommand
      {
         get { return uninstallLicenseCommand; }
      }

      public ICommand ClosingCommand
      {
         get { return closingCommand; }
      }

      // -----------------------------------------------------------------
      // Methods
      // -----------------------------------------------------------------
      public override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> propertyDependencyTree)
      {
         // Each pair links a derived property (first) to the property it reads (second), so a
         // change to the second also raises a change notice for the first; the bound buttons and
         // ComputerID refresh through these links.
         AddPropertyDependency(propertyDependencyTree, () => IsInstallButtonEnabled, () => IsStatusOperationRunning);
         AddPropertyDependency(propertyDependencyTree, () => IsInstallButtonEnabled, () => AuthenticationKeyText);
         AddPropertyDependency(propertyDependencyTree, () => IsButtonPanelEnabled, () => IsStatusOperationRunning);
         AddPropertyDependency(propertyDependencyTree, () => IsSaveButtonEnabled, () => InstalledAuthenticatedLicense);
         AddPropertyDependency(propertyDependencyTree, () => IsUninstallButtonEnabled, () => InstalledAuthenticatedLicense);
         AddPropertyDependency(propertyDependencyTree, () => ComputerID, () => InstalledAuthenticatedLicense);
      }

      /// <summary>
      /// Handles the window's close request: while an operation is running, the user is told why
      /// and Cancel is set so the window stays open; otherwise the close goes ahead.
      /// </summary>
      private void Closing(System.ComponentModel.CancelEventArgs args)
      {
         if (IsStatusOperationRunning)
         {
            PortfolioManager.Presenter.PresenterUtility.ShowApplicationInformationMessageBox(ApplicationMessage.DatabaseFileOperationIsAlreadyInProcess);
            args.Cancel = true;
            return;
         }
      }

      private void LoadLicense()
      {
         // The file dialog opens in initialDirectory, and the chosen path is kept only when the
         // dialog reports a result; on cancel, selectedKeyFile keeps its earlier value.
         var dialog = GetModel().ShowSelectKeyFileDialog(initialDirectory);
         if (dialog.Result)
         {
            selectedKeyFile = dialog.SelectedFile;
         }
      }

      private void InstallLicense()
      {
         // Line breaks are removed so that a key pasted over several lines validates as one
         // string; for example "AB" + NewLine + "CD" becomes "ABCD".
         var authenticationKeyText = AuthenticationKeyText.Replace(Environment.NewLine, "");
         if (!AuthenticatedLicenseUtility.IsValidAuthenticationKey(authenticationKeyText))
         {
            GetModel().ShowMessage("Incomplete or invalid Authentication Key",
                     "You must enter the complete Authentication Key in order to activate this computer.", MessageBoxImage.Information);
            return;
         }
         // Stays null if the provider throws. The failure branch below treats null as an exception
         // and treats a result with Success false as a rejected key.
         AuthenticatedLicenseInstallResult installResult = null;
         try
         {
            installResult = authenticatedLicenseProvider.InstallAuthenticatedLicense(authenticationKeyText);
         }
         catch (Exception ex)
         {
            log.Error("Unable to install license.", ex);
         }

         if (installResult == null || !installResult.Success)
         {
            // For a rejected key, the reason and the owner's name, email and phone come from the
            // result's InvalidLicense; after an exception both are empty and the provider's
            // license text stands in for the computer ID.
            string failureReason = installResult == null ? "" : "Reason: " + installResult.Message;
            string computerID = installResult == null ? AuthenticatedLicenseProvider.GetLicenseText() : installResult.InvalidLicense.ComputerID;
            string ownerContactInfo = installResult == null ? "" : installResult.InvalidLicense.LicenseOwner.Name + " " +
                                                              installResult.InvalidLicense.LicenseOwner.Email + " " +
                                                              installResult.InvalidLicense.LicenseOwner.Phone;
            GetModel().ShowLicenseInstallFailureMessage(computerID, ownerContactInfo, failureReason);
            return;
         }

         GetModel().ShowMessage("Install Successful",
                          "The License was successfully installed.  You may now start the application.", MessageBoxImage.Information);
         // Set only after the success message; through the dependency tree this refreshes
         // ComputerID and enables the save and uninstall buttons.
         InstalledAuthenticatedLicense = installResult.AuthenticatedLicense;
      }

      private void UninstallLicense()
      {
         // Nothing is changed unless the user confirms the uninstall.
         if (!GetModel().ShowConfirmDialog("Confirm Uninstall License", "Are you sure you want to uninstall the license?"))
         {
            return;
         }

         try
         {
            // The provider's return value replaces the installed license, so the dependent buttons
            // and ComputerID update. If the call throws, the old license stays in place and only a
            // warning is shown.
            InstalledAuthenticatedLicense = authenticatedLicenseProvider.UninstallAuthenticatedLicense();
            GetModel().ShowMessage("Uninstall Successful", "The license was successfully uninstalled.", MessageBoxImage.Information);
         }
         catch (Exception ex)
         {
            log.Error("There was an uncexpected problem uninstalling the license.", ex);
            GetModel().ShowMessage("License Uninstall Failed", "The attempt to uninstall the current license failed for an unexpected reason.", MessageBoxImage.Warning);
         }
      }

      /// <summary>
      /// Loops until the export succeeds, the user cancels the save dialog, or the user answers No
      /// to the retry prompt. Each pass opens a fresh save dialog.
      /// </summary>
      private void SaveInstalledLicense()
      {
         bool success;
         // Needs an installed license; the owner's name is passed to every save dialog in the
         // loop.
         var licensedToText = InstalledAuthenticatedLicense.LicenseOwner.Name;
         do
         {
            var dialog = GetModel().ShowSaveKeyFileDialog(licensedToText, initialDirectory);
            if (!dialog.Result)
            {
               log.Debug(string.Format("User cancegled save."));
               return;
            }
            log.Debug(string.Format("Saving to file {0}", dialog.SelectedFile));

            // A false result falls through to the error and retry prompt below instead of
            // returning.
            success = authenticatedLicenseProvider.ExportAuthenticatedLicenseToFile(InstalledAuthenticatedLicense, dialog.SelectedFile);
            if (success)
            {
               log.Debug(string.Format("Save Successful: {0}", dialog.SelectedFile));
               // After a successful export, the user sees the file path and the reseller contact,
               // and may ask for the contact email to be copied; either way the method then
               // returns without looping.
               var result = GetModel().ShowLicenseSavedMessageAndPrompt(dialog.SelectedFile,
                                                                  authenticatedLicenseProductFamily.ResellerContactData.ContactName,
                                                                  authenticatedLicenseProductFamily.ResellerContactData.ContactEmail,
                                                                  authenticatedLicenseProductFamily.ResellerContactData.ContactPhone);
               if (result.CopyEmailAddress)
               {
                  log.Debug(string.Format("Copy email address to clipboard: {0}", authenticatedLicenseProductFamily.ResellerContactData.ContactEmail));
                  var copyResult = authenticatedLicenseProvider.CopyTextToClipboard(authenticatedLicenseProductFamily.ResellerContactData.ContactEmail);
                  // A copy failure shows the provider's reason as a warning; a successful copy
                  // repeats the email with instructions for pasting it.
                  if (copyResult.Failure)
                  {
                     GetModel().ShowMessage("Copy Failure", copyResult.FailureReason, MessageBoxImage.Warning);
                  }
                  else
                  {
                     GetModel().ShowMessage("Copy Success", authenticatedLicenseProductFamily.ResellerContactData.ContactEmail + "\n\n" +
                               "Your computer's clipboard has copied the email address of the person who gave you your computer license.  " +
                               "You may paste it into a new email to conntact them using CTRL+V", MessageBoxImage.Information);
                  }
               }
               return;
            }

            log.Error(string.Format("Failed to save license at: {0} to file: {1}", InstalledAuthenticatedLicense.LicenseOwner.Name, dialog.SelectedFile));
            var tryAgain = GetModel().ShowMessage("File Save Error", @"The license could not be saved to the file you specified.  This may be because the location you specified in not accessible, or you do not have permisison to write files to the location you specified.  
      
Do you wish to try again?", MessageBoxImage.Error, MessageBoxButton.YesNo);
            // Only No ends the loop; Yes, the only other answer a YesNo box gives, opens a new
            // save dialog.
            if (tryAgain == MessageBoxResult.No)
            {
               return;
            }
         } while (true);
      }

      /// <summary>
      /// Reports progress, then asks the provider for an encrypted license. Result is set to 1 when
      /// none is produced and otherwise stays null, and RunWorkerCompleted reads null as success.
      /// </summary>
      private void SaveBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
      {
         ((System.ComponentModel.BackgroundWorker)sender).ReportProgress(10, "Encrypting and writing license...");
         var authenticatedLicense = authenticatedLicenseProvider.CreateEncryptedAuthenticatedLicense(installedAuthenticatedLicense);
         if (authenticatedLicense == null)
         {
            e.Result = 1;
            return;
         }
         ((System.ComponentModel.BackgroundWorker)sender).ReportProgress(90, "Operation successful.");
         var encryptedStream = authenticatedLicense.EncryptedStream;
         // Rewinds the encrypted stream so a later reader starts at its first byte.
         encryptedStream.Position = 0L;
      }

      private void SaveBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
      {
         // A null Result means DoWork finished without setting the failure code;
         // IsStatusOperationRunning is cleared in either case, which unlocks the buttons and
         // allows the window to close.
         if (e.Result == null)
         {
            MessageBox.Show("License successfully saved locally.", "Save Successful", MessageBoxButton.OK, MessageBoxImage.Information);
         }
         IsStatusOperationRunning = false;
      }

      /// <summary>
      /// Detaches the handler that watches the given property, if one is attached.
      /// </summary>
      private void UnwatchProperty<T>(Expression<Func<T>> property)
      {
         string propertyName = GetPropertyName(property);
         PropertyChangedEventHandler handler;
         if (propertyWatches.TryGetValue(propertyName, out handler))
         {
            // The handler is detached from PropertyChanged before its dictionary entry is dropped;
            // once the entry is gone it could no longer be found by name.
            PropertyChanged -= handler;
            propertyWatches.Remove(propertyName);
         }
      }

      /// <summary>
      /// Detaches any watch on the key text, stops the timer and unhooks both worker handlers
      /// before storing the new provider, product family and license, so a repeated call leaves
      /// none of the earlier hookups behind.
      /// </summary>
      private void InitializeLicense(ResourceLicenseProvider licenseProvider, IFieldMapper productFamily, ActivationLicense installedLicense)
      {
         UnwatchProperty(() => AuthenticationKeyText);
         timer.Stop();
         saveBackgroundWorker.DoWork -= SaveBackgroundWorker_DoWork;
         saveBackgroundWorker.RunWorkerCompleted -= SaveBackgroundWorker_RunWorkerCompleted;

         authenticatedLicenseProductFamily = productFamily;
         authenticatedLicenseProvider = licenseProvider;
         InstalledAuthenticatedLicense = installedLicense;
         // The reseller key file path is kept only when a license is installed. initialDirectory
         // is then that file's folder (C:\Keys\site.key gives C:\Keys), and it is null when the
         // path is blank.
         selectedKeyFile = InstalledAuthenticatedLicense != null ? productFamily.ResellerInstallationKeyFilePath : null;
         initialDirectory = string.IsNullOrWhiteSpace(selectedKeyFile) ? null : System.IO.Path.GetDirectoryName(productFamily.ResellerInstallationKeyFilePath);
         // Runs after every field above is set, so the view adds its validation rule for the
         // license status text against the new state.
         GetModel().AddPropertyBindingsRuleToTrackLicenseStatusTextValidationProblems();
      }
   }
}
