/*
 * Holds fixed strings: the product names used in window titles, the mailbox folder names, and the
 * categories of mails that could not be migrated.
 */
namespace LotusToCloud
{
    static class MessageClass
    {
        internal static string CompanyName = "PrinoVex";
        internal static string ProductName = "LotusToCloud";
        internal static string Caption = "LotusToCloud";

        #region Folder names of a mailbox
        internal static string InboxFolderName = "Inbox";
        internal static string DraftFolderName = "Drafts";
        internal static string DeletedItemFolderName = "Trash";
        internal static string SentItemFolderName = "Sent";
        #endregion

        #region Categories of unmigrated mails
        /// <summary>
        /// Upload in UnMigratedMails visits these category folders in this order, each found
        /// through UnmigratedMailsPath.
        /// </summary>
        internal static string AttachSize = "Large_Attachment";
        internal static string BlockAttach = "Blocked_Attachments";
        internal static string MalFormMsg = "Malformed_Messages";
        internal static string TechIssues = "Technical_Issues";
        #endregion
    }
}
