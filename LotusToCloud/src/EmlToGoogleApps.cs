/*
 * Migrates mail messages to Google Apps through the email migration MailItemService, tracks
 * per-user failures on disk and reports progress through events. ProcessNsfMailMigration stores
 * the run's user, mailbox path, service and folder dictionary in fields, then hands control to
 * TraverseFolder and returns the mail count reached. The helpers turn Lotus Notes or Outlook
 * folder names into Google labels or mail properties, and CreateEmptyFolder makes a label exist by
 * uploading a dummy message. For a failed mail, catchException saves its EML under an
 * UnmigratedMails tree through SaveUnmigratedMail and appends a row to the user's error CSV with
 * writeToFile. writeToFile reads m_strMailBoxPath and getOriginalFolderName reads
 * FolderDictionary, so ProcessNsfMailMigration must set both first.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Google.GData.Client;
using Google.GData.Extensions;
using Google.GData.Apps.Migration;
using Google.GData.Extensions.Apps;
using log4net;
using log4net.Config;
using PrinoVex.Gadgets;

namespace LotusToCloud
{
    public partial class EmlToGoogleApps
    {
        /// <summary>
        /// One logger shared by all instances; the static constructor creates it before any
        /// instance exists.
        /// </summary>
        public static ILog m_objLogFile;
        /// <summary>
        /// ProcessNsfMailMigration returns this value as the mail count, both after a normal
        /// traversal and after an exception.
        /// </summary>
        private int m_iMailCnt;
        private string NsfUserName;
        private string userEmail;
        private string Password;
        /// <summary>
        /// Written into every error CSV row; it stays null until ProcessNsfMailMigration assigns
        /// it.
        /// </summary>
        private string m_strMailBoxPath;
        private MailItemService mailItemService;
        private string ErrorEmlPath;
        private bool IsErrorEml;
        /// <summary>
        /// catchException raises this and sets it back to 0 once the save and log steps finish; if
        /// they throw, it stays raised.
        /// </summary>
        private int cntErrorOccured;
        /// <summary>
        /// Maps original folder names (keys) to folder paths (values); getOriginalFolderName
        /// searches it by value, not by key.
        /// </summary>
        public Dictionary<string, string> FolderDictionary;
        private int m_mailCount;
        /// <summary>
        /// Running total of mails saved as unmigrated; SaveUnmigratedMail raises it before the save
        /// and reports it through GetErrorCountEvent and the resume log.
        /// </summary>
        public int m_errorCount;
        private object m_Object;
        private System.Configuration.TimeSpanSecondsConverter m_TSSecondConvertor;
        public static long m_DecrementedCount;

        public delegate void OnGetCount(string nsfFileName, string count);
        public event OnGetCount GetCountEvent
        {
            // Synchronized on an instance accessor locks on this, so adding and removing handlers
            // is serialized with each other and with the lock(this) block in catchException.
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
            add { m_GetCount += value; }
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
            remove { m_GetCount -= value; }
        }
        /// <summary>
        /// Backing delegate for GetCountEvent; code in this class checks it for null and invokes it
        /// directly.
        /// </summary>
        OnGetCount m_GetCount;

        public delegate void OnMigrationSpeed(string nsfFileName, string speed);
        public event OnMigrationSpeed MigrationSpeed
        {
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
            add { m_MigrationSpeed += value; }
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
            remove { m_MigrationSpeed -= value; }
        }
        OnMigrationSpeed m_MigrationSpeed;


        /// <summary>
        /// Raised by SaveUnmigratedMail with the source file path and the new error total as text.
        /// </summary>
        public delegate void OnGetErrorCount(string nsfFileName, string count);
        public event OnGetErrorCount GetErrorCountEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
            add { m_GetErrorCount += value; }
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
            remove { m_GetErrorCount -= value; }
        }
        /// <summary>
        /// Backing delegate for GetErrorCountEvent; it is null until a handler subscribes, and
        /// SaveUnmigratedMail skips the call in that case.
        /// </summary>
        OnGetErrorCount m_GetErrorCount;


        public delegate void UpdateTest(string abc);
        public event UpdateTest RedLibTest
        {
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
            add { m_RedLibTest += value; }
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
            remove { m_RedLibTest -= value; }
        }
        UpdateTest m_RedLibTest;

        public delegate void OnGetDupCount(string nsfFileName, string count);
        public event OnGetDupCount GetDupCountEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
            add { m_GetDupCount += value; }
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
            remove { m_GetDupCount -= value; }
        }
        OnGetDupCount m_GetDupCount;


        /// <summary>
        /// Sets the per-run fields, then walks folderPath through TraverseFolder, passing the
        /// remaining arguments on. Any exception is logged and swallowed, so the returned count
        /// looks the same whether the run finished or stopped partway.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ProcessNsfMailMigration(string NsfEmlPath, string UserName, string p_password, MailItemService obj_MailItemService, Dictionary<string, string> m_FolderDictionary, string folderPath, string mailBoxPath, string Subject, int m_MailSize, string emlContent, string p_attachmentPath, string p_UnDestPath, bool p_isStarredEmail, string p_notesID, string p_strNSFFilePath, string p_mode)
        {
            int iReturnValue;
            try
            {
                FolderDictionary = m_FolderDictionary;
                NsfUserName = UserName;
                // Trim applies to the whole joined string, e.g. "user1" and " example.com " give
                // "user1@ example.com" with the inner space kept.
                userEmail = (UserName + "@" + ObjectHolder.DomainName).Trim();
                Password = p_password;
                m_strMailBoxPath = mailBoxPath;
                string emailDomain = ObjectHolder.DomainName.Trim();

                // The attachment path is stored as the current NSF name in shared state and is
                // also passed twice to TraverseFolder.
                ObjectHolder.CurrentNsfName = p_attachmentPath;
                mailItemService = obj_MailItemService;
                const bool IsParent = true;

                // NameSpace is the last path segment, e.g. "C:\Eml\Inbox" gives "Inbox".
                var folder = new DirectoryInfo(folderPath);
                var NameSpace = folder.Name;

                TraverseFolder(NsfEmlPath, NameSpace, folder, IsParent, emailDomain, mailItemService, p_attachmentPath, p_attachmentPath, folderPath, Subject, m_MailSize, emlContent, p_UnDestPath, p_isStarredEmail, p_notesID, p_strNSFFilePath, p_mode);
                iReturnValue = m_iMailCnt;
            }
            catch (Exception exx)
            {
                m_objLogFile.Error("Function:EmlToGoogleApps class -> ProcessNsfMailMigration: ");
                m_objLogFile.Error("Message : " + exx.Message);
                m_objLogFile.Error("StackTrace : " + exx.StackTrace);
                iReturnValue = m_iMailCnt;
            }
            return iReturnValue;
        }

        /// <summary>
        /// Records one mail that failed: saves its EML in the TechIssues category, adds a CSV row
        /// with the exception message, logs the message and stack trace and adds one to
        /// ObjectHolder.OtherUnmigratedMails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void catchException(string FolderName, string Subject, string emlContent, string p_notesID, string p_strNSFFilePath, string p_mode, string UserName, string exMsg, string exStackTrace)
        {
            try
            {
                cntErrorOccured++;
                
                string emlPath;
                // The save and the CSV row for one mail run under the same monitor as the event
                // accessors, so they are not interleaved with another caller holding lock(this).
                lock (this)
                {
                    // SaveUnmigratedMail can return an empty or partial path when it fails;
                    // writeToFile then records whatever path it gets.
                    emlPath = SaveUnmigratedMail(UserName, p_strNSFFilePath, emlContent, p_notesID, MessageClass.TechIssues, p_mode);
                    writeToFile(MessageClass.TechIssues, FolderName, Subject, UserName, emlPath, exMsg, p_strNSFFilePath);
                }

                m_objLogFile.Error("EmlToGoogleApps class -> TraverseFolder() :For Loop : " + exMsg);
                m_objLogFile.Error("EmlToGoogleApps class -> TraverseFolder() :For Loop :" + exStackTrace);
                cntErrorOccured = 0;
                ObjectHolder.OtherUnmigratedMails++;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("Function:EmlToGoogleApps class -> TraverseFolder : ");
                m_objLogFile.Error("Message : " + ex.Message);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Counts the failure, notifies listeners, updates the user log in resume mode, then writes
        /// emlContent to &lt;UnmigratedMails path&gt;\&lt;notesID&gt;.eml and returns that path. If
        /// a step throws, the path built so far is returned: "" before the folder is known, or the
        /// folder or file path after.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string SaveUnmigratedMail(string userName, string SourceType, string emlContent, string notesID, string category, string p_mode)
        {
            string strEmlPath = "";
            try
            {
                // DoEvents pumps the Windows Forms message queue so the UI keeps repainting while
                // errors pile up.
                Application.DoEvents();
                // The count goes up before anything is written, so a failed file write still
                // counts as an error.
                m_errorCount++;
                if (m_GetErrorCount != null)
                {
                    m_GetErrorCount(SourceType, m_errorCount.ToString());
                }
                // The mode test ignores case; a null p_mode throws here and is caught, after the
                // count was already raised and reported.
                if (p_mode.ToUpper() == "RESUME")
                {
                    // Resume runs store the current error total in the user log with status
                    // "ACTIVE".
                    QUARENOR.Migration.Cloud.AppsStorageEngine.UpdateUserLog(userName, SourceType, "0", null, null, m_errorCount.ToString(), "ACTIVE");

                }
                Application.DoEvents();
                strEmlPath = UnmigratedMailsPath(userName, SourceType, category);

                // notesID becomes the file name; StreamWriter(path) truncates an existing file, so
                // a repeated notesID overwrites the earlier EML.
                strEmlPath = Path.Combine(strEmlPath, notesID + ".eml");
                StreamWriter strOp = new StreamWriter(strEmlPath);
                strOp.WriteLine(emlContent);
                strOp.Close();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("EMLToGApps -> saveUnmigratedMail ->" + ex.Message + ex.StackTrace);
            }
            return strEmlPath;
        }

        /// <summary>
        /// Builds and creates
        /// &lt;StartupPath&gt;\UnmigratedMails\&lt;userName&gt;\&lt;name&gt;_&lt;ext&gt;, with
        /// category as one more folder when it is non-empty. E.g. SourceType "D:\mail\box.nsf" and
        /// category "X" give ...\UnmigratedMails\&lt;userName&gt;\box_nsf\X.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string UnmigratedMailsPath(string userName, string SourceType, string category)
        {
            string strExtesion = "";
            string strFileName = "";
            string strPath = "";
            try
            {
                strPath = Path.Combine(Application.StartupPath, "UnmigratedMails");
                if (!Directory.Exists(strPath))
                {
                    Directory.CreateDirectory(strPath);
                }
                strExtesion = Path.GetExtension(SourceType);
                // The leading dot is removed, so ".nsf" becomes "nsf"; a source with no extension
                // gives "", and the folder name ends in "_".
                strExtesion = strExtesion.TrimStart(new char[] { '.' });

                strFileName = Path.GetFileNameWithoutExtension(SourceType);

                // A null or empty category returns the source-level folder, which writeToFile uses
                // so all categories share one error CSV.
                if (category != null && category != "")
                {
                    strPath = strPath + @"\" + userName + @"\" + strFileName + "_" + strExtesion + @"\" + category;
                }
                else
                {
                    strPath = strPath + @"\" + userName + @"\" + strFileName + "_" + strExtesion;
                }


                // Directory.CreateDirectory creates every missing parent too, so the user and
                // source folders appear together.
                if (!Directory.Exists(strPath))
                {
                    Directory.CreateDirectory(strPath);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("EMLToGApps class -> UnmigratedMailsPath() : " + ex.Message + ex.StackTrace);
            }
            return strPath;
        }

        /// <summary>
        /// Outlook mode only: adds a label from a slash-separated folder path to entries[0] and
        /// returns false once a label is added. Otherwise IsParent comes back unchanged, so other
        /// modes and a null name add nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool createGoogleLabelForOutlook(string emlPath, bool IsParent, string NewFolderName, MailItemEntry[] entries)
        {
            if (FilterUsrCntrl.m_strOptionSelected == "OutlookToGoogleApps") //outlook to google apps migration
            {
                if (NewFolderName != null)
                {
                    string[] NewFolderNameSplit = NewFolderName.Split('/');
                    string tempFolderName = "";
                    // The standard top-level folder names are matched without regard to case.
                    if (NewFolderNameSplit[0].ToUpper() == "INBOX" || NewFolderNameSplit[0].ToUpper() == "DRAFTS" || NewFolderNameSplit[0].ToUpper() == "DELETED ITEMS" || NewFolderNameSplit[0].ToUpper() == "SENT ITEMS")
                    {
                        // The first segment is renamed only when subfolders follow, e.g.
                        // "Inbox/Projects" becomes MessageClass.InboxFolderName + "/Projects",
                        // while a plain "Inbox" keeps its name.
                        if (NewFolderNameSplit.Length > 1)
                        {
                            switch (NewFolderNameSplit[0].ToUpper())
                            {
                                case "INBOX":
                                    NewFolderNameSplit[0] = MessageClass.InboxFolderName;
                                    break;
                                case "DRAFTS":
                                    NewFolderNameSplit[0] = MessageClass.DraftFolderName;
                                    break;
                                case "DELETED ITEMS":
                                    NewFolderNameSplit[0] = MessageClass.DeletedItemFolderName;
                                    break;
                                case "SENT ITEMS":
                                    NewFolderNameSplit[0] = MessageClass.SentItemFolderName;
                                    break;
                            }
                        }

                        // Runs after the switch, so it catches a lone "Deleted Items" (any case),
                        // which becomes the label "Trash".
                        if (NewFolderNameSplit[0].ToUpper() == "DELETED ITEMS")
                        {
                            NewFolderNameSplit[0] = "Trash";
                        }

                        // Rejoins the segments and drops empty ones, e.g. "Sent Items/" splits
                        // into two parts, the first is renamed, and the trailing empty part is
                        // dropped.
                        foreach (string FolderValues in NewFolderNameSplit)
                        {
                            if (FolderValues == "")
                                continue;
                            if (tempFolderName == "")
                            {
                                tempFolderName = FolderValues;
                            }
                            else
                            {
                                tempFolderName = tempFolderName + "/" + FolderValues;
                            }
                        }
                        // Backslashes become slashes, which Google reads as label nesting.
                        tempFolderName = tempFolderName.Replace(@"\", "/");
                        // entries must hold at least one entry; the label is added to the first
                        // one only.
                        entries[0].Labels.Add(new LabelElement(tempFolderName));
                        IsParent = false; //I set this to false here bcoz, as the following mails are not the  part of Folders, they are the part of subfolders
                    }
                    else
                    {
                        entries[0].Labels.Add(new LabelElement(NewFolderName));
                        IsParent = false; //I set this to false here bcoz, as the following mails are not the  part of Folders, they are the part of subfolders
                    }
                }
            }
            return IsParent;
        }

        /// <summary>
        /// Top-level Inbox, Drafts and Sent become mail properties, and Trash and JunkMail become
        /// the "Trash" and "Spam" labels. Any other name, or any of these below the top level,
        /// becomes a plain label, and false is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool mapLotusNotesFolderToGoogle(string FolderName, bool IsParent, MailItemEntry[] entries)
        {
            if (FolderName == "Inbox" && IsParent)
            {
                entries[0].MailItemProperties.Add(MailItemPropertyElement.INBOX);
            }
            else if (FolderName == "Drafts" && IsParent)
            {
                entries[0].MailItemProperties.Add(MailItemPropertyElement.DRAFT);
            }
            else if (FolderName == "Sent" && IsParent)
            {
                entries[0].MailItemProperties.Add(MailItemPropertyElement.SENT);
            }
            else if (FolderName == "Trash" && IsParent)
            {
                entries[0].Labels.Add(new LabelElement("Trash"));
            }
            else if (FolderName == "JunkMail" && IsParent)
            {
                entries[0].Labels.Add(new LabelElement("Spam"));
            }
            else
            {
                // E.g. a subfolder called "Inbox" (IsParent false) ends here and becomes an
                // ordinary "Inbox" label, not the Inbox property.
                entries[0].Labels.Add(new LabelElement(FolderName));
                IsParent = false;
            }
            return IsParent;
        }

        /// <summary>
        /// In Outlook mode, renames "Deleted Items" to "Trash", "Sent Items" to "Sent" and
        /// MessageClass.InboxFolderName to "Inbox" with exact, case-sensitive matches; other modes
        /// get the name back unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string mapOutlookFolderToGoogle(string FolderName)
        {
            if (FilterUsrCntrl.m_strOptionSelected == "OutlookToGoogleApps")
            {
                if (FolderName == "Deleted Items")
                {
                    FolderName = "Trash";
                }
                if (FolderName == "Sent Items")
                {
                    FolderName = "Sent";
                }
                if (FolderName == MessageClass.InboxFolderName)
                {
                    FolderName = "Inbox";
                } 
            }
            return FolderName;
        }


        /// <summary>
        /// With a NewFolderName, NSF mode uses it as is and other modes use dir.Name; a "^" is then
        /// removed and the result trimmed, e.g. "Projects ^" becomes "Projects". Without a
        /// NewFolderName, dir.Name is returned as is, "^" included.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string processFolderName(string FolderName, DirectoryInfo dir, string NewFolderName)
        {
            if (NewFolderName != null)
            {
                if (FilterUsrCntrl.m_strOptionSelected == "NsfToGoogleApps")
                {
                    FolderName = NewFolderName;
                }
                else
                {
                    string[] FolderNameSplit = NewFolderName.Split('/');
                    FolderName = FolderNameSplit[FolderNameSplit.Length - 1];
                    FolderName = dir.Name;
                }
                if (FolderName.Contains("^"))
                {
                    FolderName = FolderName.Replace("^", "");
                    FolderName = FolderName.Trim();
                }
            }
            else
            {
                FolderName = dir.Name;
            }

            return FolderName;
        }



        /// <summary>
        /// Appends one speed row to Speed_&lt;userName&gt;.csv in the startup folder and writes the
        /// header only when the file is new.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteSpeedToCsv(string userName, string m_FolderName, string m_MailSubject, double m_Kbps, int m_MailSize)
        {
            string AppPath = Application.StartupPath;
            if (!Directory.Exists(AppPath))
            {
                Directory.CreateDirectory(AppPath);
            }
            AppPath = AppPath + "\\Speed_" + userName + ".csv";
            StreamWriter objStr;
            if (!File.Exists(AppPath))
            {
                objStr = new StreamWriter(AppPath);
                objStr.WriteLine("Folder Name,Subject,KiloBytes/Sec,Mail Size(Bytes)");
            }
            else
            {
                objStr = new StreamWriter(AppPath, true);
            }
            // Text fields go through csvField; the rate and size are written as plain numbers.
            objStr.WriteLine(csvField(m_FolderName) + "," + csvField(m_MailSubject) + "," + m_Kbps.ToString() + "," + m_MailSize);
            objStr.Close();
        }

      

        /// <summary>A CSV field, quoted when it holds a comma, a quote or a line break.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string csvField(string value)
        {
            // E.g. He said "hi", ok becomes "He said ""hi"", ok" with outer quotes; a value with
            // none of the four characters, or null, is returned unchanged.
            return value != null && value.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) >= 0 ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
        }

        /// <summary>
        /// Appends one failure row to &lt;userName&gt;_Error.csv in the user's source-level
        /// unmigrated folder and writes the header when the file is new. File size is 0 when the
        /// EML does not exist; an empty EMLFilePath makes FileInfo throw, so the row is skipped and
        /// only the log gets an entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void writeToFile(string Category, string FolderName, string Subject, string UserName, string EMLFilePath, string reason, string SourceType)
        {
            try
            {
                TextWriter tw = null;
                string AppPath = null;
                System.IO.FileInfo FI = new System.IO.FileInfo(EMLFilePath);
                long FileSize = FI.Exists ? FI.Length : 0;

                // A null category keeps the CSV above the category folders, so every category for
                // a source adds to one file.
                AppPath = UnmigratedMailsPath(UserName,SourceType,null);

                if (!Directory.Exists(AppPath))
                {
                    Directory.CreateDirectory(AppPath);
                }
                AppPath = AppPath + "\\" + UserName + "_Error.csv"; //File name is updated with the User name
                if (!File.Exists(AppPath))
                {
                    tw = new StreamWriter(AppPath);

                    tw.WriteLine("Category,UserName,Mailbox Path,DateTime,Folder,Subject,EML Path,File Size,Reason");
                }
                else
                {
                    tw = new StreamWriter(AppPath, true);
                }

                // Category and UserName go in as they are, the timestamp uses the current
                // culture's format, and the remaining text fields are escaped.
                tw.WriteLine(Category + "," + UserName + "," + csvField(m_strMailBoxPath) + "," + System.DateTime.Now.ToString() + "," + csvField(FolderName) + "," + csvField(Subject) + "," + csvField(EMLFilePath) + "," + FileSize.ToString() + "," + csvField(reason));
                tw.Flush();
                tw.Close();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("Function:EmlToGoogleApps class -> writeToFile");
                m_objLogFile.Error("Message : " + ex.Message);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Makes a label exist even for an empty folder by uploading a generated dummy message
        /// carrying that label as a one-entry batch. Top-level system folders are skipped, since
        /// Gmail already has them. Returns false after a batch call that does not throw; after an
        /// exception, IsParent is returned unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CreateEmptyFolder(string FolderName, bool IsParent, string domain, MailItemService mailItemService, string UserName)
        {
            if ((FolderName == "Inbox" || FolderName == "Drafts" || FolderName == "Sent" || FolderName == "Trash" || FolderName == "JunkMail") && IsParent)
            {
            }
            else
            {
                try
                {
                    MailItemEntry[] folderEntries = new MailItemEntry[1];
                    // The next lines read the dummy message back from StartupPath\dummy.eml, so it
                    // must be written there.
                    ObjectHolder.obj_NsfReader.CreateDummyEmlFile("Dummy Mail of : " + FolderName + "  Folder");
                    string emlPath = (Application.StartupPath + "\\dummy.eml").Trim();
                    String eml = System.IO.File.ReadAllText(emlPath);
                    folderEntries[0] = new MailItemEntry();
                    folderEntries[0].Rfc822Msg = new Rfc822MsgElement(eml);

                    if (FilterUsrCntrl.m_strOptionSelected == "OutlookToGoogleApps")
                    {

                        // Outlook paths drop leading backslashes and then their first segment,
                        // e.g. "\\Archive\\Inbox\\A" becomes "Inbox\\A"; a name with no backslash
                        // is kept whole.
                        FolderName = FolderName.TrimStart('\\');
                        FolderName = FolderName.TrimStart('\\'); //Done To remove '\\' from starting of path.(if Primary folder is '\\Archive\\xx^ddd then it returns //xx^ddd as output)

                        if (FolderName.Contains(@"\"))
                        {
                            FolderName = FolderName.Substring(FolderName.IndexOf('\\'));
                        }
                        FolderName = FolderName.TrimStart('\\');
                        string[] strFolderNameArr = FolderName.Split(new char[] { '\\' });
                        string tempFolderName = "";
                        // Unlike createGoogleLabelForOutlook, the first segment is renamed here
                        // even when it has no subfolders.
                        if (strFolderNameArr[0].ToUpper() == "INBOX" || strFolderNameArr[0].ToUpper() == "DRAFTS" || strFolderNameArr[0].ToUpper() == "DELETED ITEMS" || strFolderNameArr[0].ToUpper() == "SENT ITEMS")
                        {
                            switch (strFolderNameArr[0].ToUpper())
                            {
                                case "INBOX":
                                    strFolderNameArr[0] = MessageClass.InboxFolderName;
                                    break;
                                case "DRAFTS":
                                    strFolderNameArr[0] = MessageClass.DraftFolderName;
                                    break;
                                case "DELETED ITEMS":
                                    strFolderNameArr[0] = MessageClass.DeletedItemFolderName;
                                    break;
                                case "SENT ITEMS":
                                    strFolderNameArr[0] = MessageClass.SentItemFolderName;
                                    break;
                            }
                            // Rejoins with backslashes and drops empty segments; they become
                            // slashes below.
                            foreach (string strFolderPart in strFolderNameArr)
                            {
                                if (strFolderPart == "")
                                    continue;
                                if (tempFolderName == "")
                                {
                                    tempFolderName = strFolderPart;
                                }
                                else
                                {
                                    tempFolderName = tempFolderName + "\\" + strFolderPart;
                                }
                            }
                            FolderName = tempFolderName;
                        }
                    }
                    if (FolderName == "Drafts" && IsParent)
                    {
                        folderEntries[0].MailItemProperties.Add(MailItemPropertyElement.DRAFT);
                    }
                    // Slashes make Google nest the label under its parent labels.
                    FolderName = FolderName.Replace("\\", "/");
                    folderEntries[0].Labels.Add(new LabelElement(FolderName));

                    (folderEntries[0]).BatchData = new GDataBatchEntryData();
                    (folderEntries[0]).BatchData.Id = Convert.ToString(0);

                    MailItemFeed feedResult;
                    // Only an exception counts as a failure here; the returned feed is not
                    // inspected.
                    feedResult = mailItemService.Batch(domain, UserName, folderEntries);
                    IsParent = false;
                    // The dummy file is removed only on this path; after an exception it stays
                    // until the next call writes it again.
                    if (File.Exists(Path.Combine(Application.StartupPath, "dummy.eml")))
                    {
                        File.Delete(Path.Combine(Application.StartupPath, "dummy.eml"));
                    }
                }
                catch (GDataRequestException ex)
                {
                    // GDataRequestException carries the server's response body, which is logged
                    // before the message.
                    m_objLogFile.Error("EmlToGoogleApps class -> filepaths.Length  : " + ex.ResponseString);
                    m_objLogFile.Error("EmlToGoogleApps class -> filepaths.Length  : " + ex.Message);
                    m_objLogFile.Error("EmlToGoogleApps class -> filepaths.Length  : " + ex.StackTrace);
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error("EmlToGoogleApps class -> filepaths.Length  : " + ex.Message);
                    m_objLogFile.Error("EmlToGoogleApps class -> filepaths.Length  : " + ex.StackTrace);
                }
            }
            return IsParent;

        }

      

        /// <summary>
        /// Returns true when the name has any invalid path character, or any invalid file-name
        /// character other than a backslash. E.g. "A\B" gives false and "A:B" gives true; a null
        /// name throws, is logged and gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ContainsSpecialCharacter(string FolderName)
        {
            try
            {
                char[] invalids = System.IO.Path.GetInvalidPathChars();
                char[] invalids2 = System.IO.Path.GetInvalidFileNameChars();
                foreach (char c in invalids)
                {
                    if (FolderName.Contains(c.ToString()) == true)
                    {
                        return true;
                    }
                }

                foreach (char c in invalids2)
                {
                    if (FolderName.Contains(c.ToString()) == true)
                    {
                        if (c.ToString() != @"\")
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("EmlToGoogleApps class -> ContainsSpecialCharacter() : " + ex.Message);
                m_objLogFile.Error("EmlToGoogleApps class -> ContainsSpecialCharacter() : " + ex.StackTrace);
                return false;
            }

        }



        /// <summary>
        /// Reverse lookup in FolderDictionary: returns the key of the first value equal to
        /// p_folderPath, with slashes for backslashes and any "^" removed. Values are upper-cased
        /// and trimmed but p_folderPath is only upper-cased. Returns null when there is no match,
        /// no dictionary, or an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getOriginalFolderName(string p_folderPath)
        {
            string strOrgFolder;
            try
            {
                strOrgFolder = null;
                if (FolderDictionary != null)
                {
                    foreach (KeyValuePair<string, string> KeyPairValue in FolderDictionary)
                    {
                        if (KeyPairValue.Value.ToUpper().Trim() == p_folderPath.ToString().ToUpper())
                        {
                            strOrgFolder = KeyPairValue.Key;
                            break;
                        }
                    }
                }
                if (strOrgFolder != null)
                {
                    strOrgFolder = strOrgFolder.Replace("\\", "/");
                    if (strOrgFolder.Contains("^"))
                    {
                        strOrgFolder = strOrgFolder.Replace("^", "");
                        strOrgFolder = strOrgFolder.Trim();
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("Function::EmlToGoogleApps class -> GetOriginalFolderName() : ");
                m_objLogFile.Error("Message : " + ex.Message);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
                strOrgFolder = null;
            }
            return strOrgFolder;
        }

        /// <summary>
        /// The three known connection messages get an alert and nothing more. For any other
        /// message, the ExceptionClass checks run in order, and the first that returns false marks
        /// the main form as failed and closes it. Only when all three checks return true is the
        /// exception just logged with InfoString.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CheckInternetConnection(Exception ex, string InfoString)
        {
            if (ex.Message.Contains("Unable to connect to the remote server"))
            {
                PrinoVex.Gadgets.Util.ShowAlert(MessageClass.CompanyName, MessageClass.ProductName, ex.Message + " . Check your internet connection ", PrinoVex.Gadgets.Choice.OK, PrinoVex.Gadgets.IconType.ERROR);
            }
            else if (ex.Message.Contains("The remote name could not be resolved: 'www.google.com'"))
            {
                PrinoVex.Gadgets.Util.ShowAlert(MessageClass.CompanyName, MessageClass.ProductName, "Please check your internet connection . ", PrinoVex.Gadgets.Choice.OK, PrinoVex.Gadgets.IconType.ERROR);
            }
            else if (ex.Message.Contains("Unable to write data to the transport connection"))
            {
                PrinoVex.Gadgets.Util.ShowAlert(MessageClass.CompanyName, MessageClass.ProductName, "Please check your internet connection . ", PrinoVex.Gadgets.Choice.OK, PrinoVex.Gadgets.IconType.ERROR);
            }
            else if (!ExceptionClass.CheckRemoteNameException(ex))
            {
                ObjectHolder.obj_MainForm.m_bIsExeption = true;
                ObjectHolder.obj_MainForm.Close();
            }
            else if (!ExceptionClass.CheckRemoteServerException(ex))
            {
                ObjectHolder.obj_MainForm.m_bIsExeption = true;
                ObjectHolder.obj_MainForm.Close();
            }
            else if (!ExceptionClass.CheckUnableToWriteException(ex))
            {
                ObjectHolder.obj_MainForm.m_bIsExeption = true;
                ObjectHolder.obj_MainForm.Close();
            }
            else
            {
                m_objLogFile.Error(InfoString + ex.Message);
                m_objLogFile.Error(InfoString + ex.StackTrace);
            }
        }

        /// <summary>
        /// Starts with zero counters, null credentials and paths, and no event handlers attached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EmlToGoogleApps()
        {
            m_iMailCnt = 0;
            NsfUserName = null;
            userEmail = null;
            Password = null;
            m_strMailBoxPath = null;
            ErrorEmlPath = null;
            m_mailCount = 0;
            m_errorCount = 0;
            m_Object = new object();
            m_GetCount = null;
            m_MigrationSpeed = null;
            m_GetErrorCount = null;
            m_GetDupCount = null;
        }

        /// <summary>
        /// Runs once before first use, so m_objLogFile is set before any instance or static member
        /// logs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static EmlToGoogleApps()
        {
            m_objLogFile = LogManager.GetLogger("EmlToGoogleApps class");
        }
    }
}
