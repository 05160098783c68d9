/*
 * Lets the user pick one existing rolling backup from a dialog. The constructor takes a snapshot
 * of the backup paths that currently have a file on disk and turns them into a list of items
 * numbered by their slot; the view binds to that list and to the selected item. Cancel just closes
 * the model, while OK closes it only when an item is selected, and otherwise shows an error
 * message and leaves the dialog open. CancelClicked and SelectedBackupFileItem carry the result
 * once the dialog has closed.
 */
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace PortfolioManager.Presenter.Backup
{
    public class SelectRollingFileBackupPresenter : ModelHolderBase<ISelectBackupView>
    {
        private readonly ICommand cancelCommand;
        private readonly ICommand okCommand;
        /// <summary>
        /// Built once in the constructor, so files that appear or vanish later are not reflected.
        /// </summary>
        private readonly List<BackupFileItem> backupFileItems;
        private BackupFileItem selectedBackupFileItem;
        /// <summary>
        /// Starts true so that any close other than a successful OK, including the cancel command,
        /// reports a cancel.
        /// </summary>
        private Boolean cancelClicked = true;

        public SelectRollingFileBackupPresenter(ISelectBackupView view, FileBackupRotator rollingFileBackup)
            : base(view)
        {
            this.backupFileItems = CreateBackupFileItems(rollingFileBackup);
            this.cancelCommand = new RelayCommand(() => this.GetModel().Close());
            this.okCommand = new RelayCommand(this.SelectBackup);
        }

        public ICommand CancelCommand
        {
            get { return this.cancelCommand; }
        }

        public ICommand OkCommand
        {
            get { return this.okCommand; }
        }

        public IReadOnlyList<BackupFileItem> BackupFileItems
        {
            get { return this.backupFileItems; }
        }

        public BackupFileItem SelectedBackupFileItem
        {
            get { return selectedBackupFileItem; }
            set { SetProperty(ref this.selectedBackupFileItem, value, () => this.GetPropertyName(() => this.SelectedBackupFileItem), new { this.SelectedBackupFileItem }); }
        }

        public Boolean CancelClicked
        {
            get { return this.cancelClicked; }
            private set { this.cancelClicked = value; }
        }

        private static List<BackupFileItem> CreateBackupFileItems(FileBackupRotator rollingFileBackup)
        {
            List<BackupFileItem> backupFileItems = new List<BackupFileItem>(
                rollingFileBackup.GetBackupCount());

            // The loop index is the slot number, so with three paths and the second missing on
            // disk, the items are numbered 0 and 2; the capacity from GetBackupCount is only a
            // starting size.
            for (Int32 backupNumber = 0; backupNumber < rollingFileBackup.GetBackupPaths().Length; backupNumber++)
            {
                String backupFileName = rollingFileBackup.GetBackupPaths()[backupNumber];
                if (File.Exists(backupFileName))
                {
                    // CreatedAt is filled from the last write time, which the rotator's copy and
                    // moves keep and reading does not change. The creation time would not do: a
                    // slot re-created right after its file moved on takes over that file's
                    // creation time (file system tunneling).
                    DateTime lastWriteTime = File.GetLastWriteTime(backupFileName);
                    BackupFileItem backupFileItem = new BackupFileItem(backupNumber, Path.GetFileName(backupFileName), lastWriteTime);
                    backupFileItems.Add(backupFileItem);
                }
            }

            return backupFileItems;
        }

        private void SelectBackup()
        {
            if (this.SelectedBackupFileItem != null)
            {
                // CancelClicked is cleared before Close, so it is already false when code that
                // reacts to the close reads it.
                this.CancelClicked = false;
                this.GetModel().Close();
            }
            else
            {
                this.GetModel().GetSelectionState().ShowMessage(
                    StringResolver.GetString(-997544156),
                    StringResolver.GetString(-997472284),
                    MessageBoxButton.OK,
                    MessageBoxImage.Error, 
                    MessageBoxResult.None);
            }
        }
    }
}
