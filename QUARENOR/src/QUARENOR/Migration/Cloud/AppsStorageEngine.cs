/*
 * Exposes static entry points for a migration run, such as checking and recording mail and
 * non-mail content, tracking folders, creating, updating and reading user log entries, and
 * uploading EML content. Almost every method builds a new helper object, forwards its arguments
 * unchanged and returns that helper's result as is. UploadEML is the one exception: it uses an
 * uploader the caller passes in. Nothing is kept between calls, so any order, such as checking for
 * a duplicate before storing, is left to the caller.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using QUARENOR.Migration.BL;

namespace QUARENOR.Migration.Cloud
{
    public static class AppsStorageEngine
    {
        #region [ EmailMessage ]
        /// <summary>
        /// Every method carries NoInlining, which stops the JIT from inlining these thin wrappers,
        /// so each one keeps its own stack frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Store(string domain, string gAppsUserName, string labelName, string emlContent)
        {
            // A fresh Store is built on each call, so nothing from earlier calls is reused.
            Store mailStorageClient = new Store();
            mailStorageClient.GenerateAndAddHashCodeMail(gAppsUserName, labelName, emlContent);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsDuplicateMail(string domain, string gAppsUserName, string labelName, string emlContent)
        {
            // IsDuplicateMail takes the same four arguments as Store, so a caller can pass the
            // same values to both.
            DuplicateMail duplicateMailChecker = new DuplicateMail();
            bool result = duplicateMailChecker.IsDupMail(domain, gAppsUserName, labelName, emlContent);
            return result;
        }
        #endregion
        #region [ UserLog ]

        /// <summary>
        /// Forwards to InitiateUser and returns its string result without checking it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Initiate(string domain, string gAppsUserName, string sourceType, string p_IMAPServerName)
        {
            UserLogging.UserLogService userLogService = new UserLogging.UserLogService();
            String result = userLogService.InitiateUser(domain, gAppsUserName, sourceType, p_IMAPServerName);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddFolder(string gAppsUserName, string sourceType, string gAppsLabelName)
        {
            // AddFolder and IsDuplicateFolder take the same three arguments, so a folder recorded
            // here can be looked up with those same values.
            FolderTracking.FolderHistoryService folderHistoryService = new FolderTracking.FolderHistoryService();
            folderHistoryService.AddFolderCall(gAppsUserName, sourceType, gAppsLabelName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsDuplicateFolder(string gAppsUserName, string sourceType, string gAppsLabelName)
        {
            FolderTracking.FolderHistoryService folderHistoryService = new FolderTracking.FolderHistoryService();
            bool result = folderHistoryService.IsDuplicateFolder(gAppsUserName, sourceType, gAppsLabelName);
            return result;
        }
        
        #endregion

        #region[ Log ]

        /// <summary>
        /// Four UpdateUserLog overloads take only strings and differ only in how many they take. A
        /// call with 6 strings binds here, 8 binds to the next, 7 to the third and 5 to the last.
        /// Because all parameters are strings, swapping two arguments still compiles.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool UpdateUserLog(String f_userLogID,String f_emailCnt,String f_calCnt,String f_contactCnt,String f_errorCnt,String f_status)
        {
            UserLogging.UserLogService userLogService = new UserLogging.UserLogService();
            // This overload calls UpdateUserLogCounts, while the 8-argument overload calls
            // IncrementUserLogCounts on the same service.
            bool result = userLogService.UpdateUserLogCounts(f_userLogID, f_emailCnt, f_calCnt, f_contactCnt, f_errorCnt, f_status);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool UpdateUserLog(String f_userName,string sourceType,String f_userLogID, String f_emailCnt, String f_calCnt, String f_contactCnt, String f_errorCnt,String status)
        {
            UserLogging.UserLogService userLogService = new UserLogging.UserLogService();
            bool result = userLogService.IncrementUserLogCounts(f_userName,sourceType,f_userLogID, f_emailCnt, f_calCnt, f_contactCnt, f_errorCnt,status);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool UpdateUserLog(String f_userName, string sourceType, String f_emailCnt, String f_calCnt, String f_contactCnt, String f_errorCnt, String status)
        {
            // Here Initiate names the Initiate type, not the static Initiate method of this class;
            // type lookup in a declaration skips the method group.
            Initiate initiate = new Initiate();
            bool result = initiate.UpdateUserLog(f_userName, sourceType, f_emailCnt, f_calCnt, f_contactCnt, f_errorCnt, status);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool UpdateUserLog(String f_userLogID, String f_emailCnt, String f_calCnt, String f_contactCnt, String f_errorCnt)
        {
            Initiate initiate = new Initiate();
            // Unlike the 7-argument overload, this one passes no status and calls
            // UpdateUserLogCall.
            bool result = initiate.UpdateUserLogCall(f_userLogID, f_emailCnt, f_calCnt, f_contactCnt, f_errorCnt);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCurrUserPolCount()
        {
            UserLogging.UserLogService userLogService = new UserLogging.UserLogService();
            // Returns the service's string as is, with no parsing into a number.
            string result = userLogService.GetUserPolicyCount();
            return result;
        }
        #endregion

        #region[ GetDetails ]

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable GetUserLogList()
        {
            UserLogging.UserLogService userLogService = new UserLogging.UserLogService();
            // The three GetUserLogList overloads differ by arity. No arguments calls
            // getUserLogList, one string calls GetUserLogById, and two strings call
            // GetUserLogByFile.
            DataTable result = userLogService.getUserLogList();
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable GetUserLogList(String userName,string sourceType)
        {
            UserLogging.UserLogService userLogService = new UserLogging.UserLogService();
            DataTable result = userLogService.GetUserLogByFile(userName, sourceType);
            return result;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable GetUserLogList(String ID)
        {
            UserLogging.UserLogService userLogService = new UserLogging.UserLogService();
            DataTable result = userLogService.GetUserLogById(ID);
            return result;
        }
        #endregion

        #region[ UploadEML ]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int UploadEML(string p_domain, string p_UserName,string p_Password, string SourceType, UploadEMLToGApps uploadEMLToGAppsObj, string p_userLogID)
        {
            // The caller owns uploadEMLToGAppsObj, so any state it holds lasts across calls.
            // Upload's int result is returned unchanged.
            int result = uploadEMLToGAppsObj.Upload(p_domain, p_UserName, p_Password, SourceType, p_userLogID);
            return result;
        }
        #endregion

        #region[ NonMail ]

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StoreNonMail(string gAppsUserName, string content)
        {
            // Non-mail content is passed with only the user name, with no domain or label as in
            // Store.
            Store mailStorageClient = new Store();
            mailStorageClient.GenerateAndAddHashCodeNonMail(gAppsUserName,content);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool isDuplicateNonMail(string gAppsUserName, string content)
        {
            // Uses the same DuplicateMail type as IsDuplicateMail but calls IsDupNonMail with only
            // user and content.
            DuplicateMail duplicateMailChecker = new DuplicateMail();
            bool result = duplicateMailChecker.IsDupNonMail(gAppsUserName, content);
            return result;
        }
        
        #endregion
    }
}
