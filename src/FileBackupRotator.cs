/*
 * Keeps a fixed number of numbered backup copies of an existing file. Slot paths are fixed at
 * construction. RotateBackups moves each copy one slot older, dropping the last, then copies the
 * file into slot 0. RestoreBackup copies a chosen slot back over the original.
 */
using System;
using System.IO;
using System.Linq;

public sealed class FileBackupRotator
{
    private readonly String m_OriginalFileLocation;
    private readonly String m_BackupsLocation;
    private readonly Int32 m_MaxBackups;
    private readonly String[] m_CurrentBackups;

    public FileBackupRotator(String originalFileLocation, String backupsLocation, Int32 maxBackups)
    {
        if(!File.Exists(originalFileLocation))
        {
            throw new FileNotFoundException(StringResolver.GetString(-997605514), originalFileLocation);
        }

        m_OriginalFileLocation = originalFileLocation;
        m_BackupsLocation = backupsLocation;
        m_MaxBackups = maxBackups;

        // Must follow the field assignments, since the name builder reads m_BackupsLocation and
        // m_MaxBackups.
        m_CurrentBackups = CreateOrBuildFileNames(originalFileLocation, maxBackups);
    }

    public Int32 GetBackupCount()
    {
        return m_MaxBackups;
    }

    public String[] GetBackupPaths()
    {
        // Returns the rotator's own array, so changes a caller makes to it alter the paths later
        // rotations use.
        return m_CurrentBackups;
    }

    private String[] CreateOrBuildFileNames(String originalFileLocation, Int32 maxBackups)
    {
        String[] backups = new String[maxBackups];

        var fileName = Path.GetFileNameWithoutExtension(originalFileLocation);
        var extension = Path.GetExtension(originalFileLocation);
        for(var i = 0; i < m_MaxBackups; i++)
        {
            var baseFileName = string.Format(StringResolver.GetString(-997605554), fileName, i, extension);
            backups[i] = Path.Combine(m_BackupsLocation, baseFileName);
        }

        return backups;
    }

    public void RotateBackups()
    {
        // Remove oldest backup
        var oldest = m_CurrentBackups.Last();
        PathValidator.EnsurePath(oldest);

        if(File.Exists(oldest))
        {
            File.Delete(oldest);
        }
        // Runs from the highest slot down so each destination is already empty; with 3 slots, slot
        // 2 is deleted, then 1 moves to 2 and 0 moves to 1.
        for(var i = m_MaxBackups - 2; i >= 0; i--)
        {
            var source = m_CurrentBackups[i];
            var destination = m_CurrentBackups[i + 1];

            if(File.Exists(source))
            {
                File.Move(source, destination);
            }
        }

        // create back ups
        File.Copy(m_OriginalFileLocation, m_CurrentBackups.First(), false);
    }

    public Boolean RestoreBackup(int backup)
    {
        var backupLocation = m_CurrentBackups[backup];

        // A missing slot returns false and leaves the original untouched; otherwise the original
        // is overwritten.
        if(!File.Exists(backupLocation))
        {
            return false;
        }

        File.Copy(backupLocation, m_OriginalFileLocation, true);
        return true;
    }
}
