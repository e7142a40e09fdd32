namespace Data
{
    /// <summary>
    /// Cloud backups and restores allowed per day.
    /// </summary>
    public class ConfigBackupAndRestore
    {
        public int MaxNumberBackup = 3;

        public int MaxNumberRestore = 3;
    }
}
