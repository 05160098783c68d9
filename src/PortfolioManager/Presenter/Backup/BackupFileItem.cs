/*
 * Immutable record of one backup file: slot number, bare file name and timestamp, set once by the
 * constructor and only read afterwards.
 */
using System;

namespace PortfolioManager.Presenter.Backup
{
    public class BackupFileItem
    {
        private readonly Int32 backupNumber;
        private readonly String fileName;
        private readonly DateTime createdAt;

        public BackupFileItem(Int32 backupNumber, String fileName, DateTime createdAt)
        {
            this.backupNumber = backupNumber;
            this.fileName = fileName;
            this.createdAt = createdAt;
        }

        /// <summary>
        /// Slot index from the rotator's path list; values can skip where a slot has no file.
        /// </summary>
        public Int32 Number
        {
            get { return this.backupNumber; }
        }

        public String FileName
        {
            get { return this.fileName; }
        }

        public DateTime CreatedAt
        {
            get { return this.createdAt; }
        }
    }
}
