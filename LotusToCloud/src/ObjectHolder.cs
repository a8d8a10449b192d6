namespace LotusToCloud
{
    /// <summary>
    /// What the windows and the migration classes share while the program runs.
    /// </summary>
    static class ObjectHolder
    {
        internal static string DomainName = "";
        /// <summary>
        /// When this is 1, an NSF file that cannot be opened closes the main form instead of only
        /// being logged.
        /// </summary>
        internal static int TotalNsfFilesSelected = 0;
        internal static bool IsFileEncrypted = false;
        internal static MainForm obj_MainForm = null;
        internal static FilterUsrCntrl obj_FilterUsrCntrl = null;
        internal static NSFReader obj_NsfReader = null;
        internal static string CurrentNsfName = null;
        internal static string CurrentFilePath = null;
        internal static int OtherUnmigratedMails = 0;
    }
}
