/*
 * Keeps a SQL Server record of each user's file processing. InitiateUser finds or creates the user
 * row, inserts a log row for the file and returns its ID, and later calls add to or overwrite that
 * row's counts and status by ID, while the readers hand back log rows as DataTables. Each public
 * method calls connectToDatabase first, which stores a fresh connection object in Dal, and the
 * private helpers rely on that. Public methods log and swallow failures, returning an empty
 * string, false, null or "0"; GetUserID and getUserID rethrow to their caller.
 */
using PrinoVex.Archiving.Engine;
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Text;
using TableDefinitions;
namespace UserLogging
{
    internal class UserLogService
    {
        log4net.ILog log = log4net.LogManager.GetLogger("");
        /// <summary>
        /// Replaced on every connectToDatabase call; the private helpers use whatever instance the
        /// calling public method set up.
        /// </summary>
        PrinoVex.Archiving.Engine.DataAccessLayer Dal;

        /// <summary>
        /// Returns the new log row's ID as text. An empty string comes back if the user lookup or
        /// insert throws, or if AddUserLog could not insert the row or read its ID.
        /// </summary>
        internal string InitiateUser(string DomainName, string UserName, string FileName, string ServerName)
        {
            string UserLogId = "";
            try
            {
                // Must run first: GetUserID and AddUserLog use Dal without connecting themselves.
                connectToDatabase();
                string UserId = GetUserID(DomainName, UserName);
                UserLogId = AddUserLog(UserId, UserName, FileName, ServerName);
            }
            catch (Exception exx)
            {
                log.Error("Initiate -> InitiateUser ->" + exx.StackTrace + exx.Message);
            }
            return UserLogId;
        }

        /// <summary>
        /// Same insert into the folder history table as FolderHistoryService.AddFolderCall;
        /// failures are logged, not thrown.
        /// </summary>
        internal void AddFolderCall(string UserName, string SourceObjectName, string GAppsLabelName)
        {
            try
            {
                connectToDatabase();
                string[] FieldNames = { "GAPPSUSERNAME", "SOURCEOBJECTNAME", "GAPPSLABELNAME" };
                string[] FieldVals = { UserName, SourceObjectName, GAppsLabelName };
                Dal.CreateRecord(TableNames.FolderHistoryTable, FieldNames, FieldVals);
            }
            catch (Exception exx)
            {
                log.Error("Initiate -> AddFolderCall ->" + exx.StackTrace + exx.Message);
            }
        }
        
        /// <summary>
        /// A failure leaves ds as the empty DataSet created above, so the method returns null
        /// rather than an empty table.
        /// </summary>
        internal DataTable getUserLogList()
        {
            DataSet ds = new DataSet();
            try
            {
                string[] FieldNames = { "[USERNAME]", "[USERID]", "[FILENAME]", "[EMAILCOUNT]", "[CONTACTSCOUNT]", "[CALENDARCOUNT]", "[ERRORCOUNT]", "[STATUS]","[SERVERNAME]","[ID]" };
                // The condition names no column, so the read is not narrowed to any user or file.
                string ConditionText = "1";
                connectToDatabase();
                ds = Dal.ReadRecord(TableNames.UserLogTable, FieldNames, ConditionText);
            }
            catch (Exception exx)
            {
                log.Error("Initiate -> getUserLogList ->" + exx.StackTrace + exx.Message);
            }
            return ds.Tables.Count > 0 ? ds.Tables[0] : null;
        }

        /// <summary>
        /// Includes ID so the caller can pass it to the update methods; returns null on failure.
        /// </summary>
        internal DataTable GetUserLogByFile(string UserName, string FileName)
        {
            DataSet ds = new DataSet();
            try
            {
                string[] FieldNames = { "[USERNAME]", "[USERID]", "[FILENAME]", "[EMAILCOUNT]", "[CONTACTSCOUNT]", "[CALENDARCOUNT]", "[ERRORCOUNT]", "[STATUS]", "[ID]" };
                string ConditionText = "[USERNAME]='" + EscapeSql(UserName) + "' AND FILENAME='" + FileName.Replace("'", "''") + "'";
                connectToDatabase();
                ds = Dal.ReadRecord(TableNames.UserLogTable, FieldNames, ConditionText);
            }
            catch (Exception exx)
            {
                log.Error("Initiate -> getUserLogList ->" + exx.StackTrace + exx.Message);
            }
            return ds.Tables.Count > 0 ? ds.Tables[0] : null;
        }
       
        /// <summary>
        /// Unlike the other readers, this column list has neither ID nor SERVERNAME.
        /// </summary>
        internal DataTable GetUserLogById(string UserLogId)
        {
            DataSet ds = new DataSet();
            try
            {
                string[] FieldNames = { "[USERNAME]", "[USERID]", "[FILENAME]", "[EMAILCOUNT]", "[CONTACTSCOUNT]", "[CALENDARCOUNT]", "[ERRORCOUNT]", "[STATUS]" };
                string ConditionText = "[ID]=" + UserLogId;
                connectToDatabase();
                ds = Dal.ReadRecord(TableNames.UserLogTable, FieldNames, ConditionText);
            }
            catch (Exception exx)
            {
                log.Error("Initiate -> getUserLogList ->" + exx.StackTrace + exx.Message);
            }
            return ds.Tables.Count > 0 ? ds.Tables[0] : null;
        }
        
        /// <summary>
        /// Inserts a new log row with all counts at 0 and status ACTIVE, then reads back its ID.
        /// Dal must already be connected by the caller.
        /// </summary>
        private string AddUserLog(string UserID, string UserName, string FileName, string ServerName)
        {
            string LogID = "";
            DataTable dt;
            bool res = false;
            long FileSize = 0;
            try
            {
                // A path that does not exist on this machine is still logged, with FILESIZE 0.
                if (System.IO.File.Exists(FileName))
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(FileName);
                    FileSize = fi.Length;
                }
                string[] FieldNames = { "USERID", "USERNAME", "FILENAME", "CREATEDON", "EMAILCOUNT", "CONTACTSCOUNT", "CALENDARCOUNT", "ERRORCOUNT", "STATUS", "FILESIZE", "MACHINENAME", "SERVERNAME" };
                string[] FieldVals = { UserID, UserName, FileName, DateTime.Now.ToString(), "0", "0", "0", "0", "ACTIVE", FileSize.ToString(), Environment.MachineName, ServerName };
                res = Dal.CreateRecord(TableNames.UserLogTable, FieldNames, FieldVals);
                if (res)
                {
                    // With IDs ordered descending, the first row is the highest ID for that user
                    // and file name.
                    DataSet ds = Dal.ExecuteRead(new StringBuilder("select [ID] from " + TableNames.UserLogTable + " where [USERID] = " + UserID + " and [FILENAME]='" + EscapeSql(FileName) + "' order by [ID] DESC"));
                    dt = ds.Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        LogID = dt.Rows[0][0].ToString();
                    }
                }
            }
            catch (Exception exx)
            {
                log.Error("Initiate -> addUserLog ->" + exx.StackTrace + exx.Message);
            }
            // Empty when the insert reports failure, when no row matches, or when an exception was
            // logged.
            return LogID;
        }

        
        /// <summary>
        /// Returns the user's ID and creates the user row the first time the user is seen.
        /// Exceptions are logged and rethrown, so InitiateUser stops before adding a log row.
        /// </summary>
        private string GetUserID(string DomainName, string UserName)
        {
            string UserID = "";
            DataTable dt;
            bool res = false;
            try
            {
                dt = getUserID(DomainName, UserName);
                if (dt.Rows.Count > 0)
                {
                    UserID = dt.Rows[0][0].ToString();
                }
                else
                {
                    
                    string[] FieldNames = { "DOMAIN", "USERNAME", "CREATEDON", "MACHINENAME" };
                    string[] FieldVals = { DomainName, UserName, DateTime.Now.ToString(), Environment.MachineName };
                    res = Dal.CreateRecord(TableNames.UserTable, FieldNames, FieldVals);
                    if (res)
                    {
                        // Reads the row back because CreateRecord returns only success, not the
                        // new ID.
                        dt = getUserID(DomainName, UserName);
                        if (dt.Rows.Count > 0)
                        {
                            UserID = dt.Rows[0][0].ToString();
                        }
                        // Runs only when a new user row was created, and adds 1 to [COLNAME] in
                        // the policy table; GetUserPolicyCount reads that same column.
                        string Updatequery = "UPDATE " + TableNames.PolicyTable + " SET  [COLNAME]= [COLNAME] +1";
                        Dal.ExecuteQuery(new StringBuilder(Updatequery));
                    }
                }
            }
            catch (Exception exx)
            {
                log.Error("Initiate -> addUser ->" + exx.StackTrace + exx.Message);
                throw;
            }
            return UserID;
        }

        /// <summary>
        /// Adds the given counts to the stored email, contacts and calendar counts, but sets the
        /// error count and status outright. Blank counts become 0, so "5" gives [EMAILCOUNT] =
        /// [EMAILCOUNT] + 5 and an empty value gives + 0 instead of broken SQL. Returns the query
        /// result, or false after a logged exception.
        /// </summary>
        internal bool IncrementUserLogCounts(string UserName, string FileName, string LogID, string MessageCount, string CalendarCount, string ContactsCount, string ErrorCount, string Status)
        {
            bool res = false;
            string QryString = "";

            try
            {
                connectToDatabase();
                if (String.IsNullOrEmpty(MessageCount))
                {
                    MessageCount = "0";
                }
                if (String.IsNullOrEmpty(CalendarCount))
                {
                    CalendarCount = "0";
                }
                if (String.IsNullOrEmpty(ContactsCount))
                {
                    ContactsCount = "0";
                }
                if (String.IsNullOrEmpty(ErrorCount))
                {
                    ErrorCount = "0";
                }
                // Because the match needs the user name and file name as well as the ID, a log ID
                // paired with another user's name or file updates no row.
                string Condition = "[ID]=" + LogID;
                Condition += " AND [USERNAME]='" + EscapeSql(UserName) + "' AND FILENAME='" + FileName.Replace("'", "''") + "'";
                if (CalendarCount == null || ContactsCount == null)
                {
                    QryString = "UPDATE " + TableNames.UserLogTable + " SET [EMAILCOUNT] = [EMAILCOUNT] + " +
                    MessageCount +
                    " , [ERRORCOUNT] =  " + ErrorCount + " , [STATUS]= '" + EscapeSql(Status) + "' WHERE " + Condition;
                }
                else
                {
                    QryString = "UPDATE " + TableNames.UserLogTable + " SET [EMAILCOUNT] = [EMAILCOUNT] + " + MessageCount + " , [CONTACTSCOUNT] = [CONTACTSCOUNT] + " + ContactsCount + " , [CALENDARCOUNT] = [CALENDARCOUNT] + " + CalendarCount +
                    " , [ERRORCOUNT] = " + ErrorCount + " , [STATUS]= '" + EscapeSql(Status) + "' WHERE " + Condition;
                }
                res = Dal.ExecuteQuery(new StringBuilder(QryString));
            }
            catch (Exception exx)
            {
                log.Error("Initiate -> UpdateUserLog ->" + exx.Message + exx.StackTrace);
            }
            return res;
        }

        /// <summary>
        /// Overwrites all five columns with the values given, matched by ID alone; empty values are
        /// passed on as they are and are not turned into 0.
        /// </summary>
        internal bool UpdateUserLogCounts(string LogID, string MessageCount, string CalendarCount, string ContactsCount, string ErrorCount, string Status)
        {
            bool res = false;
            try
            {
                connectToDatabase();
                string[] FieldNames = { "[EMAILCOUNT]", "[CONTACTSCOUNT]", "[CALENDARCOUNT]", "[ERRORCOUNT]", "[STATUS]" };
                string[] FieldVals = { MessageCount, ContactsCount, CalendarCount, ErrorCount, Status };
                string Condition = "[ID]=" + LogID;
                res = Dal.UpdateRecord(TableNames.UserLogTable, FieldNames, FieldVals, Condition);
            }
            catch (Exception exx)
            {
                log.Error("Initiate -> UpdateUserLog ->" + exx.Message + exx.StackTrace);
            }
            return res;
        }

       
        /// <summary>
        /// The returned table has one USERID column and no rows when the user is unknown; failures
        /// are rethrown to GetUserID.
        /// </summary>
        private DataTable getUserID(string DomainName, string UserName)
        {
            DataSet ds;
            DataTable dt = new DataTable();
            string strwhere;
            try
            {
                string[] FieldNames = { "[USERID]" };
                strwhere = "[USERNAME]='" + EscapeSql(UserName) + "' and [DOMAIN]='" + EscapeSql(DomainName) + "'";
                ds = Dal.ReadRecord(TableNames.UserTable, FieldNames, strwhere);
                dt = ds.Tables[0];
            }
            catch (Exception exx)
            {
                log.Error("Initiate -> getUserID ->" + exx.StackTrace + exx.Message);
                throw;
            }
            return dt;
        }

        /// <summary>
        /// Returns the first row's [COLNAME] as text, or "0" when there are no rows or the read
        /// fails.
        /// </summary>
        internal string GetUserPolicyCount()
        {
            DataSet ds;
            DataTable dt = new DataTable();
            string PolicyCount = "0";
            string[] FieldNames = { "[COLNAME]" };
            string ConditionVal = "1";
            try
            {
                connectToDatabase();
                ds = Dal.ReadRecord(TableNames.PolicyTable, FieldNames, ConditionVal);
                dt = ds.Tables[0];
                if (dt != null && dt.Rows.Count > 0)
                {
                    PolicyCount = dt.Rows[0][0].ToString();
                }
            }
            catch (Exception exx)
            {
                log.Error("Initiate -> GetUserPolicyCount ->" + exx.StackTrace + exx.Message);
            }
            return PolicyCount;
        }
        
        /// <summary>
        /// Failures are logged and rethrown, so each public caller lands in its own catch.
        /// </summary>
        private void connectToDatabase()
        {
            try
            {
                string ConString = ConfigurationManager.AppSettings["ConnectionString"];
                Dal = new DataAccessLayer(ConString, DataAccessLayer.StoreType.SQLServer);
            }
            catch (Exception exx)
            {
                log.Error("Initiate  ->  connectToDatabase    ->  " + exx.StackTrace + Environment.NewLine + exx.Message);
                throw exx;
            }
        }

        /// <summary>
        /// Doubles single quotes so text stays inside a quoted SQL literal, e.g. a'b becomes a''b;
        /// null stays null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
