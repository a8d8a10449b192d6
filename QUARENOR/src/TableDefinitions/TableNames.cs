/*
 * Holds the table names and fixed string values that the services build their queries from;
 * FolderHistoryService and UserLogService read the user, log, folder history and policy table
 * names.
 */
namespace TableDefinitions
{
    internal static class TableNames
    {
        /// <summary>
        /// These fields are static but not readonly, so an assignment anywhere changes the target
        /// of every later query.
        /// </summary>
        internal static string HousekeepingSchema = "HOUSEKEEPING";
        internal static string QueueName = "QUEUE";
        internal static string UserTable = "TBL_User";
        internal static string UserLogTable = "TBL_User_Logs";
        internal static string FolderHistoryTable = "FOLDER_HISTORY";
        internal static string PolicyTable="TBL_47";
        internal static string LargeAttachmentCategory = "Large_Attachment";
        internal static string BlockedAttachmentsCategory = "Blocked_Attachments";
        internal static string MalformedMessagesCategory = "Malformed_Messages";
        internal static string EncryptedMessagesCategory = "Encrypted_Messages";
        internal static string CorruptAttachmentCategory = "Corrupt_Attachment";
        internal static string TechnicalIssuesCategory = "Technical_Issues";
    }
}
