/*
 * Holds shared string values for the migration code: database table names, including the
 * HOUSEKEEPING and QUEUE tables that Store writes to, and labels for categories of message
 * problems such as large, blocked, malformed, encrypted or corrupt items.
 */
namespace QUARENOR.Migration.Cloud
{
    static class MessageClass
    {
        #region Data Members

        internal static string HouseKeepingTabName = "HOUSEKEEPING";
        /// <summary>
        /// Store adds each new hash here and deletes the row once it has been placed in its target
        /// table.
        /// </summary>
        internal static string QueueTabName = "QUEUE";
        internal static string UserTabName = "TBL_User";
        internal static string UserLogTabName = "TBL_User_Logs";
        internal static string FolderTabName = "FOLDER_HISTORY";
        internal static string UserPolTabName = "TBL_47";


        #region Display Message About Notes Item
        internal static string AttachSize = "Large_Attachment";
        internal static string BlockAttach = "Blocked_Attachments";
        internal static string MalFormMsg = "Malformed_Messages";
        internal static string EncryptedMsg = "Encrypted_Messages";
        internal static string CorruptAttach = "Corrupt_Attachment";
        internal static string TechIssues = "Technical_Issues";
        #endregion

        #endregion
    }
}
