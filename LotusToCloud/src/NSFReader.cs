/*
 * Exports mail from a Lotus Notes NSF database through the Domino COM API. Each qualifying message
 * is rebuilt as MIME with Chilkat and passed to EmlToGoogleApps for upload. Convert opens the
 * database and prepares local folders, then accessNSFMailViews walks five built-in views followed
 * by every user folder. For each view the note IDs are gathered first and filtered by date; each
 * ID is then reopened and run through accessMailDocument, accessAllMailProperties and exportToEml
 * on the calling thread. Mails that fail the attachment, sender or form checks go to
 * SaveUnmigratedMail and writeToFile instead, and in resume mode folders already recorded through
 * AppsStorageEngine are skipped and reported through GetDupCountEvent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Domino;
using System.Collections;
using CHILKATMAILLib2;
using PrinoVex;
using System.Reflection;
using log4net;
using System.Configuration;
using System.Timers;
using Google.GData.Calendar;
using Google.GData.Contacts;
using System.Threading;
using Google.Contacts;
using Google.GData.Client;
using Google.GData.Apps.Migration;
using Google.GData.Extensions;
using Google.GData.Extensions.Apps;
using QUARENOR.Migration.Cloud;
using LotusToCloud;

namespace LotusToCloud
{
    /// <summary>
    /// The object is set up in two steps: the two-argument constructor fixes the export filter and
    /// NSF name, and Convert supplies the session, credentials and upload services. Every other
    /// member relies on the state those two calls leave in the fields.
    /// </summary>
    public class NSFReader
    {
        /// <summary>
        /// One log4net logger is shared by all instances. Every catch block in the class writes the
        /// message and stack trace here instead of rethrowing, so most failures show up only in the
        /// log and processing moves on to the next view, folder or mail.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("NsfReader class");
        /// <summary>
        /// Holds the ProgID text read from the registry by the two-argument constructor, for
        /// example "Lotus.NotesSession.7.0" when that key is present, or null when the key is
        /// missing.
        /// </summary>
        private string m_LotusNotesVer;
        /// <summary>
        /// Set by Convert from the supplied session. Every view lookup and every GetDocumentByID
        /// call goes through it, so Convert must run before any of the access methods.
        /// </summary>
        private NotesDatabase m_NotesDatabase;

        /// <summary>
        /// Raised in resume mode when a folder is already recorded as migrated. It passes the NSF
        /// path and the folder's entry count as text, so a subscriber can add the skipped items to
        /// its totals.
        /// </summary>
        public event OnGetDupCount GetDupCountEvent;
        private bool IsBigSizeAttachment;

        /// <summary>
        /// Credentials stored by Convert. UserName keys the AppsStorageEngine folder records and
        /// the unmigrated-mail logs; both values are passed to ProcessNsfMailMigration for every
        /// mail.
        /// </summary>
        private string UserName = null;
        private string Password = null;
        public ExportFilterOptions m_ExportFilter;
        /// <summary>
        /// When this list is null, the two-argument createFolder creates any path without checking
        /// it against excluded names.
        /// </summary>
        private ArrayList m_arrExcludedFolders;
        private EmlToGoogleApps m_objNsfToGoogle;
        public MailItemService m_objMailItemService;
        /// <summary>
        /// Maps each raw Notes folder name to its local directory under "Other Folders". It is
        /// passed with every mail to ProcessNsfMailMigration. accessOtherFolders creates it anew
        /// only after the five default views have run, so during those views it holds whatever an
        /// earlier Convert left, which is null on a fresh instance.
        /// </summary>
        private Dictionary<string, string> FolderInformation;
        private string m_strNSFName = null;
        private string m_strNSFFilePath = null;
        /// <summary>
        /// Counter for the "Dup_N" subfolders that getMailAttachments creates when an attachment
        /// file name already exists in the attachment folder. It grows across all mails handled by
        /// this instance, so each name collision gets its own folder.
        /// </summary>
        private int m_AttachCnt=0;
        private ManualResetEvent m_ResetEvent;
        /// <summary>
        /// p_AttachmentPath, FolderName, p_DestFolderName and p_Cnt are overwritten at the start of
        /// accessAllMailProperties for each mail and then read within that same call.
        /// </summary>
        private string p_AttachmentPath;
        private NotesDocument MailDoc;
        private string FolderName;
        private string m_DestPath;
        private string p_DestFolderName;
        private int p_Cnt = 0;
        /// <summary>
        /// Read from the MAX_THREAD app setting in the two-argument constructor and used only to
        /// cap the process-wide thread pool.
        /// </summary>
        int MAX_THREAD;
        /// <summary>
        /// Number of note IDs collected for the folder being processed. A value of zero ends that
        /// folder early, before AppsStorageEngine.AddFolder is called.
        /// </summary>
        private int m_MailFeed = 0;

        /// <summary>
        /// Signature of GetDupCountEvent: the NSF file path and the skipped entry count as a
        /// string.
        /// </summary>
        public delegate void OnGetDupCount(string nsfFileName, string count);

        /// <summary>
        /// Reset to 0 at the start of each default view and incremented once per note ID in
        /// accessMailDocument, even when the ID no longer resolves to a document. Being static, it
        /// is shared by every instance.
        /// </summary>
        public static int iRowCnt = 0; // global var, for filtering by row
        /// <summary>
        /// Reset to 0 by CreateDefaultFolder before its export pass, and incremented by
        /// accessAllMailProperties for each document it opens. It is also the index handed to
        /// AccessMailThreadClass for default views.
        /// </summary>
        public static int cnt = 0;
        /// <summary>
        /// Holds the Form item of the most recent mail read by accessAllMailProperties, where it
        /// decides whether the mail is exported at all.
        /// </summary>
        public static string form;
        private Guid m_MailId = Guid.Empty;
        /// <summary>
        /// The mode string from Convert. When it equals "RESUME" (compared case-insensitively),
        /// folders already recorded are skipped. It is also forwarded to SaveUnmigratedMail and
        /// ProcessNsfMailMigration.
        /// </summary>
        private string m_UserLogID = "";
        private string m_Mode = "";

        /// <summary>
        /// Resets the fields to their empty values without reading configuration or the registry.
        /// </summary>
        public NSFReader()
        {
            m_LotusNotesVer = null;
            m_NotesDatabase = null;
            this.UserName = null;
            this.Password = null;
            m_strNSFName = null;
            m_strNSFFilePath = null;
            m_AttachCnt = 0;
            m_UserLogID = "";
            m_Mode = "";
            this.GetDupCountEvent = null;

        }

        /// <summary>
        /// Full setup: reads the thread cap from configuration, stores the filter and NSF name, and
        /// looks up the installed Notes ProgID. Nothing here is wrapped in try, so a configuration
        /// error surfaces to whoever constructs the object.
        /// </summary>
        public NSFReader(ExportFilterOptions ExportFilter, string p_strNSFName)
        {
            m_LotusNotesVer = null;
            m_NotesDatabase = null;
            this.UserName = null;
            this.Password = null;
            m_strNSFName = null;
            m_strNSFFilePath = null;
            m_AttachCnt = 0;
            m_UserLogID = "";
            m_Mode = "";
            this.GetDupCountEvent = null;

            // int.Parse throws if the MAX_THREAD key is absent (null) or not an integer, for
            // example "8 " with letters or an empty value.
            MAX_THREAD = int.Parse(System.Configuration.ConfigurationManager.AppSettings.Get("MAX_THREAD"));

            // Both worker and completion-port limits get the same value. ThreadPool.SetMaxThreads
            // returns false and changes nothing when the number is below the processor count; that
            // return value is not checked.
            ThreadPool.SetMaxThreads(MAX_THREAD, MAX_THREAD);
            m_strNSFName = p_strNSFName;
            this.m_ExportFilter = ExportFilter;
            // Same lookup that LoadDominoAssembly performs. Here it only records the version text
            // in m_LotusNotesVer.
            m_LotusNotesVer = readRegistry();

        }

        #region Convert Method Of NSF Reader

        /// <summary>
        /// Stores the per-run context in fields, opens the NSF, builds the output folders and walks
        /// all views. It returns the folder-name map built for user folders, or null if anything
        /// throws before the walk; errors inside the walk are logged and do not reach this catch.
        /// </summary>
        public Dictionary<string, string> Convert(string SourceFileName, string DestFolderPath,
           string p_UserName, string p_Password, MailItemService p_objMailItemService,
            EmlToGoogleApps objNsfToGoogle, Domino.NotesSession lotusSession,string p_UserLogID,string p_mode)
        {
            try
            {
                UserName = p_UserName;
                Password = p_Password;
                this.m_objMailItemService = p_objMailItemService;
                m_strNSFFilePath = SourceFileName;
                this.m_objNsfToGoogle = objNsfToGoogle;
                this.m_UserLogID = p_UserLogID;
                this.m_Mode = p_mode;
                // An empty server name opens the file locally, and false keeps Domino from
                // creating a new database when the path does not exist.
                m_NotesDatabase = lotusSession.GetDatabase("", SourceFileName, false);

                if (m_NotesDatabase != null)
                {
                    // DestFolderPath is passed by ref, so after this call it points at
                    // "<dest>\<nsf name>_NSF"; the returned value is the attachment folder inside
                    // it. This call also sets m_DestPath, which is why it must run before
                    // accessNSFMailViews reads that field.
                    string UnmigratedEmailPath = createTempFoldersForEml(SourceFileName, ref DestFolderPath);
                    accessNSFMailViews(UnmigratedEmailPath, DestFolderPath, m_DestPath);
                }

                // When the database handle is null, the views are not read and the map from a
                // previous call, or null, is returned.
                return FolderInformation;

            }
            catch (Exception gen)
            {
                m_objLogFile.Error("Function:NSFReader class -> Convert() : ");
                m_objLogFile.Error("Message : " + gen.Message);
                m_objLogFile.Error("StackTrace : " + gen.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Derives and creates the local folders for one NSF. For SourceFileName "C:\mail\box.nsf"
        /// and DestFolderPath "D:\out", DestFolderPath becomes "D:\out\box_NSF" and the returned
        /// attachment folder is "D:\out\box_NSF\box_Attach". The unmigrated path becomes
        /// "&lt;startup&gt;\UnmigratedMails\box" followed directly by the yyyy-MM-dd HH-mm-ss
        /// timestamp.
        /// </summary>
        private string createTempFoldersForEml(string SourceFileName, ref string DestFolderPath)
        {
            // Preparing EML destination folder
            DestFolderPath = System.IO.Path.Combine(DestFolderPath, System.IO.Path.GetFileNameWithoutExtension(SourceFileName) + "_NSF");

            // The shared UnmigratedMails root under the application folder is created only if it
            // is missing. The timestamped subfolder below it is not created here; only its path is
            // stored.
            string UnmigratedMailsPath = Path.Combine(Application.StartupPath, "UnmigratedMails");
            if (!(System.IO.Directory.Exists(UnmigratedMailsPath)))
                System.IO.Directory.CreateDirectory(UnmigratedMailsPath);

            // create the folder with date time
            string datetimenow = System.DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
            // GetFileNameWithoutExtension is applied again on the next line, so a name with two
            // dots loses both endings: "a.b.nsf" yields "a.b" here and "a" in the unmigrated
            // folder name.
            string nsfName = Path.GetFileNameWithoutExtension(SourceFileName);
            UnmigratedMailsPath = UnmigratedMailsPath + "\\" + Path.GetFileNameWithoutExtension(nsfName) + datetimenow;
            // The same path goes to m_DestPath, which is later passed to every view as the
            // unmigrated destination, and to ObjectHolder.CurrentFilePath.
            m_DestPath = UnmigratedMailsPath;
            ObjectHolder.CurrentFilePath = UnmigratedMailsPath;

            // Creates "<dest>\<name>_NSF"; the one-argument createFolder logs failures instead of
            // throwing.
            createFolder(DestFolderPath);

            //Preparing attachment path
            string UnmigratedAttachFolder = System.IO.Path.Combine(DestFolderPath,
                System.IO.Path.GetFileNameWithoutExtension(SourceFileName) + "_Attach");

            createFolder(UnmigratedAttachFolder);

            return UnmigratedAttachFolder;
        }

        #endregion

        #region Access Defaults Views

        /// <summary>
        /// Processes the built-in views in a fixed order (Inbox, Sent, Drafts, Trash, JunkMail) and
        /// then the user folders. Each accessDefaultView call catches its own errors, so a missing
        /// or failing view does not stop the following ones.
        /// </summary>
        private void accessNSFMailViews(string p_AttachmentPath, string p_DestFolderPath, string p_UnDestPath)
        {
            try
            {
                // Each view name is passed in Notes' hidden-view form; accessDefaultView strips
                // the brackets and dollar sign to get the local folder name.
                accessDefaultView("($Inbox)", p_AttachmentPath, p_DestFolderPath, p_UnDestPath);

                accessDefaultView("($Sent)", p_AttachmentPath, p_DestFolderPath, p_UnDestPath);

                accessDefaultView("($Drafts)", p_AttachmentPath, p_DestFolderPath, p_UnDestPath);

                accessDefaultView("($Trash)", p_AttachmentPath, p_DestFolderPath, p_UnDestPath);

                accessDefaultView("($JunkMail)", p_AttachmentPath, p_DestFolderPath, p_UnDestPath);

                // accessOtherFolders runs last and is the only step that builds FolderInformation.
                accessOtherFolders(p_AttachmentPath, p_DestFolderPath, p_UnDestPath);
            }
            catch (Exception e)
            {
                m_objLogFile.Error("Function:NSFReader class -> accessNSFMailViews() ");
                m_objLogFile.Error("Message : " + e.Message);
                m_objLogFile.Error("StackTrace : " + e.StackTrace);
            }
        }

        /// <summary>
        /// Looks up one built-in view, applies the Sent and Trash switches from the export filter,
        /// and hands the view to CreateDefaultFolder. The finally block releases whatever COM
        /// objects remain, whether the view was processed, skipped or failed.
        /// </summary>
        private void accessDefaultView(string p_ViewName, string p_AttachmentPath, string p_DestFolderPath,
            string p_UnmigratedDestPath)
        {
            NotesView FolderView = null;
            NotesDocument MailDoc = null;
            String f_strFolderName = null;
            // The static row counter restarts for each built-in view.
            iRowCnt = 0;

            try
            {

                FolderView = m_NotesDatabase.GetView(p_ViewName); // Gettign Notes view.
                // Trim removes '(', '$' and ')' from both ends only, so "($Inbox)" becomes "Inbox"
                // and "($JunkMail)" becomes "JunkMail". That name is used for the local subfolder
                // and for the "Sent" and "Trash" tests below.
                f_strFolderName = p_ViewName.Trim(new char[] { '(', '$', ')' }); //To trim the special character in folder name
                if (FolderView == null)
                {
                    // A view missing from the database is only noted at Info level, and the next
                    // view is tried.
                    m_objLogFile.Info("View Not Found : ");
                }
                else
                {
                    if (m_ExportFilter != null)
                    {
                        // The two empty branches skip Sent when Email_SentItems is false and Trash
                        // when Email_DeletedItems is false. No local folder is created for a
                        // skipped view.
                        if (m_ExportFilter.Email_SentItems == false && f_strFolderName == "Sent")
                        {
                        }
                        else if (m_ExportFilter.Email_DeletedItems == false && f_strFolderName == "Trash")
                        {
                        }
                        else
                        {
                            CreateDefaultFolder(p_AttachmentPath, ref p_DestFolderPath, FolderView, ref MailDoc,
                                f_strFolderName, ref iRowCnt, p_UnmigratedDestPath);
                        }
                    }
                    else
                    {
                        CreateDefaultFolder(p_AttachmentPath, ref p_DestFolderPath, FolderView, ref MailDoc,
                            f_strFolderName, ref iRowCnt, p_UnmigratedDestPath);
                    }
                }
            }
            catch (Exception e)
            {
                m_objLogFile.Error("Function :: NsfReader class -> accessDefaultView() : ");
                m_objLogFile.Error("Message : " + e.Message);
                m_objLogFile.Error("Stack Trace : " + e.StackTrace);
            }
            finally
            {
                // MailDoc is a local here, distinct from the MailDoc field, and is normally
                // already null after CreateDefaultFolder. The release guards the paths where it
                // was not cleared.
                if (MailDoc != null)
                    Marshal.ReleaseComObject(MailDoc);
                MailDoc = null;
                if (FolderView != null)
                    Marshal.ReleaseComObject(FolderView);
                FolderView = null;
            }
        }

        /// <summary>
        /// Handles one built-in view in two passes. The first pass walks the view and collects note
        /// IDs that pass the date filter, releasing each document as it goes. The second pass
        /// reopens every ID through accessMailDocument, then records the view with
        /// AppsStorageEngine.AddFolder. In resume mode a view already recorded is skipped entirely.
        /// </summary>
        private void CreateDefaultFolder(string p_AttachmentPath, ref string p_DestFolderPath, NotesView FolderView,
            ref NotesDocument MailDoc, string f_strFolderName, ref int iRowCnt,string p_UnmigratedDestPath)
        {
            int count = 0;
            try
            {
                // If m_Mode is null, ToUpper throws. The catch below logs the error and processing
                // continues as if the mode were not resume.
                if (m_Mode.ToUpper() == "RESUME")
                {
                    if (QUARENOR.Migration.Cloud.AppsStorageEngine.IsDuplicateFolder(UserName,
                        m_strNSFFilePath, FolderView.Name))
                    {
                        if (this.GetDupCountEvent != null)
                        {
                            // The reported count is the view's full entry count, not the number of
                            // mails that were migrated earlier.
                            this.GetDupCountEvent(m_strNSFFilePath, FolderView.AllEntries.Count.ToString());
                        }
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("NSFReader -> CreateDefaultFolder ->" + ex.Message + ex.StackTrace);
            }
            // p_DestFolderPath is a by-value parameter of accessDefaultView passed on by ref, so
            // each built-in view starts from the same "<name>_NSF" base, giving for example
            // "...\box_NSF\Inbox".
            p_DestFolderPath = Path.Combine(p_DestFolderPath, f_strFolderName);
            createFolder(p_DestFolderPath);
            // An empty view returns null, and nothing further happens. The local folder stays
            // empty and the view is not recorded with AddFolder.
            MailDoc = FolderView.GetFirstDocument();
            if (MailDoc == null)
            {
            }
            else
            {
                int iTotalEnteries = 0;
                int indexvalue = 0;
                int m_ValidItemCount = 0;
                ArrayList m_EachFolderEmailsCount = null;
                if (FolderView.AllEntries.Count > 0)
                {
                    iTotalEnteries = FolderView.AllEntries.Count;
                    m_EachFolderEmailsCount = new ArrayList();

                    try
                    {
                        for (; indexvalue < iTotalEnteries; indexvalue++)
                        {
                            // When IsFullVersion() reports false, the check runs before the
                            // increment, so passes with count 0 through 14 go ahead and at most 15
                            // documents are examined in each built-in view. The count is local to
                            // this method, so the limit restarts per view.
                            if (PrinoVex.Gadgets.Util.IsFullVersion() == false)
                            {
                                if (count > 14)
                                    break;
                            }

                            count++;
                            DateTime m_CurrentItemDate = DateTime.MinValue;
                            // Sent items take PostedDate, falling back to DeliveredDate when it is
                            // missing; other views use only DeliveredDate. A missing date leaves
                            // DateTime.MinValue, which fails the date range unless the range
                            // starts at MinValue.
                            if (f_strFolderName.ToLower() == "sent")
                            {
                                m_CurrentItemDate = readHeaderDateValues(MailDoc, "PostedDate");
                                if (m_CurrentItemDate == DateTime.MinValue)
                                    m_CurrentItemDate = readHeaderDateValues(MailDoc, "DeliveredDate");
                            }
                            else
                            {
                                m_CurrentItemDate = readHeaderDateValues(MailDoc, "DeliveredDate");
                            }

                            // Both ends of the range are inclusive and only the .Date parts are
                            // compared. A mail delivered late on the Email_ReceivedOn_To day still
                            // passes.
                            if (m_ExportFilter.EmailDateFilter)
                            {
                                if (m_CurrentItemDate.Date >= m_ExportFilter.Email_ReceivedOn_From.Date &&
                                   m_CurrentItemDate.Date <= m_ExportFilter.Email_ReceivedOn_To.Date)
                                {
                                    // Only the NoteID string is kept, so the COM document can be
                                    // released now and fetched again later through
                                    // GetDocumentByID.
                                    m_EachFolderEmailsCount.Add(MailDoc.NoteID);
                                }
                            }
                            else
                                m_EachFolderEmailsCount.Add(MailDoc.NoteID);

                            // The next document must be fetched before the current one is
                            // released, because GetNextDocument uses the current document as its
                            // position in the view.
                            NotesDocument temp = MailDoc;
                            MailDoc = FolderView.GetNextDocument(MailDoc);
                            Marshal.ReleaseComObject(temp);
                            if (MailDoc == null)
                            {
                                break;
                            }
                        }

                    }
                    catch (Exception ins)
                    {
                        m_objLogFile.Error("NsfReader class -> Alternate method : " + ins.Message);
                        m_objLogFile.Error("NsfReader class -> Alternate method : " + ins.StackTrace);
                    }
                    // Releases the document still held when the loop stopped early, through the
                    // entry limit, the row count or an exception.
                    if (MailDoc != null)
                        Marshal.ReleaseComObject(MailDoc);
                    MailDoc = null;

                    try
                    {
                        this.m_MailFeed = m_EachFolderEmailsCount.Count;
                        // cnt restarts for each built-in view before exporting; it is passed into
                        // AccessMailThreadClass as the mail index.
                        cnt = 0;
                        // Returning here skips AddFolder, so a view whose mails were all filtered
                        // out is not recorded and will be examined again in resume mode.
                        if (m_MailFeed == 0) return;

                        for (int index = 0; index < m_EachFolderEmailsCount.Count; index++)
                        {
                            try
                            {
                                // AccessMailThreadClass bundles the per-mail arguments; the same
                                // attachment and unmigrated paths are shared by every mail of the
                                // NSF. The index is cnt at this moment, and
                                // accessAllMailProperties turns it into a 1-based number.
                                AccessMailThreadClass obj_AccessMail = new AccessMailThreadClass(
                                    p_AttachmentPath, p_UnmigratedDestPath, f_strFolderName,
                                    p_DestFolderPath, cnt, m_EachFolderEmailsCount[index].ToString());

                                // Each mail is processed to completion before the next ID is
                                // taken, and accessMailDocument catches its own errors.
                                accessMailDocument(obj_AccessMail);
                                if (MailDoc != null)
                                {
                                    m_ValidItemCount++;
                                }

                                if (MailDoc != null)
                                    Marshal.ReleaseComObject(MailDoc);
                                MailDoc = null;
                            }
                            catch (Exception ins)
                            {
                                m_objLogFile.Error("NsfReader class -> CreateDefaultFolder() For Loop :  " + ins.Message);
                                m_objLogFile.Error("NsfReader class -> CreateDefaultFolder() For Loop :  " + ins.StackTrace);
                            }
                        }

                        // Marks the view as done for this user and NSF, which IsDuplicateFolder
                        // checks in a later resume run. It runs even when individual mails failed,
                        // because their exceptions are caught inside the loop.
                        AppsStorageEngine.AddFolder(UserName,
                            m_strNSFFilePath, FolderView.Name);


                    }
                    catch (Exception ins)
                    {
                        m_objLogFile.Error("NsfReader class -> CreateDefaultFolder() " + ins.Message);
                        m_objLogFile.Error("NsfReader class -> CreateDefaultFolder() " + ins.StackTrace);
                    }
                }
            }
        }
        #endregion

        #region Access Other Folders

        /// <summary>
        /// Walks every view of the database and handles the user-visible folders. For each one it
        /// creates a directory under "&lt;dest&gt;\Other Folders", adds an entry to
        /// FolderInformation, and either creates an empty Google folder or collects and exports the
        /// mails the same way CreateDefaultFolder does. Each folder has its own try/finally, so one
        /// failing folder does not stop the rest.
        /// </summary>
        private void accessOtherFolders(string p_AttachmentPath, string p_DestFolderPath, string p_UnDestPath)
        {
            // FolderInformation is replaced on every call, so the returned map lists only the user
            // folders of this NSF.
            FolderInformation = new Dictionary<string, string>();
            NotesDocument MailDoc = null;
            int row = 0;
            int count = 0;
            string CurVewName = null;
            string FolderName = null;
            string FirstVewName = null;
            string OtherFoldersPath = null;
            DateTime MigrationDate = DateTime.MinValue;

            try
            {
                if (m_NotesDatabase == null)
                    return;

                // The COM Views property comes back as an object; anything other than an array
                // ends the method without processing folders.
                Array views = m_NotesDatabase.Views as Array;
                if (views == null)
                    return;

                OtherFoldersPath = System.IO.Path.Combine(p_DestFolderPath, "Other Folders");
                // With no exclusion list this simply creates the "Other Folders" directory.
                createFolder(OtherFoldersPath, m_arrExcludedFolders);
                foreach (object eachview in views)
                {
                    NotesView cView = null;
                    try
                    {
                        cView = eachview as NotesView;
                        if (cView == null)
                        {

                            continue;
                        }
                        if (cView != null)
                        {
                            // Only folders count, and names starting with '$' or '(' are left out;
                            // these are the hidden system folders, including the built-in views
                            // handled earlier.
                            if (cView.IsFolder && !cView.Name.StartsWith("$") && !cView.Name.StartsWith("("))
                            {
                                CurVewName = cView.Name;
                                string strFolderName = CurVewName;
                                // Nothing in this method changes row, so this branch runs for
                                // every folder. FirstVewName therefore holds the current folder's
                                // cleaned name, which is later passed as the folder name for each
                                // of its mails.
                                if (row == 0)
                                {
                                    FirstVewName = cView.Name;
                                    // RemoveInvalidPathCharacters keeps backslashes, so a nested
                                    // Notes folder such as "Projects\Alpha" becomes the nested
                                    // directory "Other Folders\Projects\Alpha".
                                    // Directory.CreateDirectory creates the intermediate levels.
                                    FirstVewName = RemoveInvalidPathCharacters(FirstVewName);
                                    if (!string.IsNullOrEmpty(FirstVewName))
                                    {
                                        createFolder(System.IO.Path.Combine(OtherFoldersPath, FirstVewName), m_arrExcludedFolders);
                                        // The key is the raw Notes name, not the cleaned one.
                                        // Dictionary.Add throws on a repeated key, and the
                                        // per-view catch then skips that folder.
                                        FolderInformation.Add(strFolderName, System.IO.Path.Combine(OtherFoldersPath, FirstVewName));
                                        // If the cleaned name is empty, this assignment is skipped
                                        // and p_DestFolderPath keeps the path set for the previous
                                        // folder.
                                        p_DestFolderPath = System.IO.Path.Combine(OtherFoldersPath, FirstVewName);
                                    }
                                }
                                else
                                {
                                    CurVewName = RemoveInvalidPathCharacters(CurVewName);
                                    if (!string.IsNullOrEmpty(CurVewName))
                                    {
                                        createFolder(System.IO.Path.Combine(OtherFoldersPath, CurVewName), m_arrExcludedFolders);

                                        FolderInformation.Add(strFolderName, System.IO.Path.Combine(OtherFoldersPath, CurVewName));

                                        p_DestFolderPath = System.IO.Path.Combine(OtherFoldersPath, CurVewName);
                                    }
                                }

                                // A folder with no entries is still created on the Google side
                                // through CreateEmptyFolder, using the raw Notes name and the
                                // trimmed domain. GetFirstDocument then returns null and nothing
                                // more happens for it.
                                if (cView.AllEntries.Count == 0)
                                {
                                    ///Creating Empty Folder
                                    m_objNsfToGoogle.CreateEmptyFolder(strFolderName, true, ObjectHolder.DomainName.Trim(), m_objMailItemService, UserName);
                                }
                                MailDoc = cView.GetFirstDocument();
                                if (MailDoc != null)
                                {
                                    int m_AllItemsCount = 0;
                                    int m_ValidItemsCount = 0;
                                    ArrayList m_EachMailItems = null;

                                    if (cView.AllEntries.Count > 0)
                                    {
                                        m_AllItemsCount = cView.AllEntries.Count;
                                        m_EachMailItems = new ArrayList();

                                        try
                                        {
                                            // The resume check comes after the local directory and
                                            // the FolderInformation entry are created. The
                                            // continue inside this try still runs the outer
                                            // finally, which releases the first document and the
                                            // view.
                                            if (m_Mode.ToUpper() == "RESUME")
                                            {
                                                if (QUARENOR.Migration.Cloud.AppsStorageEngine.IsDuplicateFolder(UserName,
                                                       m_strNSFFilePath, cView.Name))
                                                {
                                                    if (this.GetDupCountEvent != null)
                                                    {
                                                        // As in CreateDefaultFolder, the reported number is
                                                        // the folder's total entry count.
                                                        this.GetDupCountEvent(m_strNSFFilePath, cView.AllEntries.Count.ToString());
                                                    }
                                                    continue;
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            m_objLogFile.Error("NSFReader -> accessOtherFolder ->" + ex.Message + ex.StackTrace);
                                        }

                                        try
                                        {
                                            while (m_ValidItemsCount < m_AllItemsCount)
                                            {
                                                // count is declared once for the whole method, so
                                                // when IsFullVersion() reports false, at most 15
                                                // documents are examined across all user folders
                                                // combined, not per folder.
                                                if (PrinoVex.Gadgets.Util.IsFullVersion() == false)
                                                {
                                                    if (count > 14)
                                                        break;
                                                }
                                                count++;
                                                if (MailDoc != null)
                                                {
                                                    // Only DeliveredDate is used here, with no
                                                    // PostedDate fallback. When its first value is
                                                    // DBNull, MigrationDate keeps the value from the
                                                    // previous document of this method, which is
                                                    // MinValue before the first one.
                                                    if (!MailDoc.GetItemValue("DeliveredDate")[0].Equals(System.DBNull.Value))
                                                    {
                                                        if (!string.IsNullOrEmpty(MailDoc.GetItemValue("DeliveredDate")[0].ToString()))
                                                            MigrationDate = readHeaderDateValues(MailDoc, "DeliveredDate");
                                                        else
                                                            MigrationDate = DateTime.MinValue;
                                                    }

                                                    // The same inclusive, date-only range test as for
                                                    // built-in views.
                                                    if (m_ExportFilter.EmailDateFilter)
                                                    {
                                                        if (MigrationDate.Date >= m_ExportFilter.Email_ReceivedOn_From.Date &&
                                                           MigrationDate.Date <= m_ExportFilter.Email_ReceivedOn_To.Date)
                                                        {
                                                            m_EachMailItems.Add(MailDoc.NoteID);
                                                        }
                                                    }
                                                    else
                                                        m_EachMailItems.Add(MailDoc.NoteID);
                                                }
                                                // The next document is fetched before the current
                                                // one is released, for the same positioning reason
                                                // as in CreateDefaultFolder.
                                                NotesDocument temp = MailDoc;
                                                MailDoc = cView.GetNextDocument(MailDoc);
                                                Marshal.ReleaseComObject(temp);

                                                // Counts documents visited, not documents kept, so
                                                // the loop stops after AllEntries.Count steps even
                                                // if GetNextDocument keeps returning documents.
                                                m_ValidItemsCount++;

                                                if (MailDoc == null)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                        catch (Exception ins)
                                        {
                                            m_objLogFile.Error("NsfReader class -> accessOtherFolders() : All Enteries Count  : " + ins.Message);
                                            m_objLogFile.Error("NsfReader class -> accessOtherFolders() : All Enteries Count " + ins.StackTrace);
                                        }

                                        if (MailDoc != null)
                                            Marshal.ReleaseComObject(MailDoc);
                                        MailDoc = null;

                                        try
                                        {
                                            this.m_MailFeed = m_EachMailItems.Count;
                                            // continue skips AddFolder, so a folder with no mails
                                            // in range stays unrecorded for resume mode. The outer
                                            // finally still runs.
                                            if (m_MailFeed == 0) continue;

                                            for (int i = 0; i < m_EachMailItems.Count; i++)
                                            {
                                                try
                                                {
                                                    // The index i starts at 0 for every folder and
                                                    // becomes the 1-based p_Cnt inside
                                                    // accessAllMailProperties.
                                                    AccessMailThreadClass obj_AccessMail = new AccessMailThreadClass(p_AttachmentPath,
                                                                                    p_UnDestPath, FirstVewName,
                                                                                    p_DestFolderPath, i, m_EachMailItems[i].ToString());

                                                    accessMailDocument(obj_AccessMail);

                                                    if (MailDoc != null)
                                                        Marshal.ReleaseComObject(MailDoc);
                                                    MailDoc = null;
                                                }
                                                catch (Exception ins)
                                                {
                                                    m_objLogFile.Error("NsfReader class -> accessOtherFolders() :  FolderDoc :  " + ins.Message);
                                                    m_objLogFile.Error("NsfReader class -> accessOtherFolders() :  FolderDoc :" + ins.StackTrace);
                                                }
                                            }

                                            // Records the folder under its raw Notes name as
                                            // finished for this user and NSF.
                                            AppsStorageEngine.AddFolder(UserName,
                                               m_strNSFFilePath, cView.Name);
                                        }
                                        catch (Exception ins)
                                        {
                                            m_objLogFile.Error("NsfReader class -> accessOtherFolders() :  For Loop : " + ins.Message);
                                            m_objLogFile.Error("NsfReader class -> accessOtherFolders() :  For Loop : " + ins.StackTrace);
                                        }
                                    }
                                    m_EachMailItems = null;
                                }
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.Error("NsfReader class -> accessOtherFolders() : foreach loop :" + ex.Message);
                        m_objLogFile.Error("NsfReader class -> accessOtherFolders() : foreach loop :" + ex.StackTrace);

                    }
                    finally
                    {
                        // cView and eachview refer to the same runtime-callable wrapper. Each
                        // ReleaseComObject call lowers its reference count once, and both release
                        // calls are made only when the cast succeeded.
                        if (MailDoc != null)
                            Marshal.ReleaseComObject(MailDoc);
                        MailDoc = null;
                        if (cView != null)
                        {
                            Marshal.ReleaseComObject(cView);
                            Marshal.ReleaseComObject(eachview);
                        }

                        cView = null;
                    }
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error("NsfReader class -> accessOtherFolders() : " + ex.Message);
                m_objLogFile.Error("NsfReader class -> accessOtherFolders() : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Makes a Notes folder name usable as a directory path. Characters invalid in paths and
        /// file names become '_' except the backslash, which is kept as a level separator, and
        /// every '^' is removed. For example "Q1: Plans/Draft?" becomes "Q1_ Plans_Draft_". A null
        /// name is returned as null, and an exception also yields null.
        /// </summary>
        private string RemoveInvalidPathCharacters(string newFolderName)
        {
            try
            {
                if (newFolderName != null)
                {
                    char[] invalidPathChars = Path.GetInvalidPathChars();
                    char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
                    foreach (char ch1 in invalidPathChars)
                    {
                        if (newFolderName.Contains(System.Convert.ToString(ch1)))
                        {
                            newFolderName = newFolderName.Replace(ch1, '_');
                        }
                    }
                    foreach (char ch in invalidFileNameChars)
                    {
                        if (newFolderName.Contains(System.Convert.ToString(ch)))
                        {
                            if (System.Convert.ToString(ch) != @"\")
                            {
                                newFolderName = newFolderName.Replace(ch, '_');
                            }
                        }
                    }
                    if (newFolderName.Contains("^"))
                    {
                        newFolderName = newFolderName.Replace("^", "");
                    }
                }
                return newFolderName;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("NsfReader class -> RemoveInvalidPathCharacters() : " + ex.Message);
                m_objLogFile.Error("NsfReader class -> RemoveInvalidPathCharacters() : " + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Turns a comma-separated list into trimmed, upper-cased names, so " Drafts, Junk " gives
        /// DRAFTS and JUNK. This matches the upper-cased comparison in the two-argument
        /// createFolder. A null input throws inside the try and the method returns null.
        /// </summary>
        private ArrayList getExcludedFolders(string FolderNames)
        {
            try
            {
                ArrayList arrNames = new ArrayList();
                string[] name = null;
                string FolderName = null;

                name = FolderNames.Split(',');//Get all Folders to be excluded sepearted by ','
                for (int i = 0; i < name.Length; i++)
                {
                    FolderName = name[i].Trim().ToString().ToUpper();
                    arrNames.Add(FolderName);
                }
                return arrNames;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("NsfReader class -> getExcludedFolders() : " + ex.Message);
                m_objLogFile.Error("NsfReader class -> getExcludedFolders() : " + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Splits a backslash-separated view path. parentId is the number of backslashes,
        /// currentFoldName the last segment and previousFoldName the one before it. "A\B\C" gives
        /// parentId 2, "C" and "B"; a name without a backslash gives 0, the whole name and null. A
        /// null path throws inside the try, returning null with parentId 0.
        /// </summary>
        private string getViewInfo(string ViewPath, out string currentFoldName, out string previousFoldName, out int parentId)
        {
            currentFoldName = null;
            parentId = 0;

            try
            {
                string totalFolderName = ViewPath;
                string[] name = null; string Levels = "\\";

                if (ViewPath.Contains(@"\"))
                {
                    int indecator = 0;
                    for (int i = 0; i < ViewPath.Length; i++)
                    {
                        if (Levels.Equals(ViewPath[i].ToString()))
                            indecator++;
                    }
                    parentId = indecator;
                    name = ViewPath.Split('\\');
                    currentFoldName = name[name.Length - 1];
                    previousFoldName = name[name.Length - 2];
                }
                else
                {
                    parentId = 0;
                    currentFoldName = ViewPath;
                    previousFoldName = null;
                }
                return currentFoldName;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("NsfReader class -> getViewInfo() : " + ex.Message);
                m_objLogFile.Error("NsfReader class -> getViewInfo() : " + ex.StackTrace);
                previousFoldName = null;
                return null;
            }
        }

        #endregion

        #region Access All Enteries in each View
        /// <summary>
        /// Reopens one mail by its note ID and passes it to accessAllMailProperties. The argument
        /// must be an AccessMailThreadClass, or the cast throws and only a log entry results. The
        /// document is released in finally whatever happens.
        /// </summary>
        private void accessMailDocument(object obj)
        {
            NotesDocument AccessMailDoc = null;
            string Subject = ""; int m_size = 0;
            try
            {
                AccessMailThreadClass m_ThreadObject = (AccessMailThreadClass)obj;
                string m_MailDoc = m_ThreadObject.m_MailDoc;
                // GetDocumentByID takes the NoteID string collected in the first pass. A document
                // deleted since then is simply not exported.
                AccessMailDoc = m_NotesDatabase.GetDocumentByID(m_MailDoc);
                if (AccessMailDoc != null)
                {
                    accessAllMailProperties(ref m_size, AccessMailDoc, ref Subject,
                       m_ThreadObject);
                }
                    // This increment runs whether or not the document was found, so iRowCnt counts
                    // IDs tried, not mails exported.
                    iRowCnt++;
            }
            catch (Exception e)
            {
                m_objLogFile.Error("Function:NsfReader class -> accessMailDocument() ");
                m_objLogFile.Error("Message : " + e.Message);
                m_objLogFile.Error("StackTrace : " + e.StackTrace);
            }
            finally
            {
                if (AccessMailDoc != null)
                    Marshal.ReleaseComObject(AccessMailDoc);
                AccessMailDoc = null;

            }
        }
        /// <summary>
        /// Returns the first value of an item as text. A non-string first value gives an empty
        /// string, and an exception also gives an empty string after logging the item name.
        /// </summary>
        private string readMailAttribute(NotesDocument docMailDoc, String key)
        {
            String returnvalue = null;
            try
            {
                returnvalue = docMailDoc.GetItemValue(key)[0] as string;
                if (returnvalue == null)
                    returnvalue = "";
            }
            catch (Exception e)
            {
                returnvalue = "";
                m_objLogFile.Error("NsfReader class -> readMailAttribute() :: " + e.Message);
                m_objLogFile.Error("Property Name :: " + key);
            }
            return returnvalue;
        }

        /// <summary>
        /// Reads every header, date, body and attachment value of one mail, applies the form filter
        /// and the date filter, and calls exportToEml. The date filter here tests the date chosen
        /// by readMigrationDate, so a mail must pass this check as well as the one applied when IDs
        /// were collected. Any exception abandons the mail with only a log entry.
        /// </summary>
        private void accessAllMailProperties(ref int m_size, NotesDocument AccessMailDoc, ref String Subject,
          AccessMailThreadClass m_ThreadObject)
        {
            String IsDel = "False";
            DateTime DeliveredDate = DateTime.MinValue; DateTime OriginalRevDate = DateTime.MinValue;
            DateTime PostedDate = DateTime.MinValue;
            DateTime ForwardedDate = DateTime.MinValue; DateTime SentToRepositoryDate = DateTime.MinValue;
            DateTime RevisionsDate = DateTime.MinValue; DateTime DisplayDate = DateTime.MinValue;
            DateTime FollowUpDate = DateTime.MinValue; DateTime FollowUpTime = DateTime.MinValue;
            DateTime DocCreatedDate = DateTime.MinValue;
            String SendEncrypted = null;
            int ReturnReceiptStatus = 0;
            int FollowUpStatus = 0;
            int DeliveryPriority = 0; string Size = null;
            string Encrypt = null;
            string BodyText = null;
            string bodyFormat = null;
            string receivedDate = null;
            ArrayList ListForAttachment = null;
            bool isStarredEmail = false;
            try
            {
                // Incremented before the form check, so documents rejected for their form are
                // counted too.
                cnt++;

                p_AttachmentPath = m_ThreadObject.m_AttachmentPath;
                FolderName = m_ThreadObject.m_CurrentFoldName;
                p_DestFolderName = m_ThreadObject.m_DestFolderPath;
                p_Cnt = m_ThreadObject.m_iIndex;
                // Converts the 0-based index from the thread object into a 1-based number for the
                // output.
                p_Cnt = p_Cnt + 1;

                bool IsDeleted = AccessMailDoc.IsDeleted;
                bool SaveMessageOnSend = AccessMailDoc.SaveMessageOnSend;
                string routeservers = readMailAttribute(AccessMailDoc, "RouteServers");
                form = readMailAttribute(AccessMailDoc, "Form");
                // Only the listed Form values go on, and the comparison is case-sensitive apart
                // from the explicit "Memo" and "memo" pair. Other forms return silently with no
                // upload and no unmigrated record. An empty form and "(ReplyNotice)" pass here but
                // are checked again in exportToEml.
                if (!((form == "") || (form == "Memo") || (form == "Reply") || (form == "Return Receipt") ||
                    (form == "memo") || (form == "Bookmark") || (form == "(ReplyNotice)")))
                    return;
                string From, INetFrom;
                Boolean EncryptedMails;
                From = AccessMailDoc.GetItemValue("From")[0] as string;
                INetFrom = AccessMailDoc.GetItemValue("INetFrom")[0] as string;
                EncryptedMails = AccessMailDoc.IsEncrypted;
                m_size = AccessMailDoc.Size;

                // The Internet address is preferred over the Notes From value unless it is null,
                // empty or a single ".".
                if (INetFrom != null && INetFrom != "" && INetFrom != ".")
                {
                    From = INetFrom;
                }
                // Strips canonical-name parts, so "CN=Sales Desk/OU=Ops/O=Corp" becomes "Sales
                // Desk".
                From = checkForCanonicalNames(From);
                string AltFrom = AccessMailDoc.GetItemValue("AltFrom")[0] as string;

                // readHeaderValues checks its second argument first: the Notes SendTo and CopyTo
                // items win, and InetSendTo and InetCopyTo are used only when those are empty.
                // BlindCopyTo has no fallback.
                string SendTo = readHeaderValues(AccessMailDoc, "InetSendTo", "SendTo");
                string CopyTo = readHeaderValues(AccessMailDoc, "InetCopyTo", "CopyTo");
                string BlindCopyTo = readHeaderValues(AccessMailDoc, null, "BlindCopyTo");//Separated by ;
                Encrypt = AccessMailDoc.GetItemValue("Encrypt")[0] as string;

                Subject = AccessMailDoc.GetItemValue("Subject")[0] as string;

                // Each date reader returns DateTime.MinValue when the item is missing or does not
                // hold a date; readMigrationDate later picks the first real one.
                DeliveredDate = readHeaderDateValues(AccessMailDoc, "DeliveredDate");
                PostedDate = readHeaderDateValues(AccessMailDoc, "PostedDate");
                ForwardedDate = readHeaderDateValues(AccessMailDoc, "ForwardedDate");
                OriginalRevDate = readHeaderDateValues(AccessMailDoc, "OriginalModTime");
                SentToRepositoryDate = readHeaderDateValues(AccessMailDoc, "SentToRepository");
                RevisionsDate = readHeaderDateValues(AccessMailDoc, "$Revisions");
                DisplayDate = readHeaderDateValues(AccessMailDoc, "DisplayDate");
                FollowUpDate = readHeaderDateValues(AccessMailDoc, "FollowUpDate");
                FollowUpTime = readHeaderDateValues(AccessMailDoc, "FollowUpTime");
                // The creation time always exists, so readMigrationDate has a value to fall back
                // on even when every header date is missing.
                DocCreatedDate = (DateTime)AccessMailDoc.Created;

                Size = AccessMailDoc.Size.ToString() + " KB";

                // The Received item must hold a string here; if it is not a string,
                // readReceiveInterval splits a null value, throws, and the mail is abandoned.
                receivedDate = readReceiveInterval(AccessMailDoc);
                //Getting Body , BodyType(Rich Text/Plain); write this code after If condn Rich text- Or plain text body
                BodyText = readEmailBody(AccessMailDoc, ref bodyFormat, ref BodyText);
                // Attachments are written to disk before the export, and the returned paths are
                // what addAttachmentToMails attaches and measures.
                ListForAttachment = getMailAttachments(AccessMailDoc, FolderName, p_AttachmentPath);
                string DeliveryPty = AccessMailDoc.GetItemValue("DeliveryPriority")[0] as string;
                // DeliveryPriority maps the Notes letter codes to 0, 1 or 2; see
                // getDeliveryPriority.
                DeliveryPriority = getDeliveryPriority(DeliveryPriority, DeliveryPty);
                string FollowUpSt = AccessMailDoc.GetItemValue("FollowUpStatus")[0] as string;
                // FollowUpStatus values "1", "2" and "3" all mark the mail as starred for the
                // upload; any other value, or a non-string one, leaves it unstarred.
                if (FollowUpSt == "1" || FollowUpSt == "2" || FollowUpSt == "3")
                {
                    isStarredEmail = true;
                }
                ReturnReceiptStatus = readReturnRecipt(AccessMailDoc, ReturnReceiptStatus);
                if (BodyText != "")
                {
                    // Removes attachment file names from the body text, because the files travel
                    // as real attachments.
                    filterBodyAttachments(ref BodyText, ListForAttachment);
                }
                // resolveCNNames calls Contains on its argument, so both lists must be non-null
                // here.
                SendTo = resolveCNNames(SendTo);
                CopyTo = resolveCNNames(CopyTo);
                // The chosen date becomes the mail's LocalDate and is also the value tested by the
                // date filter below.
                DateTime currentDateTime = readMigrationDate(ref DeliveredDate, ref OriginalRevDate, ref PostedDate, ref ForwardedDate, ref SentToRepositoryDate, ref RevisionsDate, ref DisplayDate, ref DocCreatedDate);
                if (m_ExportFilter.EmailDateFilter)
                {
                    if (currentDateTime.Date >= m_ExportFilter.Email_ReceivedOn_From.Date &&
                       currentDateTime.Date <= m_ExportFilter.Email_ReceivedOn_To.Date)
                    {
                        //Exporting it to the eml file
                        exportToEml(receivedDate, currentDateTime, form, From, SendTo, CopyTo, BlindCopyTo, Subject,
                        BodyText, bodyFormat, IsDeleted, ListForAttachment, IsDel, DeliveryPriority, FollowUpSt, ReturnReceiptStatus,
                        PostedDate, FollowUpDate, FollowUpTime, p_DestFolderName, p_Cnt, EncryptedMails, m_size,
                        m_ThreadObject.m_AttachmentPath, m_ThreadObject.m_UnmigratedDestPath, isStarredEmail,
                        AccessMailDoc.NoteID, m_strNSFFilePath, FolderName);
                    }
                }
                else
                {
                    //Exporting it to the eml file
                    exportToEml(receivedDate, currentDateTime, form, From, SendTo, CopyTo, BlindCopyTo, Subject,
                          BodyText, bodyFormat, IsDeleted, ListForAttachment, IsDel, DeliveryPriority, FollowUpSt, ReturnReceiptStatus,
                          PostedDate, FollowUpDate, FollowUpTime, p_DestFolderName, p_Cnt, EncryptedMails, m_size,
                          m_ThreadObject.m_AttachmentPath, m_ThreadObject.m_UnmigratedDestPath, isStarredEmail,
                          AccessMailDoc.NoteID, m_strNSFFilePath, FolderName);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("NsfReader class -> accessAllMailProperties() : " + ex.Message);
                m_objLogFile.Error("NsfReader class -> accessAllMailProperties() : " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Handles recipient lists that still hold Notes canonical names. If the list contains
        /// "CN=" and the ContactCNValue setting is non-empty, the whole list is replaced by that
        /// setting; any "CN=" left is then removed. For example "CN=Sales Desk/O=Corp" with an
        /// empty setting becomes "Sales Desk/O=Corp". The ContactCNValue key must exist in
        /// appSettings, or the ToString call throws.
        /// </summary>
        private string resolveCNNames(string p_address)
        {
            if (p_address.Contains("CN="))
            {
                if (System.Configuration.ConfigurationManager.AppSettings["ContactCNValue"].ToString() != "")
                {
                    p_address = System.Configuration.ConfigurationManager.AppSettings.Get("ContactCNValue").ToString();
                }
                if (p_address.Contains("CN="))
                {
                    p_address = p_address.Replace("CN=", "").Trim();
                }
            }
            return p_address;
        }
        /// <summary>
        /// Picks the first date that is set, in this order: Delivered, Posted, OriginalModTime,
        /// Forwarded, SentToRepository, DisplayDate, Created, $Revisions. With DeliveredDate
        /// missing and PostedDate set, PostedDate is returned. If every one is MinValue, MinValue
        /// is returned. The ref parameters are only read.
        /// </summary>
        private static DateTime readMigrationDate(ref DateTime DeliveredDate, ref DateTime OriginalRevDate,
            ref DateTime PostedDate, ref DateTime ForwardedDate, ref DateTime SentToRepositoryDate, ref DateTime RevisionsDate,
            ref DateTime DisplayDate, ref DateTime DocCreatedDate)
        {
            if (DeliveredDate != DateTime.MinValue)
            {
                return DeliveredDate;
            }
            else if (PostedDate != DateTime.MinValue)
            {
                return PostedDate;
            }
            else if (OriginalRevDate != DateTime.MinValue)
            {
                return OriginalRevDate;
            }
            else if (ForwardedDate != DateTime.MinValue)
            {
                return ForwardedDate;
            }
            else if (SentToRepositoryDate != DateTime.MinValue)
            {
                return SentToRepositoryDate;
            }
            else if (DisplayDate != DateTime.MinValue)
            {
                return DisplayDate;
            }
            else if (DocCreatedDate != DateTime.MinValue)
            {
                return DocCreatedDate;
            }
            else if (RevisionsDate != DateTime.MinValue)
            {
                return RevisionsDate;
            }
            else
            {
                return DeliveredDate;
            }
        }
        /// <summary>
        /// Maps the ReturnReceipt item: "1" gives 1 and "0" gives 0. Any other value, including a
        /// non-string, returns the value passed in, which the caller sets to 0.
        /// </summary>
        private static int readReturnRecipt(NotesDocument AccessMailDoc, int ReturnReceiptStatus)
        {
            string ordinalvalue = AccessMailDoc.GetItemValue("ReturnReceipt")[0] as string;
            switch (ordinalvalue)
            {
                case "0": ReturnReceiptStatus = 0; break;
                case "1": ReturnReceiptStatus = 1; break;
            }
            return ReturnReceiptStatus;
        }
        /// <summary>
        /// Takes the text after the last ';' of the Received item. If that part contains '-', the
        /// piece before the last '-' is returned; otherwise the piece after the last '+' is
        /// returned. "x; B -0500" gives " B ", and "x; B +0100" gives "0100". An empty item is
        /// returned unchanged.
        /// </summary>
        private static string readReceiveInterval(NotesDocument AccessMailDoc)
        {
            string Received = AccessMailDoc.GetItemValue("Received")[0] as string;
            string receivedEmailDate = null;
            string[] recdsplit;
            if (Received != "")
            {
                recdsplit = Received.Split(';');
                string valuedate = recdsplit[recdsplit.Length - 1];
                if (valuedate.Contains("-"))
                {
                    recdsplit = valuedate.Split('-');
                    receivedEmailDate = recdsplit[recdsplit.Length - 2];
                }
                else
                {
                    recdsplit = valuedate.Split('+');
                    receivedEmailDate = recdsplit[recdsplit.Length - 1];
                }
            }
            else
            {
                receivedEmailDate = Received;
            }
            return receivedEmailDate;
        }
        /// <summary>
        /// Returns the first Body value as text and also writes it to BodyText through the ref
        /// parameter. bodyFormat is set to "RICHTEXT" whenever that text is not null.
        /// </summary>
        private string readEmailBody(NotesDocument AccessMailDoc, ref string bodyFormat, ref string BodyText)
        {
            string EmailBody = null;
            BodyText = AccessMailDoc.GetItemValue("Body")[0].ToString();
            if (BodyText == null)
            {
                EmailBody = "";
                bodyFormat = "";
            }
            else
            {
                bodyFormat = "RICHTEXT";
                EmailBody = BodyText;
            }

            return EmailBody;
        }
        /// <summary>
        /// Returns a date only when the item's first value is a boxed DateTime. DBNull, empty
        /// values and text all give DateTime.MinValue. The item is read again for each test rather
        /// than cached.
        /// </summary>
        private DateTime readHeaderDateValues(NotesDocument p_accessMailDoc, String p_fieldName)
        {
            DateTime returnDate = DateTime.MinValue;
            if (!p_accessMailDoc.GetItemValue(p_fieldName)[0].Equals(System.DBNull.Value))
            {
                if (!string.IsNullOrEmpty(p_accessMailDoc.GetItemValue(p_fieldName)[0].ToString()) && p_accessMailDoc.GetItemValue(p_fieldName)[0] is DateTime)
                    returnDate = (DateTime)p_accessMailDoc.GetItemValue(p_fieldName)[0];
                else
                    returnDate = DateTime.MinValue;
            }
            return returnDate;
        }
        /// <summary>
        /// Builds a ';'-separated recipient list. The first loop in each of the two blocks below
        /// reads only element 0, because each ends with break. The primary item p_fieldName is used
        /// when its first value is not null, "." or "", and all its values are trimmed and joined,
        /// so [" a@x", "b@y "] gives "a@x;b@y". Otherwise the fallback item is used, with empty and
        /// "." entries dropped. Every value must be a string, because Trim runs before the null
        /// check.
        /// </summary>
        private string readHeaderValues(NotesDocument AccessMailDoc, string p_altFieldName, string p_fieldName)
        {
            string AltInetSendTo = null;
            if (!string.IsNullOrEmpty(p_altFieldName))
            {
                for (int i = 0; i < AccessMailDoc.GetItemValue(p_altFieldName).Length; i++)
                {
                    AltInetSendTo = AccessMailDoc.GetItemValue(p_altFieldName)[i] as string;
                    break;
                }
            }
            string strInetSendTo = null;

            for (int i = 0; i < AccessMailDoc.GetItemValue(p_fieldName).Length; i++)
            {
                strInetSendTo = AccessMailDoc.GetItemValue(p_fieldName)[i] as string;
                break;
            }

            string SendTo = null; string firstValue = null, value = null;
            // A "." first value counts as empty, so the fallback item is tried instead.
            if (strInetSendTo != null && strInetSendTo != "." && strInetSendTo != "")
            {
                if (AccessMailDoc.GetItemValue(p_fieldName).Length > 0)
                {
                    firstValue = AccessMailDoc.GetItemValue(p_fieldName)[0] as string;
                    if (firstValue != null && firstValue != "")
                    {
                        for (int i = 0; i < AccessMailDoc.GetItemValue(p_fieldName).Length; i++)
                        {
                            value = AccessMailDoc.GetItemValue(p_fieldName)[i] as string;
                            value = value.Trim();
                            if (value != null)
                            {
                                // In this branch "." entries after the first are kept, unlike the
                                // fallback branch, which drops them.
                                SendTo = SendTo + value + ";";
                            }
                            value = null;
                        }
                        if (SendTo != null && SendTo != "")
                            SendTo = SendTo.Remove(SendTo.Length - 1); //Removes the last special character
                        else
                            SendTo = "";
                    }
                    else
                        SendTo = AccessMailDoc.GetItemValue(p_fieldName)[0] as string;
                }
                else
                {
                    SendTo = "";
                }
            }
            else
            {
                // When p_altFieldName is null, as for BlindCopyTo, AltInetSendTo stays null and
                // the result is "".
                if (!string.IsNullOrEmpty(AltInetSendTo) && AltInetSendTo != ".")
                {
                    if (AccessMailDoc.GetItemValue(p_altFieldName).Length > 0)
                    {
                        firstValue = AccessMailDoc.GetItemValue(p_altFieldName)[0] as string;
                        if (firstValue != null)
                        {
                            for (int i = 0; i < AccessMailDoc.GetItemValue(p_altFieldName).Length; i++)
                            {
                                value = AccessMailDoc.GetItemValue(p_altFieldName)[i] as string;
                                value = value.Trim();
                                if (value != null && value != "" && value != ".")
                                {
                                    SendTo = SendTo + value + ";";
                                }
                                value = null;
                            }
                            if (SendTo != null && SendTo != "")
                                SendTo = SendTo.Remove(SendTo.Length - 1); //Removes the last special character
                            else
                                SendTo = "";
                        }
                        else
                            SendTo = AccessMailDoc.GetItemValue(p_altFieldName)[0] as string;
                    }
                    else
                    {
                        SendTo = "";
                    }
                }
                else
                {

                    SendTo = "";
                }
            }
            return SendTo;
        }

        /// <summary>
        /// Null-safe guard: RemoveCNValue is called only for non-null names that contain "CN=".
        /// </summary>
        private string checkForCanonicalNames(string From)
        {
            if (From != null && From.Contains("CN="))
            {
                From = RemoveCNValue(From);
            }
            return From;
        }

        /// <summary>
        /// Removes "CN=" and then keeps only the text before the first '/' when an "/O=" or "/OU="
        /// part is present. "CN=Sales Desk/OU=Ops/O=Corp" becomes "Sales Desk". A name with "CN="
        /// but no "/O=" or "/OU=" only loses the prefix.
        /// </summary>
        private static string RemoveCNValue(string From)
        {
            if (From.Contains("CN="))
            {
                From = From.Replace("CN=", "").Trim();
            }

            if (From.Contains("/O="))
            {
                From = From.Split('/')[0].ToString();
            }

            if (From.Contains("/OU="))
            {
                From = From.Split('/')[0].ToString();
            }

            return From;
        }
        /// <summary>
        /// Every occurrence of each attachment's file name is removed from the body, even inside
        /// longer words. With attachment ".../report.pdf", "see report.pdf" becomes "see ".
        /// </summary>
        private void filterBodyAttachments(ref string Body, ArrayList AttachmentList)
        {
            try
            {
                if (AttachmentList != null)
                {
                    foreach (string Attach in AttachmentList)
                    {
                        string AttachName = Path.GetFileName(Attach);
                        Body = Body.Replace(AttachName, "");
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("NSFReader  -> filterBodyAttachments() : " + ex.Message);
                m_objLogFile.Error("NSFReader  -> filterBodyAttachments() : " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Builds a Chilkat message from the extracted values and runs the rejection checks:
        /// attachments, canonical sender, empty form and "(ReplyNotice)". A rejected mail is stored
        /// with SaveUnmigratedMail and logged with writeToFile. A mail clearing every check is sent
        /// to ProcessNsfMailMigration as MIME text. Several parameters, including Received, Empty
        /// and FollowUpStatus, are not used in this method.
        /// </summary>
        internal void exportToEml(string Received, DateTime DeliveredDate, String form, string From, string SendTo,
            string CopyTo, string BlindCopyTo, string Subject, string Body, string bodyFormat,
            Boolean IsDeleted, ArrayList f_arrLstOfAttachments, string Empty, int DeliveryPriority,
            string FollowUpStatus, int ReturnReceiptStatus, DateTime PostedDate,
            DateTime FollowUpDate, DateTime FollowUpTime, string p_DestFoldPath, int p_Cnt,
            bool IsEncrypted, int m_Size, string p_attachmentPath, string p_UnmigrtedDest,
            bool p_isStarredEmail, string p_notesID, string p_strNSFFilePath, string folderName)
        {
            // Despite its name, isFileBlocked holds addAttachmentToMails' result, where true means
            // the attachments passed. Upload happens only while all three flags stay true.
            bool isFileBlocked = true;
            bool isSublimitExceeded = true;
            bool isValidFormType = true;
            string strEmlPath = null;
            try
            {
                ChilkatEmail2 objChilkatEmail;
                objChilkatEmail = new ChilkatEmail2Class();
                objChilkatEmail.ReturnReceipt = ReturnReceiptStatus;
                // In demo mode a fixed tag is put in front of the subject, so uploaded mails can
                // be told apart.
                if (MainForm.m_bIsDemoVersion)
                {
                    objChilkatEmail.subject = "[QUARENOR]" + Subject;
                }
                else
                {
                    objChilkatEmail.subject = Subject;
                }
                objChilkatEmail.LocalDate = DeliveredDate;

                // SendEncrypted only mirrors the Notes encryption flag as 1 or 0.
                if (IsEncrypted)
                {
                    objChilkatEmail.SendEncrypted = 1;
                }
                else
                {
                    objChilkatEmail.SendEncrypted = 0;
                }
                // Recipients must be set before From is tested below, and setEmailFrom supplies
                // placeholders when either is missing.
                setEmailFrom(From, SendTo, ref objChilkatEmail);
                objChilkatEmail.AddPlainTextAlternativeBody(Body);
                objChilkatEmail.AddMultipleBcc(BlindCopyTo);
                objChilkatEmail.AddMultipleCC(CopyTo);
                objChilkatEmail.AddHeaderField("", "");
                //For Attachment Size Check.
                isFileBlocked = addAttachmentToMails(f_arrLstOfAttachments, ref objChilkatEmail, folderName, p_notesID);
                try
                {
                    if (objChilkatEmail.From != null && objChilkatEmail.From != "")
                    {
                        // The CanonicalNames setting is a comma list matched by substring against
                        // From, and the loop stops at the first match. An empty entry, such as one
                        // left by a trailing comma, matches every non-empty From, because
                        // Contains("") is true.
                        string canonicalnames = System.Configuration.ConfigurationManager.AppSettings["CanonicalNames"].ToString();
                        string[] arrayCNs = canonicalnames.Split(',');
                        for (int i = 0; i < arrayCNs.Length; i++)
                        {
                            if (objChilkatEmail.From.Contains(arrayCNs[i]))
                            {
                                isValidFormType = false;
                                // Moving to UnmigratedEmails.DAT file here
                                strEmlPath = m_objNsfToGoogle.SaveUnmigratedMail(UserName,
                                                            m_strNSFFilePath, objChilkatEmail.GetMime(), p_notesID, MessageClass.MalFormMsg, m_Mode);

                                m_objNsfToGoogle.writeToFile(MessageClass.MalFormMsg, folderName, objChilkatEmail.subject,
                                    UserName, strEmlPath, "From Contains Canonical Names " +
                                    objChilkatEmail.From, m_strNSFFilePath);
                                break;
                            }
                        }
                    }
                    // The CheckEmptyFormType comparison ignores case. When the setting is off,
                    // mails with an empty Form are uploaded like any other.
                    if (System.Configuration.ConfigurationManager.AppSettings["CheckEmptyFormType"].ToString().ToUpper() == "TRUE")
                    {
                        if (form == null || form == "")
                        {
                            isValidFormType = false;
                            // Moving to UnmigratedEmails.DAT file here

                            strEmlPath = m_objNsfToGoogle.SaveUnmigratedMail(UserName,
                                                         m_strNSFFilePath, objChilkatEmail.GetMime(), p_notesID, MessageClass.MalFormMsg, m_Mode);

                            m_objNsfToGoogle.writeToFile(MessageClass.MalFormMsg, folderName, objChilkatEmail.subject,
                                UserName, strEmlPath, "Form Type is Empty or ReplyNotice", m_strNSFFilePath);
                        }
                    }

                    // "(ReplyNotice)" mails are always held back, whatever the settings.
                    if (form == "(ReplyNotice)")
                    {
                        isValidFormType = false;
                        // Moving to UnmigratedEmails.DAT file here
                        strEmlPath = m_objNsfToGoogle.SaveUnmigratedMail(UserName,
                                                         m_strNSFFilePath, objChilkatEmail.GetMime(), p_notesID, MessageClass.MalFormMsg, m_Mode);

                        m_objNsfToGoogle.writeToFile(MessageClass.MalFormMsg, folderName, objChilkatEmail.subject,
                            UserName, strEmlPath, "Form Type is Empty or ReplyNotice", m_strNSFFilePath);
                    }
                }
                catch (Exception glb)
                {
                    m_objLogFile.Error("Function::NsfReader class -> exportToEml() : ");
                    m_objLogFile.Error("Message: " + glb.Message);
                    m_objLogFile.Error("StackTrace: " + glb.StackTrace);
                }

                // Saving the mail into EMLs
                string MIMEContent = "";
                if (isFileBlocked && isSublimitExceeded && isValidFormType)
                {
                    try
                    {
                        MIMEContent = objChilkatEmail.GetMime();
                        // When GetMime returns nothing, the message is saved as
                        // "<startup>\SaveEML\<noteID>.eml", read back as text and deleted, so the
                        // upload still receives the MIME content.
                        if (string.IsNullOrEmpty(MIMEContent))

                        {
                            string eml_AttachmentPath = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath,
                                "SaveEML");
                            if (!(System.IO.Directory.Exists(eml_AttachmentPath)))
                            {
                                System.IO.Directory.CreateDirectory(eml_AttachmentPath);
                            }

                            eml_AttachmentPath = eml_AttachmentPath + "\\"+p_notesID+".eml";
                            objChilkatEmail.SaveEml(eml_AttachmentPath);
                            StreamReader reader = new StreamReader(eml_AttachmentPath);
                            MIMEContent = reader.ReadToEnd();
                            reader.Close();
                            if(System.IO.File.Exists(eml_AttachmentPath))
                                System.IO.File.Delete(eml_AttachmentPath);
                        }
                    }
                    catch (Exception glb)
                    {
                        m_objLogFile.Error("Function::NsfReader class -> exportToEml() : ");
                        m_objLogFile.Error("Message: " + glb.Message);
                        m_objLogFile.Error("StackTrace: " + glb.StackTrace);
                    }

                    // This call is outside the inner try, so it runs with whatever MIME text was
                    // obtained, even an empty string if the file fallback failed.
                    m_objNsfToGoogle.ProcessNsfMailMigration(null, UserName, Password, m_objMailItemService, FolderInformation, p_DestFoldPath, m_strNSFFilePath,
                                            Subject, m_Size, MIMEContent, p_attachmentPath, p_UnmigrtedDest, p_isStarredEmail, p_notesID, p_strNSFFilePath, m_Mode);
                }
            }
            catch (Exception glb)
            {
                m_objLogFile.Error("Function::NsfReader class -> exportToEml() : ");
                m_objLogFile.Error("Message: " + glb.Message);
                m_objLogFile.Error("StackTrace: " + glb.StackTrace);
            }
        }
        /// <summary>
        /// Fills in sender and recipients with placeholders where data is missing. Without
        /// recipients, a single "Unknown Receiver" entry with an empty address is added, and From
        /// is cut at the first '/' or replaced by "Unknown Sender". In that case From must be
        /// non-null, because Contains is called on it. With recipients, the list goes to
        /// AddMultipleTo, and a null or empty From becomes "Unknown Sender".
        /// </summary>
        private void setEmailFrom(string From, string SendTo, ref ChilkatEmail2 obj_chmail)
        {
            string[] fromContact;
            if (string.IsNullOrEmpty(SendTo))
            {
                obj_chmail.AddTo("", "Unknown Receiver");
                if (From.Contains("/"))
                {
                    fromContact = From.Split('/');
                    From = fromContact[0];
                    if (!string.IsNullOrEmpty(From) && From != " ")
                    {
                        obj_chmail.From = From;
                    }
                    else
                    {
                        obj_chmail.From = "Unknown Sender";
                    }
                }
                if (!string.IsNullOrEmpty(From) && From != " ")
                {
                    obj_chmail.From = From;
                }
                else
                {
                    obj_chmail.From = "Unknown Sender";
                }
            }
            else
            {
                obj_chmail.AddMultipleTo(SendTo);
                if (string.IsNullOrEmpty(From))
                {
                    From = "Unknown Sender";
                }
                obj_chmail.From = From;
            }
        }
        /// <summary>
        /// Attaches every extracted file and returns false when the mail must not be uploaded:
        /// total size at or above the limit (recorded as AttachSize) or any blocked extension
        /// (recorded as BlockAttach). The size check comes first, so a mail failing both is
        /// recorded only for size. A null list, or an exception while reading settings, returns
        /// true.
        /// </summary>
        private bool addAttachmentToMails(ArrayList f_arrLstOfAttachments, ref ChilkatEmail2 obj_chmail ,string folderName,string p_notesID )
        {
            Int64 TotalAttSize = 0;
            bool IsBlocked = false;
            try
            {
                // Path.GetExtension includes the dot, so AttchmentBlocked entries must be written
                // with it, for example ".EXE,.BAT". The comparison ignores case.
                string AttchmentBlocked = System.Configuration.ConfigurationManager.AppSettings["AttchmentBlocked"].ToString();

                string MaxAttachSize = System.Configuration.ConfigurationManager.AppSettings["MaxAttachSize"].ToString();

                // MaxAttachSize is in megabytes: "25" gives 25 * 1024 * 1024 = 26,214,400 bytes.
                double MailSizeUpperLimit = System.Convert.ToInt32(MaxAttachSize) * 1024 * 1024;

                if (f_arrLstOfAttachments != null)
                {
                    for (int i = 0; i < f_arrLstOfAttachments.Count; i++)
                    {
                        try
                        {


                            string strAttachExtn = Path.GetExtension(f_arrLstOfAttachments[i].ToString());
                            FileInfo fi = new FileInfo(f_arrLstOfAttachments[i].ToString());
                            long attachSize = fi.Length;

                            // Sizes come from the extracted files on disk, so a file that cannot
                            // be read is skipped by the inner catch and neither counted nor
                            // attached.
                            TotalAttSize = TotalAttSize + attachSize;
                            obj_chmail.AddFileAttachment(f_arrLstOfAttachments[i].ToString());
                            if (Array.IndexOf(AttchmentBlocked.ToUpper().Split(','), strAttachExtn.ToUpper()) >= 0)
                            {
                                IsBlocked = true;
                            }
                        }

                        catch (Exception ins)
                        {
                            m_objLogFile.Error("NsfReader class -> addAttachmentToMails() : " + ins.Message);
                            m_objLogFile.Error("NsfReader class -> addAttachmentToMails() : " + ins.StackTrace);
                        }
                    }

                    // With a 25 MB limit, attachments of 20 MB and 5 MB total exactly 25 MB and
                    // already count as too large, because the test is greater-or-equal.
                    if (TotalAttSize >= MailSizeUpperLimit)
                    {
                        IsBigSizeAttachment = true;
                        string strEmlPath = m_objNsfToGoogle.SaveUnmigratedMail(UserName,
                                                         m_strNSFFilePath, obj_chmail.GetMime(), p_notesID, MessageClass.AttachSize , m_Mode);
                        m_objNsfToGoogle.writeToFile(MessageClass.AttachSize, folderName, obj_chmail.subject,
                            UserName,strEmlPath, "Attachment Size is greater than Google Apps File Size Limit", m_strNSFFilePath);
                        return false;
                    }
                    if (IsBlocked)
                    {
                        string strEmlPath = m_objNsfToGoogle.SaveUnmigratedMail(UserName,
                                                         m_strNSFFilePath, obj_chmail.GetMime(), p_notesID, MessageClass.BlockAttach, m_Mode);
                        m_objNsfToGoogle.writeToFile(MessageClass.BlockAttach, folderName, obj_chmail.subject,
                            UserName,strEmlPath, "Attachment is Blocked by GoogleApps", m_strNSFFilePath);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("NsfReader class -> addAttachmentToMails() : " + ex.Message);
                m_objLogFile.Error("NsfReader class -> addAttachmentToMails() : " + ex.StackTrace);
            }
            return true;
        }
        /// <summary>
        /// Extracts each file named in the "$FILE" items into the attachment folder and returns the
        /// paths written. An item list that is not an array gives an empty list, and a failed
        /// extraction is logged and left out of the list. Files with the same name in different
        /// mails do not overwrite each other, because a taken name goes into a new "Dup_N"
        /// subfolder.
        /// </summary>
        private ArrayList getMailAttachments(NotesDocument docAttachment, string FolderName, string p_strAttachmentPath)
        {
            ArrayList AttachmentList = null;
            try
            {
                AttachmentList = new ArrayList();
                string strDestFilePath = null;
                Array arrItem = docAttachment.Items as Array;
                String[] nameParts = null;
                if (arrItem == null)
                    return AttachmentList; //empty List

                if (arrItem.Length > 0)
                {
                    foreach (NotesItem item in arrItem)
                    {
                        if (item.Name == "$FILE")
                        {
                            foreach (var fileValue in item.Values)
                            {
                                // A null value ends the loop over the remaining values of this
                                // $FILE item.
                                if (fileValue == null) break;
                                NotesEmbeddedObject embeddedObject;
                                embeddedObject = docAttachment.GetAttachment(fileValue.ToString());
                                if (embeddedObject != null)
                                {
                                    String fileName = fileValue.ToString();
                                    if (fileName != null && fileName != "")
                                    {
                                        // When the stored name contains commas, only the part
                                        // after the last comma is used as the file name.
                                        if (fileName.Contains(","))
                                        {
                                            nameParts = fileName.Split(',');
                                            fileName = nameParts[nameParts.Length - 1];
                                        }
                                        // Unlike RemoveInvalidPathCharacters, every invalid
                                        // file-name character is replaced here, backslash
                                        // included, so the name always stays one path segment.
                                        char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
                                        foreach (var ch in invalidFileNameChars)
                                        {
                                            fileName = fileName.Replace(ch, '_');
                                        }
                                        FileInfo fi = new FileInfo(System.IO.Path.Combine(p_strAttachmentPath, fileName));

                                        // A file already existing at the target means an earlier
                                        // mail used that name. m_AttachCnt then gives, for
                                        // example, "<attach>\Dup_3\report.pdf" for the third
                                        // collision of this instance.
                                        if (fi.Exists)
                                        {
                                            m_AttachCnt++;
                                            string newPath = Path.Combine(p_strAttachmentPath, "Dup_" + m_AttachCnt);

                                            Directory.CreateDirectory(newPath);

                                            strDestFilePath = System.IO.Path.Combine(newPath, fileName);
                                            try
                                            {
                                                embeddedObject.ExtractFile(strDestFilePath);

                                                AttachmentList.Add(strDestFilePath);
                                            }
                                            catch (Exception ins)
                                            {
                                                m_objLogFile.Error("NsfReader class -> getMailAttachments() : " + ins.Message);
                                                m_objLogFile.Error("NsfReader class -> getMailAttachments() : " + ins.StackTrace);
                                            }
                                        }
                                        else
                                        {
                                            strDestFilePath = System.IO.Path.Combine(p_strAttachmentPath, fileName);

                                            try
                                            {
                                                embeddedObject.ExtractFile(strDestFilePath);

                                                AttachmentList.Add(strDestFilePath);
                                            }
                                            catch (Exception ins)
                                            {
                                                m_objLogFile.Error("NsfReader class -> getMailAttachments() : " + ins.Message);
                                                m_objLogFile.Error("NsfReader class -> getMailAttachments() : " + ins.StackTrace);
                                            }
                                        }
                                    }
                                }
                                if (embeddedObject != null)
                                    Marshal.ReleaseComObject(embeddedObject);
                                embeddedObject = null;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("NsfReader class -> getMailAttachments() : " + ex.Message);
                m_objLogFile.Error("NsfReader class -> getMailAttachments() : " + ex.StackTrace);
            }

            return AttachmentList;
        }
        /// <summary>
        /// Maps the Notes priority letter, ignoring case: L gives 0, N gives 1, H gives 2, and
        /// anything else gives 1. A null value throws on ToUpper, and the incoming value is
        /// returned, which is 0 from accessAllMailProperties.
        /// </summary>
        private static int getDeliveryPriority(int DeliveryPriority, string Delivery)
        {
            try
            {
                switch (Delivery.ToUpper())
                {
                    case "N": DeliveryPriority = 1; break;
                    case "L": DeliveryPriority = 0; break;
                    case "H": DeliveryPriority = 2; break;
                    default: DeliveryPriority = 1; break;
                }
                return DeliveryPriority;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("NsfReader class -> getDeliveryPriority() : " + ex.Message);
                m_objLogFile.Error("NsfReader class -> getDeliveryPriority() : " + ex.StackTrace);
                return DeliveryPriority;
            }

        }
        /// <summary>
        /// Creates the directory and any missing parents when it does not exist, and logs failures
        /// instead of throwing.
        /// </summary>
        private void createFolder(String p_FolderPath)
        {
            try
            {
                if (!(System.IO.Directory.Exists(p_FolderPath)))
                {
                    System.IO.Directory.CreateDirectory(p_FolderPath);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("NsfReader class -> createFolder(Folder path) : " + ex.Message);
                m_objLogFile.Error("NsfReader class -> createFolder(Folder path) : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Creates a directory unless its name, or any segment of its path, is in the upper-cased
        /// exclusion list. With a null list it always creates it. The last name comes from
        /// GetFileNameWithoutExtension, so "My.Folder" is compared as "MY", while the full segment
        /// check still compares "MY.FOLDER".
        /// </summary>
        private void createFolder(String p_FolderPath, ArrayList ExcludedFolders)
        {
            try
            {
                bool status = false;
                string[] PathArr = p_FolderPath.Split('\\');
                string FolderName = System.IO.Path.GetFileNameWithoutExtension(p_FolderPath);

                if (ExcludedFolders != null)
                {
                    if (!ExcludedFolders.Contains(FolderName.ToUpper()))
                    {
                        foreach (string pathField in PathArr)
                        {
                            if (ExcludedFolders.Contains(pathField.ToUpper()))
                            {
                                status = true;
                                break;
                            }
                        }

                        if (status == false)
                        {

                            if (!(System.IO.Directory.Exists(p_FolderPath)))
                            {
                                System.IO.Directory.CreateDirectory(p_FolderPath);
                            }
                        }
                    }
                }
                else
                {
                    if (!(System.IO.Directory.Exists(p_FolderPath)))
                    {
                        System.IO.Directory.CreateDirectory(p_FolderPath);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("NsfReader class -> createFolder(2 parameters) : " + ex.Message);
                m_objLogFile.Error("NsfReader class -> createFolder(2 parameters : " + ex.StackTrace);
            }
        }

        #endregion

        #region Load Lotus Dll
        /// <summary>
        /// Reads the ProgID of the registered Notes session class from
        /// HKEY_CLASSES_ROOT\Lotus.NotesSession\CurVer. The first value listed becomes the result.
        /// The method returns null when the key is missing or a read throws.
        /// </summary>
        private static string readRegistry()           
        {
            //will check if user is using notes 7.0, 6.5 or less 
            //the nsf v will be taken accodingly ...
            string versionName = null;
            string strCurVerKey = @"Lotus.NotesSession\CurVer";
            Microsoft.Win32.RegistryKey rkRootKey;
            string[] lNames;

            try
            {
                rkRootKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(strCurVerKey);

                if (rkRootKey == null)
                    return versionName;

                lNames = rkRootKey.GetValueNames();
                foreach (string s in lNames)
                {
                    versionName = rkRootKey.GetValue(s).ToString();
                    break;
                }
                rkRootKey.Close();
            }
            catch (Exception e)
            {
                m_objLogFile.Error("NsfReader class -> readRegistry() : " + e.Message);
                m_objLogFile.Error("NsfReader class -> readRegistry() : " + e.StackTrace);
            }
            return versionName;
        }

        /// <summary>
        /// Loads the Domino interop assembly that matches the installed Notes version and starts a
        /// session from it. Recognised ProgIDs map to "Assembly\&lt;version&gt;\Interop.Domino.dll"
        /// under the application base folder, and anything else, including null, uses
        /// "Assembly\Default". Any failure returns null, so callers must check the result before
        /// passing it to Convert.
        /// </summary>
        internal static NotesSession LoadDominoAssembly()
        {
            Assembly DominoAssembly = null;
            try
            {
                string ver = readRegistry();
                switch (ver)
                {
                    case "Lotus.NotesSession.6.5":
                        DominoAssembly = Assembly.LoadFrom(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
        @"Assembly\6.5\Interop.Domino.dll"));

                        break;
                    case "Lotus.NotesSession.6.53":
                        DominoAssembly = Assembly.LoadFrom(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
        @"Assembly\6.53\Interop.Domino.dll"));

                        break;
                    case "Lotus.NotesSession.7.0":
                        DominoAssembly = Assembly.LoadFrom(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
        @"Assembly\7.0\Interop.Domino.dll"));

                        break;
                    default:
                        DominoAssembly = Assembly.LoadFrom(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
       @"Assembly\Default\Interop.Domino.dll"));

                        break;
                }

                Type[] types = DominoAssembly.GetTypes();
                Type NotesSessionClass = null;
                string password = null;

                // The session type is found by its simple name in the loaded assembly. If no such
                // type exists, CreateInstance receives null, throws, and the method returns null.
                foreach (Type type in types)
                {
                    if (type.Name == "NotesSessionClass")
                    {
                        NotesSessionClass = type;
                        break;
                    }
                }
                NotesSession obj_NotesSession = (NotesSession)System.Activator.CreateInstance(NotesSessionClass);

                // An empty or missing Password setting is passed as null rather than as an empty
                // string.
                password = System.Configuration.ConfigurationManager.AppSettings["Password"];

                if (string.IsNullOrEmpty(password))
                    password = null;

                obj_NotesSession.Initialize(password);
                return obj_NotesSession;
            }
            catch (Exception ins)
            {
                m_objLogFile.Error("NsfReader class -> loadDominoAssembly() : " + ins.Message);
                m_objLogFile.Error("NsfReader class -> loadDominoAssembly() : " + ins.StackTrace);
                return null;
            }
        }
        #endregion

        #region Create DummyEmlFile
        /// <summary>
        /// Writes a minimal message with the given subject, fixed placeholder addresses and a
        /// single-space body to "dummy.eml" in the application folder. Failures are only logged.
        /// </summary>
        public void CreateDummyEmlFile(string Subject)
        {
            try
            {
                ChilkatEmail2 objChilkatEmail = new ChilkatEmail2Class();

                objChilkatEmail.subject = Subject;
                objChilkatEmail.From = "dummymail@gmail.com";
                objChilkatEmail.AddTo("", "dummymail@google.com");
                objChilkatEmail.Body = " ";

                objChilkatEmail.SaveEml(Application.StartupPath + "\\dummy.eml");
            }
            catch (Exception ins)
            {
                m_objLogFile.Error("NsfReader class -> CreateDummyEmlFile() : " + ins.Message);
                m_objLogFile.Error("NsfReader class -> CreateDummyEmlFile() : " + ins.StackTrace);
            }
        }
        #endregion
    }
}
