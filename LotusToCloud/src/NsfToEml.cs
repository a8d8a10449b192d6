/*
 * Migrates one Lotus Notes NSF mailbox to Google Apps. convertNsfToEml opens the database through
 * a Notes session, builds admin and user addresses from the configured domain, and creates
 * admin-authenticated Google service clients. It then runs the selected mail, contact and calendar
 * stages, records the counts in the UI and the user log, and deletes a temporary attachment
 * folder. The stages share instance fields set by convertNsfToEml, such as _serverDatabase,
 * UserName and m_strAttachmentPath, so that method must run first. Progress events from the mail
 * uploader and reader come back through handlers that edit rows of the static status report grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Web;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Collections;
using PrinoVex.Gadgets;
using log4net;
using log4net.Config;
using System.Configuration;
using Google.GData.Apps.Migration;
using Google.GData.Contacts;
using Google.Contacts;
using System.Data;
using Google.GData.Calendar;
using System.Xml.Xsl;
using QUARENOR.Migration.Cloud;

namespace LotusToCloud
{
    internal partial class NsfToEml
    {
        #region --------------------------Variable Declaration---------------------
        private string m_strEmailID = null;
        /// <summary>
        /// Working folder named after the NSF file under the application startup path;
        /// convertNsfToEml creates it before the stages run and deletes it recursively when they
        /// finish.
        /// </summary>
        public string m_strAttachmentPath = null;
        public string m_EmlPath = null;
        public string m_strNSFName = null;
        public string UserName = null;
        public string AdminUserEmail = null;              //Admin ID used for Google apps
        public string AdminPassword = null;               //Admin password used for Google apps
        /// <summary>
        /// Built as UserName plus "@" plus the domain; the contact stage uses it as the account
        /// whose existing Google contacts are read.
        /// </summary>
        public string UserEmail = null;
        private string NsfPath = null;
        /// <summary>
        /// Static, so every instance shares one filter, and each constructor call replaces it for
        /// all instances.
        /// </summary>
        public static ExportFilterOptions m_ExportFilter = null;
        /// <summary>
        /// Static logger that methods here call without a null check, even inside their catch
        /// blocks, so it has to be assigned before a conversion starts.
        /// </summary>
        public static log4net.ILog m_objLogFile = null;
        public int m_siAttachCnt = 0;
        /// <summary>
        /// Existing contacts of the target Google account, keyed by contact object with the title
        /// as value, so two contacts with the same title can both be stored; filled only when a
        /// contacts view yielded a first document.
        /// </summary>
        public Dictionary<Google.Contacts.Contact, string> GoogleContacts;
        public MailItemService obj_mailItemService = null;
        public Google.GData.Contacts.ContactsService obj_ContactService = null;
        public CalendarService obj_CalendarService = null;
        /// <summary>
        /// Replaced with a new uploader on each createEmlFile call, which also wires its progress
        /// events to the handlers below.
        /// </summary>
        public EmlToGoogleApps m_objNsfToGoogle = null;
        /// <summary>
        /// Created once per instance; each createEmlFile call adds another handler to its MigSpeed
        /// event.
        /// </summary>
        ContactMigration obj_ContactMigration = new ContactMigration();


        // ---------------------------------------------
        Dictionary<String, String> FolderDictionary;
        public static DataRow DataRowForOutlook;
        #endregion

        //-------------------- Required variable for storing Contact's attributes ------------------ 
        string m_FirstName = null;
        string m_MiddleName = null;
        string m_LastName = null;
        string m_FullName = null;
        string m_HomeAddress = null;
        string m_OfficeStreetAddress = null;
        string m_OfficeZip = null;
        string m_OfficeCity = null;
        string m_OfficeCountry = null;
        string m_OfficeState = null;
        string m_MailAddress1 = null;
        string m_MailAddress2 = null;
        string m_MailAddress3 = null;
        string m_OfficePhone = null;
        string m_HomePhone = null;
        ArrayList m_ArrayList = new ArrayList();
        bool m_XmlCreated = false;
        string m_GroupMember = null;
        string FullName = null;
        string m_GroupName = null;

        //---------------------------------------------------------------------------------------------

        //---------------------- Store Calendar, Contact Details -------------------------
        public DataTable CalendarTable = new DataTable();
        /// <summary>
        /// The three tables are recreated at the start of each conversion and set to null by
        /// ReleaseAllResources, so they hold data only for the file being converted.
        /// </summary>
        public DataTable ContactTable = new DataTable();
        public DataTable GroupTable = new DataTable();
        public DataRow objCalenderRow = null;
        //--------------------------------------------------------------------------------

        Domino.NotesDatabase _serverDatabase = null;
        public Domino.NotesDocument _DocInbox = null;
        public Domino.NotesDocument _DocSent = null;
        public Domino.NotesDocument _DocDrafts = null;
        public Domino.NotesDocument _DocTrash = null;
        public Domino.NotesDocument _DocJunk = null;

        public Domino.NotesView _InboxView = null;
        public Domino.NotesView _SentView = null;
        public Domino.NotesView _DraftsView = null;
        public Domino.NotesView _TrashView = null;
        public Domino.NotesView _JunkMailsView = null;
        public Domino.NotesView _CalendarView = null;
        public Domino.NotesDocument _DocCalendar = null;

        /// <summary>
        /// Opened in getContactTable and released with Marshal.ReleaseComObject at the end of that
        /// method, so it is null outside it.
        /// </summary>
        public Domino.NotesView _ContactsView = null;
        public Domino.NotesDocument _ContactsDoc = null;
        /// <summary>
        /// Keeps the reference to the first contact document; convertNsfToEml only checks it for
        /// null to decide whether to fetch Google contacts.
        /// </summary>
        public Domino.NotesDocument _ContactsTempDoc = null;
        public Domino.NotesDocument _FolderDoc = null;

        public Domino.NotesDocument _EDocInbox = null;
        public Domino.NotesDocument _EDocSent = null;
        public Domino.NotesView _EInboxView = null;
        public Domino.NotesView _ESentView = null;

        public Domino.NotesView _GroupView = null;
        public Domino.NotesDocument _GroupDoc = null;

        public Domino.NotesDatabase _EncryptionDatabase = null;

        //--------------- Constructor -------------------------
        public NsfToEml(ExportFilterOptions ExportFilter)
        {            
            // Stored in the static field, so the filter also applies to any other instance still
            // running.
            m_ExportFilter = ExportFilter;
        }
        //-------------------------------------------------------------
        
        public int MailCnt = 0;
        /// <summary>
        /// Reset at the start of each conversion and reported in the CountTable row that
        /// convertNsfToEml adds for the file.
        /// </summary>
        public int CalenderCnt = 0;
        public int ContactCnt = 0;
        int m_iEncryptedCalendar = 0;
        /// <summary>
        /// Replaced with an empty list before each calendar stage, so appointments from an earlier
        /// file do not carry over.
        /// </summary>
        public static ArrayList m_objListOfAppt;

        /// <summary>
        /// Static and assigned in convertNsfToEml; the progress handlers scan its grdvwCurrent rows
        /// to update the row for the current file.
        /// </summary>
        public static StatusReport m_objStatusReport = null;
        public static DataRow objDistrGroupRow = null;
        public delegate void OnMigrationSpeed(string nsfFileName, string speed);
        public event OnMigrationSpeed MigrationSpeed;
        bool m_SharedGroup = false;
        /// <summary>
        /// Holds the mode passed to convertNsfToEml; "RESUME", matched case-insensitively, selects
        /// the resume form of the user-log update.
        /// </summary>
        internal string m_Mode = "";

        /// <summary>
        /// Runs the whole migration for one NSF path: validate the session and database, derive
        /// addresses, start the Google clients, run each checked stage, then record counts and
        /// clean up. Any exception is caught at the end; two network messages become alerts and the
        /// rest are logged, so the caller never sees a throw.
        /// </summary>
        internal void convertNsfToEml(Domino.NotesSession _lotusNotesSession, string p_strSourceNsfPath, StatusReport p_objStatusReport,
            string p_UserName, string p_Password, bool mailCheck, bool contactCheck, bool calendarCheck, string p_userLogID, string p_mode)
        {          
            try
            {
                // Counters start at zero so the CountTable row reflects only this file.
                MailCnt = 0;
                CalenderCnt = 0;
                ContactCnt = 0;

                // Without a session nothing is opened and no counts or user-log entries are
                // written.
                if (_lotusNotesSession == null)
                {
                    m_objLogFile.Error("[ConvertNsfToGoogleApps]The Notes Session is null.");
                    return;
                }

                // An empty server name opens the path as a local database; the false argument asks
                // Notes not to create it when it cannot be opened, and a failed open shows up as
                // null below.
                _serverDatabase = _lotusNotesSession.GetDatabase("", p_strSourceNsfPath, false);
                NsfPath = p_strSourceNsfPath;

                // Fresh tables per file, so rows from a previously converted file are not mixed
                // in.
                CalendarTable = new DataTable();
                ContactTable = new DataTable();
                GroupTable = new DataTable();

                if (_serverDatabase == null)
                {
                    // With a single file selected, the user is alerted and the main form is marked
                    // as encrypted and closed; in a batch the file is only logged and skipped, so
                    // the remaining files can continue.
                    if (ObjectHolder.TotalNsfFilesSelected == 1)
                    {
                        Util.ShowAlert(MessageClass.CompanyName, MessageClass.Caption, "Unable to open the NSF file. The selected NSF file is either encrypted or connected to Lotus Domino Server.", Choice.OK, IconType.ERROR);
                        ObjectHolder.obj_MainForm.m_bIsEncrypted = true;

                        ObjectHolder.IsFileEncrypted = true;
                        ObjectHolder.obj_MainForm.Enabled = true;
                        ObjectHolder.obj_MainForm.Close();
                        return;
                    }
                    else
                    {
                        m_objLogFile.Error("[ConvertNsfToGoogleApps]The Notes Database object is null.");
                        return;
                    }
                }

                UserName = p_UserName;
                string EncryptUserName = System.Configuration.ConfigurationManager.AppSettings["AdminUserName"].ToString();
                string DecryptUserNameTemp = Util.Decrypt(EncryptUserName, true);
                AdminUserEmail = (DecryptUserNameTemp + "@" + ObjectHolder.DomainName).Trim();
 
                string EncryptPassword = ConfigurationManager.AppSettings["AdminPass"].ToString();
                // The password is decrypted the same way and is later given to all three Google
                // clients and to NSFReader.Convert.
                AdminPassword = Util.Decrypt(EncryptPassword, true);
         
                m_Mode = p_mode;
                // Trim applies to the joined string, so it removes spaces only from its outer
                // ends, not around the "@".
                UserEmail = (UserName + "@" + ObjectHolder.DomainName).Trim();

                //---------------------------------
                initGoogleAppsService(ObjectHolder.DomainName.Trim());

                //----------------------------------

                m_strNSFName = Path.GetFileNameWithoutExtension(p_strSourceNsfPath);
                // For example, a startup path of C:\App and a source of C:\Data\john.nsf give
                // C:\App\john.
                m_strAttachmentPath = Path.Combine(Application.StartupPath , m_strNSFName);
                m_objStatusReport = p_objStatusReport;


                // An existing folder is reused as is, so files already in it stay until the
                // recursive delete at the end.
                if (!Directory.Exists(m_strAttachmentPath))
                {
                    Directory.CreateDirectory(m_strAttachmentPath);
                }
                // Lets the Windows Forms message loop process pending events between the
                // long-running stages.
                Application.DoEvents();
                // Mail is migrated first; createEmlFile logs its own exceptions, so a mail failure
                // does not stop the contact or calendar stages.
                if (mailCheck)
                {
                    migrateMailData(p_strSourceNsfPath, m_objStatusReport, m_strNSFName, _lotusNotesSession, p_userLogID,p_mode);
                }
                Application.DoEvents();
                // getContactTable must run before the Google lookup, because it sets
                // _ContactsTempDoc, which decides whether existing Google contacts are fetched.
                if (contactCheck)
                {
                    getContactTable(_lotusNotesSession);

                    //----------------
                    if (_ContactsTempDoc != null)
                    {
                        // The lookup authenticates with the user's own address and the password
                        // passed in, not the admin account; it returns null on failure, which then
                        // replaces the field.
                        GoogleContacts = GetGoogleContacts(UserEmail, p_Password);
                    }
                    //----------------
               
                    getGroupTable(_lotusNotesSession, _serverDatabase);
                }
                Application.DoEvents();
                if (calendarCheck)
                {
                    // The calendar stage gets a new appointment list and the attachment folder as
                    // its working path.
                    m_objListOfAppt = new ArrayList();
                    getCalenderTable(_lotusNotesSession, m_strAttachmentPath);
                }
                Application.DoEvents();
                // Adds one row per file with the file name followed by the mail, contact and
                // calendar counts.
                ObjectHolder.obj_FilterUsrCntrl.CountTable.Rows.Add(System.IO.Path.GetFileName(p_strSourceNsfPath), MailCnt.ToString(), ContactCnt.ToString(), CalenderCnt.ToString());
                // These "0" values are what gets logged when no grid row matches the source path.
                string strMails = "0";
                string strContacts = "0";
                string strCalender = "0";
                string strErrors = "0";
                
                foreach (DataGridViewRow drow in m_objStatusReport.grdvwCurrent.Rows)
                {
                    Application.DoEvents();
                    // Rows are matched on column 1 against the full source path, ignoring case; if
                    // several rows match, the last one's values win.
                    if (drow.Cells[1].Value.ToString().ToUpper() == p_strSourceNsfPath.ToUpper())
                    {
                        strMails = drow.Cells[2].Value.ToString();
                        strContacts = drow.Cells[3].Value.ToString();
                        strCalender = drow.Cells[4].Value.ToString();
                        strErrors = drow.Cells[5].Value.ToString();
                    }
                    Application.DoEvents();
                }
                // In resume mode the log entry is keyed by user name and path, with "0" for the
                // count argument, the errors and a "DONE" status; otherwise it is keyed by the log
                // ID, with calendar passed before contacts, unlike the grid column order.
                if(p_mode.ToUpper() == "RESUME")
                {
                    QUARENOR.Migration.Cloud.AppsStorageEngine.UpdateUserLog(UserName, p_strSourceNsfPath, "0", null, null, strErrors, "DONE");
                }
                else
                {
                    QUARENOR.Migration.Cloud.AppsStorageEngine.UpdateUserLog(p_userLogID, strMails, strCalender, strContacts, strErrors);
                }
                //Free All Resources
                ReleaseAllResources();

                // The tables are released before the folder is deleted, so they are already null
                // even if the deletion fails.
                m_objLogFile.Debug("-------------- Delete Attachment Folder ----------------");
                // A separate try keeps a failed folder delete from reaching the outer catch; by
                // this point the counts and user log are already recorded.
                try
                {
                    if (m_strAttachmentPath != null)
                    {
                        if (Directory.Exists(m_strAttachmentPath))
                        {
                            // The recursive delete removes every attachment extracted for this
                            // file along with the folder.
                            Directory.Delete(m_strAttachmentPath, true);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // nothing to do folder is getting deleted.
                    m_objLogFile.Error("NsfToEml class -> convertNsfToEml() : " + ex.Message);
                    m_objLogFile.Error("NsfToEml class -> convertNsfToEml() : " + ex.StackTrace);
                }

            }
            catch (Exception ex)
            {
                // The outer catch matches on message text, so only these two substrings raise an
                // alert and return; every other exception is logged and not rethrown.
                if (ex.Message.Contains("Unable to connect to the remote server"))
                {
                    Util.ShowAlert(MessageClass.CompanyName, MessageClass.ProductName, ex.Message + " . Check your internet connection ", Choice.OK, IconType.ERROR);
                    return;
                }
                else if (ex.Message.Contains("The remote name could not be resolved: 'www.google.com'"))
                {
                    Util.ShowAlert(MessageClass.CompanyName, MessageClass.ProductName, "Please check your internet connection . ", Choice.OK, IconType.ERROR);
                    return;
                }
                m_objLogFile.Error("NsfToEml class -> convertNsfToEml() : " + ex.Message);
                m_objLogFile.Error("NsfToEml class -> convertNsfToEml() : " + ex.StackTrace);
                
            }
        }
     
        /// <summary>
        /// To initialise Google Apps  Service
        /// </summary>
        /// <param name="DomainName"></param>
        private void initGoogleAppsService(String DomainName)
        {
            // All three clients sign in with the admin address and password, so this has to run
            // after AdminUserEmail and AdminPassword are set.
            obj_mailItemService = new MailItemService(DomainName, "");
            obj_mailItemService.setUserCredentials(AdminUserEmail, AdminPassword);

            obj_ContactService = new Google.GData.Contacts.ContactsService("");
            obj_ContactService.setUserCredentials(AdminUserEmail, AdminPassword);

            obj_CalendarService = new CalendarService("");
            obj_CalendarService.setUserCredentials(AdminUserEmail, AdminPassword);  
        }

        /// <summary>
        /// Decides between closing the application and logging: any false result from
        /// ExceptionClass.CheckRemoteNameException marks the main form's exception flag and closes
        /// it, and only when all three calls return true is the message and stack trace logged with
        /// InfoString as prefix.
        /// </summary>
        private void CheckException(Exception ex,string InfoString)
        {          
            bool checkRemoteNameException = ExceptionClass.CheckRemoteNameException(ex);
            if (!checkRemoteNameException)
            {
             
                ObjectHolder.obj_MainForm.m_bIsExeption = true;
                
                ObjectHolder.obj_MainForm.Close();
            }
            else
            {
                checkRemoteNameException = ExceptionClass.CheckRemoteNameException(ex);
                if (!checkRemoteNameException)
                {
                 
                    ObjectHolder.obj_MainForm.m_bIsExeption = true;
                 
                    ObjectHolder.obj_MainForm.Close();
                }
                else
                {
                    checkRemoteNameException = ExceptionClass.CheckRemoteNameException(ex);
                    if (!checkRemoteNameException)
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
            }
        }

        /// <summary>
        /// Fetches every contact of the given Google account when the selected option is
        /// "NsfToGoogleApps"; with any other option it returns the current field value unchanged,
        /// which may be null or left from an earlier file. Any exception is logged and the result
        /// is null.
        /// </summary>
        public Dictionary<Google.Contacts.Contact, string> GetGoogleContacts(string userName, string password)
        {
            try
            {
                if (FilterUsrCntrl.m_strOptionSelected == "NsfToGoogleApps")
                {
                    GoogleContacts = new Dictionary<Google.Contacts.Contact, string>();
                    Google.GData.Client.RequestSettings settings = new Google.GData.Client.RequestSettings("CLIENT_VALUE", userName, password);
                    // AutoPaging makes enumerating the feed request later pages as needed, so all
                    // contacts are read instead of only the first page.
                    settings.AutoPaging = true;

                    Google.Contacts.ContactsRequest cr = new Google.Contacts.ContactsRequest(settings);

                    Google.GData.Client.Feed<Google.Contacts.Contact> f = cr.GetContacts();
                    foreach (Google.Contacts.Contact c in f.Entries)
                    {
                        // Add throws if the same contact object appears twice, which drops into
                        // the catch and returns null for the whole lookup.
                        GoogleContacts.Add(c, c.Title);
                    }
                }
                return GoogleContacts;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("NsfToEml class -> GetGoogleContacts() : " + ex.Message);
                m_objLogFile.Error("NsfToEml class -> GetGoogleContacts() : " + ex.StackTrace);
                return null;
            }
        }
      
        /// <summary>
        /// After this runs, code that uses the tables gets null references until the next
        /// convertNsfToEml call creates new ones.
        /// </summary>
        private void ReleaseAllResources()
        {
            CalendarTable = null;
            ContactTable = null;
            GroupTable = null;
        }

        #region ---------------------Mail Migration functions are here ------------------------------
        /// <summary>
        /// To Migrate Mail data
        /// </summary>
        /// <param name="NsfPath"></param>
        /// <param name="p_objStatusReport"></param>
        /// <param name="p_strNSFName"></param>
        private void migrateMailData(string NsfPath, StatusReport p_objStatusReport, string p_strNSFName, Domino.NotesSession notesSession, string p_UserLogID, string p_mode)
        {
            try
            {
                m_strNSFName = p_strNSFName;
                createEmlFile(NsfPath, notesSession, p_UserLogID,p_mode);
            }
            catch (Exception objException)
            {
                m_objLogFile.Error("Function::NsfToEml class -> MigrateMailData()");
                m_objLogFile.Error("Message : " + objException.Message);
                m_objLogFile.Error("StackTrace : " + objException.StackTrace);
            }
        }

        /// <summary>
        /// Creates EML Data
        /// </summary>
        /// <param name="NsfPath"></param>
        /// <returns></returns>
        private string createEmlFile(string NsfPath, Domino.NotesSession notesSession, string p_UserLogID,string p_mode)
        {
            try
            {
                // Replaced by the folder mapping that NSFReader.Convert returns; it stays as this
                // empty dictionary if Convert throws.
                FolderDictionary = new Dictionary<String, String>();

                #region NSFReader

                // The reader gets the shared export filter and is published through ObjectHolder
                // so other parts of the program can reach the active reader.
                NSFReader nsfReader = new NSFReader(m_ExportFilter,this.m_strNSFName);
                ObjectHolder.obj_NsfReader = nsfReader;
             
                // A new uploader is created for each mail run; its speed, count, error-count and
                // duplicate-count events are routed to the handlers in this class.
                m_objNsfToGoogle = new EmlToGoogleApps();

                m_objNsfToGoogle.MigrationSpeed += new EmlToGoogleApps.OnMigrationSpeed(m_objNsfToGoogle_MigrationSpeed);
                m_objNsfToGoogle.RedLibTest += new EmlToGoogleApps.UpdateTest(m_objNsfToGoogle_RedLibTest);
                m_objNsfToGoogle.GetCountEvent += new EmlToGoogleApps.OnGetCount(objNsfToGoogle_GetCountEvent);
                m_objNsfToGoogle.GetErrorCountEvent += new EmlToGoogleApps.OnGetErrorCount(objNsfToGoogle_GetErrorCountEvent);
                m_objNsfToGoogle.GetDupCountEvent += new EmlToGoogleApps.OnGetDupCount(m_objNsfToGoogle_GetDupMailCountEvent);

                // Both the reader and the uploader report duplicates to the same handler, so their
                // counts add up in grid column 7.
                nsfReader.GetDupCountEvent += new NSFReader.OnGetDupCount(m_objNsfToGoogle_GetDupMailCountEvent);
                // Convert receives the plain user name, not UserEmail, together with the admin
                // password and the admin-authenticated mail service, and it returns the folder
                // mapping.
                FolderDictionary = nsfReader.Convert(NsfPath, Application.StartupPath,
                            UserName, AdminPassword, obj_mailItemService, m_objNsfToGoogle, notesSession, p_UserLogID,p_mode);

                //_____________________________________________________________________


                #endregion

                obj_ContactMigration.MigSpeed+=new ContactMigration.UpdateSpeed(obj_ContactMigration_MigSpeed);


                // For example, C:\App plus john.nsf gives C:\App\john_NSF; the return value is
                // null when an exception occurs, and migrateMailData ignores it either way.
                return Application.StartupPath + "\\" + Path.GetFileNameWithoutExtension(NsfPath) + "_NSF";
            }
            catch (Exception objException)
            {
                m_objLogFile.Error("Function::NsfToEml class -> CreateEmlFile()");
                m_objLogFile.Error("Message : " + objException.Message);
                m_objLogFile.Error("StackTrace : " + objException.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Adds a duplicate count to column 7 of each row whose column 1 equals the file name
        /// exactly, case-sensitive unlike the lookup in convertNsfToEml. A cell of "3" and a count
        /// of "2" become "5"; an empty cell is set to "0" rather than the count, and non-numeric
        /// text throws a FormatException that is logged.
        /// </summary>
        void m_objNsfToGoogle_GetDupMailCountEvent(string nsfFileName, string count)
        {
            try
            {
                string state = "";
                
             
                foreach (DataGridViewRow drow in m_objStatusReport.grdvwCurrent.Rows)
                {
                    Application.DoEvents();
                    if (drow.Cells[1].Value.ToString() == nsfFileName)
                    {
                        state = drow.Cells[7].Value.ToString();

                        if (state != null && state != "")
                        {
                            state = (Convert.ToInt32(state) + Convert.ToInt32(count)).ToString();
                            drow.Cells[7].Value = state;
                        }
                        else
                        {
                            drow.Cells[7].Value = "0";
                        }
                    }
                    Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("NsfToEml class -> m_objNsfToGoogle_GetDupCountEvent() : " + ex.Message);
                m_objLogFile.Error("NsfToEml class -> m_objNsfToGoogle_GetDupCountEvent() : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Funtion for delegate funtion
        /// </summary>
        /// <param name="abc"></param>
        void m_objNsfToGoogle_RedLibTest(string abc)
        {
        }

        /// <summary>
        /// Empty handler; contact speed updates are received here but change nothing.
        /// </summary>
        void obj_ContactMigration_MigSpeed(string nsfFileName, string speed)
        {
        }

        /// <summary>
        /// Passes the speed first and the file name second to updateMigrationSpeed, with DoEvents
        /// before and after so the grid repaints during long uploads.
        /// </summary>
        void m_objNsfToGoogle_MigrationSpeed(string nsfFileName, string speed)
        {           
            Application.DoEvents();
            updateMigrationSpeed(speed, nsfFileName);
            Application.DoEvents();
        }

        /// <summary>
        /// Forwards the uploader's error count for the file to updateErrorStatus, with the
        /// arguments in count-then-file order.
        /// </summary>
        public void objNsfToGoogle_GetErrorCountEvent(string nsfFileName, string count)
        {
            Application.DoEvents();
            updateErrorStatus(count, nsfFileName);
            Application.DoEvents();
        }

        /// <summary>
        /// Forwards the uploader's mail count to updateMailsStatus in the same count-then-file
        /// order.
        /// </summary>
        public void objNsfToGoogle_GetCountEvent(string nsfFileName, string count)
        {
            Application.DoEvents();
            updateMailsStatus(count, nsfFileName);
            Application.DoEvents();
        }

        /// <summary>
        /// Copies only the top-level files of sourcePath into targetPath, overwriting files with
        /// the same name; subfolders are not copied, and a missing source does nothing.
        /// </summary>
        private void MakeCopyOfFolder(string sourcePath, string targetPath)
        {
            try
            {
                String fileName = null;
                String destFile = null;

                //To copy all the files in one directory to another directory. 
                //Get the files in the source directory and copy to the destination directory 
                if (Directory.Exists(sourcePath))
                {
                    String[] files = Directory.GetFiles(sourcePath);
                    foreach (string s in files)
                    {
                        //Find the name of the file using Path.GetFileName . 
                        fileName = Path.GetFileName(s);
                        destFile = Path.Combine(targetPath, fileName);
                        // A copy failure, such as a missing target folder, jumps to the catch, so
                        // the files after it are not copied.
                        File.Copy(s, destFile, true);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("NsfToEml class -> MakeCopyOfFolder() : " + ex.Message);
                m_objLogFile.Error("NsfToEml class -> MakeCopyOfFolder() : " + ex.StackTrace);
            }
        }
        #endregion

        #region ----------------------Contact Migration functions are here ---------------------
        /// <summary>
        /// To Get Contact Table
        /// </summary>
        private void getContactTable(Domino.NotesSession _lotusNotesServerSession)
        {
            // Loads contacts in two passes: first walk the view and collect NoteIDs, releasing
            // each document as it goes, then fetch each document by ID and add it to the contact
            // table. The "($People)" view is tried first, then "($Contacts)"; with neither, or an
            // empty view, the table stays empty.
            int contactCount = 0;
            createContactTable();

            try
            {   
               _ContactsView = _serverDatabase.GetView("($People)");
                 if (_ContactsView == null)
                    _ContactsView = _serverDatabase.GetView("($Contacts)");

                if (_ContactsView == null)
                {
                }
                else
                {
                    _ContactsDoc = _ContactsView.GetFirstDocument();
                    if (_ContactsDoc == null)
                    {
                    }
                    else
                    {
                        _ContactsTempDoc = _ContactsDoc;

                        int count = 0;
                        int i = 0;
                        ArrayList _docIdList = null;
                        // The entry count of the view is used only as an upper bound; the walk
                        // also stops early when GetNextDocument returns null.
                        if (_ContactsView.AllEntries.Count > 0)
                        {
                            count = _ContactsView.AllEntries.Count;
                            _docIdList = new ArrayList();
                            try
                            {
                                while (i < count)
                                {
                                    // Outside the full version at most 15 IDs are collected: i =
                                    // 14 is still added, i then becomes 15, and the next check
                                    // breaks.
                                    if (!Util.IsFullVersion())
                                    {
                                        if (i > 14)
                                            break;
                                    }
                                        _docIdList.Add(_ContactsDoc.NoteID);
                                        // The current document is kept until the next one is
                                        // fetched, because GetNextDocument needs it as its
                                        // position; only then is its COM object released.
                                        Domino.NotesDocument _tempDoc = _ContactsDoc;
                                        _ContactsDoc = _ContactsView.GetNextDocument(_ContactsDoc);
                                        Marshal.ReleaseComObject(_tempDoc);
                                        if (_ContactsDoc == null)
                                            break;
                                        i++;
                                    }
                            }
                            catch (Exception ex)
                            {
                                // An error during the walk keeps the IDs gathered so far, and the
                                // second pass still loads them.
                                m_objLogFile.Error("getContactTable() : [Contacts While Loop] ::" + ex.Message);
                                m_objLogFile.Error("Stack Strace ::" + ex.StackTrace);

                            }


                            // Releases the document the walk stopped on, so the second pass starts
                            // with no open document.
                            if (_ContactsDoc != null)
                                Marshal.ReleaseComObject(_ContactsDoc);
                            _ContactsDoc = null;
                            for (int k = 0; k < _docIdList.Count; k++)
                            {
                                try
                                {
                                    // Each ID is fetched again by NoteID; a failure is logged and
                                    // skipped, so one bad contact does not stop the rest, and
                                    // contactCount counts only contacts that were added.
                                    _ContactsDoc = _serverDatabase.GetDocumentByID(_docIdList[k].ToString());
                                    addContactTableData(_ContactsDoc);
                                    contactCount++;
                                    if (_ContactsDoc != null)
                                        Marshal.ReleaseComObject(_ContactsDoc);
                                    _ContactsDoc = null;
                                }
                                catch (Exception ex)
                                {                          
                                    m_objLogFile.Error("getContactTable() : [Contacts For Loop] ::" + ex.Message);
                                    m_objLogFile.Error("Stack Strace ::" + ex.StackTrace);
                                }
                            }
                        }
                        
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("-------------" + m_strNSFName + "---------------");
                m_objLogFile.Error("NsfToEml class -> getContactTable() : " + ex.Message);
                m_objLogFile.Error("NsfToEml class -> getContactTable() : Stack Strace :: " + ex.StackTrace);
            }

            // These releases run after the catch, so the view and any open document are freed
            // whether or not an error occurred.
            if (_ContactsDoc != null)
                Marshal.ReleaseComObject(_ContactsDoc);
            _ContactsDoc = null;

            if (_ContactsView != null)
                Marshal.ReleaseComObject(_ContactsView);
            _ContactsView = null;
        }

        /// <summary>
        /// To Get Updated Speed
        /// </summary>
        /// <param name="nsfFileName"></param>
        /// <param name="speed"></param>
        void objContactMigration_MigSpeed(string nsfFileName, string speed)
        {
        }

        #endregion
    }
}
