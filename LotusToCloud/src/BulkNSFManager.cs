/*
 * Holds Lotus Notes session and database handles and export filter settings, and passes NSF
 * conversion on to NsfToEml. AssignVaueToFilter fills an ExportFilterOptions with a fixed default
 * selection. ConvertToGoogleApps builds a converter around such options and runs it with the
 * stored session, picking the path from the static option string on OptionUsrControls. Both
 * methods log errors through a logger that all instances share, and neither rethrows.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Windows.Forms;
using Domino;
using log4net;
using Microsoft.Win32;


namespace LotusToCloud
{
    /// <summary>
    /// BulkNSFManager class
    /// </summary>
    internal class BulkNSFManager
    {
        /// <summary>
        /// NsfToEml
        /// </summary>
        private NsfToEml m_objNsfToEml;
        /// <summary>
        /// Lotus Notes Variable
        /// </summary>
        public NotesViewEntryCollection notesViewCollection;
        /// <summary>
        /// The Notes session and database handles are public and start null. ConvertToGoogleApps
        /// passes _lotusNotesSession straight to the converter, so a caller must assign it before
        /// converting.
        /// </summary>
        public Domino.NotesSession _lotusNotesServerSession = null;
        public Domino.NotesDatabase _serverDatabase = null;
        public Domino.NotesSession _lotusNotesSession = null;
        public Domino.NotesDatabase _localDatabase = null;      
        public Domino.NotesDbDirectory dir = null;
        public string _lotusCientPassword = null;
        public string _lotusnotesserverName = null;
        /// <summary>
        /// m_objLogFile class
        /// </summary>
        public static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("BulkNSFManager class");
        /// <summary>
        /// ArrayList variable
        /// </summary>
        private ArrayList arrMailBox;

        /// <summary>
        /// BulkNSFManager constructor
        /// </summary>
        public BulkNSFManager()
        {
            m_objNsfToEml = null;
            arrMailBox = new ArrayList();
        }

        /// <summary>
        /// Sets the default filter options
        /// </summary>
        /// <param name="threadData">ExportFilterOptions to fill</param>
        public void AssignVaueToFilter(Object threadData)
        {
            // The argument is cast, so anything other than an ExportFilterOptions throws
            // InvalidCastException, which the catch logs. A null argument passes the cast and then
            // throws NullReferenceException at the first assignment, which is also only logged.
            try
            {
                ExportFilterOptions m_objFilters;
                m_objFilters = (ExportFilterOptions)threadData;

                // All four categories are switched on, deleted and sent items are switched off,
                // and every date filter is off. The date bounds, JournalSelected and the
                // exclude-folder fields keep whatever they held. The object is changed in place,
                // so the caller sees the new values.
                m_objFilters.MailSelected = true;
                m_objFilters.CalendarSelected = true;
                m_objFilters.ContactSelected = true;
                m_objFilters.ToDoSelected = true;
                m_objFilters.Email_DeletedItems = false;
                m_objFilters.Email_SentItems = false;
                m_objFilters.EmailDateFilter = false;
                m_objFilters.CalendarDateFilter = false;
                m_objFilters.ToDoDateFilter = false;

            }
            catch (Exception Excep)
            {
                m_objLogFile.Error("BulkNSFManager class -> AssignVaueToFilter() : " + Excep.Message);
                m_objLogFile.Error("BulkNSFManager class -> AssignVaueToFilter() : " + Excep.StackTrace);
            }
        }


        #region NSF Part

        /// <summary>
        /// ConvertToGoogleApps
        /// </summary>
        /// <param name="p_strSourceNsfPath">source NSF path</param>
        /// <param name="p_strSavePstPath">save path</param>
        /// <param name="p_objExportFilter">filter options</param>
        public void ConvertToGoogleApps(string p_strSourceNsfPath, string UserName, string Password, string p_strSavePstPath
            , ExportFilterOptions p_objExportFilter, StatusReport p_objStatusReport, string p_strLotusNotesVer, bool p_bIsUnicode, bool mailCheck, bool contactCheck, bool calendarCheck, string p_userLogID)
        {
            try
            {
                // Only "NsfToGoogleApps" does any work. "OutlookToGoogleApps", and any other
                // value, leave the method without converting.
                switch (OptionUsrControls.m_strOptionSelected)
                {
                    case ("NsfToGoogleApps"):
                        // A new converter is built for each call around the given filter options.
                        // It runs in INITIAL mode, passed as the enum member's name string,
                        // against the stored session.
                        m_objNsfToEml = new NsfToEml(p_objExportFilter);
                        m_objNsfToEml.convertNsfToEml(_lotusNotesSession, p_strSourceNsfPath, p_objStatusReport, UserName, Password, mailCheck, contactCheck, calendarCheck, p_userLogID, NsfToEml.ENUM_Mode.INITIAL.ToString());
                        break;
                    case ("OutlookToGoogleApps"):
                        break;
                }
            }
            catch (System.Exception Excep)
            {
                // Failures are logged and not rethrown, so a caller cannot tell from this method
                // whether the conversion succeeded.
                m_objLogFile.Error("Function::BulkNSFManager class -> ConvertToGoogleApps()");
                m_objLogFile.Error("Message: " + Excep.Message);
                m_objLogFile.Error("StackTrace : " + Environment.NewLine + Excep.StackTrace);
            }
        }
        

        #endregion

    }


    /// <summary>
    /// ExportFilterOptions
    /// </summary>
    public class ExportFilterOptions
    {
        /// <summary>
        /// Plain public fields with no logic. They hold false, DateTime.MinValue or null until
        /// something such as AssignVaueToFilter sets them.
        /// </summary>
        public bool MailSelected;
        public bool ContactSelected;
        public bool CalendarSelected;
        public bool ToDoSelected;
        public bool JournalSelected;
        public bool Email_DeletedItems;
        public bool Email_SentItems;
        public DateTime Email_ReceivedOn_From;
        public DateTime Email_ReceivedOn_To;
        public DateTime Calendar_CreatedOn_From;
        public DateTime Calendar_CreatedOn_To;
        public DateTime ToDo_CreatedOn_From;
        public DateTime ToDo_CreatedOn_To;
        public bool EmailDateFilter;
        public bool CalendarDateFilter;
        public bool ToDoDateFilter;
        public bool ExcludeFoldersSelected;
        public string ExcludeFolders;
        public bool ShrdCntctsChckBox;
    }


    /// <summary>
    /// ExportThreadData
    /// </summary>
    public class ExportThreadData
    {
        public ListDictionary NSFList;
        public ExportFilterOptions FiltterOptions;
    }
}
