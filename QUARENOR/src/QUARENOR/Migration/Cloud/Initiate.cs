/*
 * Keeps the user rows and per-source user-log rows of a migration run in a MySQL store.
 * InitiateUser finds or creates the user row for a domain and user name, then inserts an ACTIVE
 * log row for the source and returns that row's ID. UpdateUserLog adds to that row's counters and
 * sets its status, while UpdateUserLogCall overwrites the counters by ID and marks the row DONE.
 * Each public method opens a new DataAccessLayer first, and the private helpers addUser,
 * addUserLog and getUserID rely on that connection. Text placed into condition or query strings is
 * routed through EscapeSql, and numbers through ToSqlNumber.
 */
using System;
using PrinoVex.Archiving.Engine;
using System.Configuration;
using System.Data;
using log4net;
using System.IO;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace QUARENOR.Migration.Cloud
{
    class Initiate
    {
        private ILog m_objLog4Net;
        /// <summary>
        /// Null until a public method calls connectToDatabase. addUser, addUserLog and getUserID
        /// use it without connecting, so they work only after InitiateUser has connected.
        /// </summary>
        private DataAccessLayer m_DBProviderObj;
        
        //Initialize the Constructor
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public Initiate()
        {
            m_objLog4Net = log4net.LogManager.GetLogger("");
            m_DBProviderObj = null;
        }

        #region Public Module
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string InitiateUser(string p_domain, string p_gAppsUserName, string p_sourceType, string p_IMAPServerName)
        {
            string p_USERLOGID = "";
            string p_USERID;
            try
            {
                connectToDatabase();
                p_USERID = addUser(p_domain, p_gAppsUserName);
                p_USERLOGID = addUserLog(p_USERID, p_gAppsUserName, p_sourceType, p_IMAPServerName);
            }
            catch (Exception ex)
            {
                m_objLog4Net.Error("Initiate -> InitiateUser ->" + ex.StackTrace + ex.Message);
            }
            return p_USERLOGID;
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void AddFolderCall(string gAppsUserName, string sourceType, string gAppsLabelName)
        {
            try
            {
                connectToDatabase();
                string[] columns = { "GAPPSUSERNAME", "SOURCEOBJECTNAME", "GAPPSLABELNAME" };
                string[] data = { gAppsUserName, sourceType, gAppsLabelName };
                m_DBProviderObj.CreateRecord(MessageClass.FolderTabName, columns, data);
            }
            catch (Exception ex)
            {
                m_objLog4Net.Error("Initiate -> AddFolderCall ->" + ex.StackTrace + ex.Message);
            }
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal DataTable getUserLogList()
        {
            DataSet dsubUserLog = new DataSet();
            string[] columns;
            string condition;
            DataTable dataTable;
            try
            {
                columns = new string[9] { "[USERNAME]", "[USERID]",
                                         "[FILENAME]","[EMAILCOUNT]", "[CONTACTSCOUNT]", "[CALENDARCOUNT]",
                                         "[ERRORCOUNT]","[STATUS]","[SERVERNAME]"};
                condition = "1";
                connectToDatabase();
                dsubUserLog = m_DBProviderObj.ReadRecord(MessageClass.UserLogTabName, columns, condition);
            }
            catch (Exception ex)
            {
                m_objLog4Net.Error("Initiate -> getUserLogList ->" + ex.StackTrace + ex.Message);
            }

           dataTable = dsubUserLog.Tables.Count > 0 ? dsubUserLog.Tables[0] : null;
           return dataTable;
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal DataTable getUserLogList(string userName, string sourceType)
        {
            DataSet dsubUserLog = new DataSet();
            string[] columns;
            string condition;
            DataTable dataTable;
            try
            {
                columns = new string[9] { "[USERNAME]", "[USERID]",
                                         "[FILENAME]","[EMAILCOUNT]", "[CONTACTSCOUNT]", "[CALENDARCOUNT]",
                                         "[ERRORCOUNT]","[STATUS]","[USERID]"};
                condition = "[USERNAME]='" + EscapeSql(userName) + "' AND FILENAME='"
                            + EscapeSql(sourceType) + "'";
                connectToDatabase();
                dsubUserLog = m_DBProviderObj.ReadRecord(MessageClass.UserLogTabName, columns, condition);
            }
            catch (Exception ex)
            {
                m_objLog4Net.Error("Initiate -> getUserLogList ->" + ex.StackTrace + ex.Message);
            }

            dataTable = dsubUserLog.Tables.Count > 0 ? dsubUserLog.Tables[0] : null;
            return dataTable;


        }
        #endregion

        #region Private Module
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private string addUserLog(string p_userID, string p_gAppsUserName, string p_sourceType, string p_IMAPServerName)
        {
            string p_USERLOGID = "";
            DataTable dt;
            DataSet dsubUserLog;
            bool returnValue = false;
            long fileSize = 0;

            try
            {
                // The source type is treated as a file path; when no such file exists, FILESIZE is
                // recorded as 0.
                if (File.Exists(p_sourceType))
                {
                    FileInfo info = new FileInfo(p_sourceType);
                    fileSize = info.Length;
                }
                string[] columns = new string[12] {
                    "USERID","USERNAME","FILENAME","CREATEDON",
                    "EMAILCOUNT","CONTACTSCOUNT","CALENDARCOUNT","ERRORCOUNT","STATUS","FILESIZE",
                    "MACHINENAME", "SERVERNAME"};
                // Values line up by position with the twelve columns above; CREATEDON comes from
                // DateTime.Now.ToString(), so it follows the current culture's date format.
                string[] data = new string[12] {p_userID, p_gAppsUserName, p_sourceType, 
                                               DateTime.Now.ToString(), "0", "0","0","0","ACTIVE",fileSize.ToString()
                                               ,Environment.MachineName, p_IMAPServerName };
                returnValue = m_DBProviderObj.CreateRecord(MessageClass.UserLogTabName, columns, data);
                if (returnValue == true)
                {
                    // Sorting by ID descending puts the highest ID for this user and file in row
                    // 0, which is taken as the new log ID.
                    string strCommandtext = "select [ID] from " + MessageClass.UserLogTabName
                        + " where [USERID] = " + ToSqlNumber(p_userID) + " and [FILENAME]='" + EscapeSql(p_sourceType)
                        + "' order by [ID] DESC";
                    dsubUserLog = m_DBProviderObj.ExecuteRead(new System.Text.StringBuilder(strCommandtext));
                    dt = dsubUserLog.Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        p_USERLOGID = dt.Rows[0][0].ToString();
                    }
                }

            }
            catch (Exception ex)
            {
                m_objLog4Net.Error("Initiate -> addUserLog ->" + ex.StackTrace + ex.Message);
            }

            return p_USERLOGID;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private string addUser(string domain, string gAppsUserName)
        {
            string p_USERID = "";
            DataTable dt;
            bool returnValue = false;
            try
            {
                dt = getUserID(domain, gAppsUserName);
                // A user found from an earlier run causes no insert and leaves the policy count
                // unchanged.
                if (dt.Rows.Count > 0)
                {
                    p_USERID = dt.Rows[0][0].ToString();
                }
                else
                {
                    string[] columns = new string[4] { "DOMAIN", "USERNAME", "CREATEDON", "MACHINENAME" };
                    string[] data = new string[4] { domain, gAppsUserName, DateTime.Now.ToString(), Environment.MachineName };
                    returnValue = m_DBProviderObj.CreateRecord(MessageClass.UserTabName, columns, data);

                    if (returnValue == true)
                    {
                        dt = getUserID(domain, gAppsUserName);
                        if (dt.Rows.Count > 0)
                        {
                            p_USERID = dt.Rows[0][0].ToString();
                        }
                        // Runs only after a new user is inserted: COLNAME in the policy table is
                        // raised by one in every row, and GetUserPolicyCount reads it back from
                        // the first row.
                        string query = "UPDATE " + MessageClass.UserPolTabName + " SET " +
                               " [COLNAME]= [COLNAME] +1";
                        m_DBProviderObj.ExecuteQuery(new System.Text.StringBuilder(query));

                    }
                }

            }
            catch (Exception ex)
            {
                m_objLog4Net.Error("Initiate -> addUser ->" + ex.StackTrace + ex.Message);
                throw;
            }
            return p_USERID;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal bool UpdateUserLog(string userName, string sourceType, string f_emailCnt, string f_calCnt, string f_contactCnt, string f_errorCnt, string status)
        {
            bool returnValue = false;
            string query = "";
            string condition;

            try
            {
                connectToDatabase();
                // Null or empty counts become 0, so ToSqlNumber does not throw; the added columns
                // keep their values and ERRORCOUNT becomes 0.
                if (string.IsNullOrEmpty(f_emailCnt))
                    f_emailCnt = "0";
                if (string.IsNullOrEmpty(f_calCnt))
                    f_calCnt = "0";
                if (string.IsNullOrEmpty(f_contactCnt))
                    f_contactCnt = "0";
                if (string.IsNullOrEmpty(f_errorCnt))
                    f_errorCnt = "0";
                condition = "[USERNAME]='" + EscapeSql(userName) + "' AND FILENAME='" + EscapeSql(sourceType) + "'";
                query = "UPDATE " + MessageClass.UserLogTabName + " SET" +
                   " [EMAILCOUNT] = [EMAILCOUNT] + " + ToSqlNumber(f_emailCnt) +
                    " , [CONTACTSCOUNT] = [CONTACTSCOUNT] + " + ToSqlNumber(f_contactCnt) +
                    " , [CALENDARCOUNT] = [CALENDARCOUNT] + " + ToSqlNumber(f_calCnt) +
                    " , [ERRORCOUNT] = " + ToSqlNumber(f_errorCnt) +
                     " , [STATUS]= '" + EscapeSql(status) + "' WHERE " + condition;
                returnValue = m_DBProviderObj.ExecuteQuery(new System.Text.StringBuilder(query));

            }
            catch (Exception exp)
            {
                m_objLog4Net.Error("Initiate -> UpdateUserLog ->" + exp.Message + exp.StackTrace);


            }
            return returnValue;

        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private DataTable getUserID(string domain, string gAppsUserName)
        {
            DataSet dsubUserLog = new DataSet();
            DataTable dtUserLog = new DataTable();
            string[] columns;
            string condition;
            try
            {
                columns = new string[] { "[USERID]" };
                condition = "[USERNAME]='" + EscapeSql(gAppsUserName) + "' and [DOMAIN]='" + EscapeSql(domain) + "'";
                dsubUserLog = m_DBProviderObj.ReadRecord(MessageClass.UserTabName, columns, condition);
                dtUserLog = dsubUserLog.Tables[0];
            }
            catch (Exception ex)
            {
                m_objLog4Net.Error("Initiate -> getUserID ->" + ex.StackTrace + ex.Message);
                throw;
            }
            return dtUserLog;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal string GetUserPolicyCount()
        {
            DataSet dsubUserPolicy = new DataSet();
            DataTable dtUserPolicy = new DataTable();
            string polCount = "0";

            string[] columns;
            string condition;
            try
            {
                connectToDatabase();
                columns = new string[] { "[COLNAME]" };
                condition = "1";
                dsubUserPolicy = m_DBProviderObj.ReadRecord(MessageClass.UserPolTabName, columns, condition);
                dtUserPolicy = dsubUserPolicy.Tables[0];
                if (dtUserPolicy != null && dtUserPolicy.Rows.Count > 0)
                {
                    polCount = dtUserPolicy.Rows[0][0].ToString();
                }

            }
            catch (Exception ex)
            {
                m_objLog4Net.Error("Initiate -> GetUserPolicyCount ->" + ex.StackTrace + ex.Message);

            }
            return polCount;

        }

        #endregion

        #region Private Module
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void connectToDatabase()
        {
            try
            {
                string Connectionstring = ConfigurationManager.AppSettings["ConnectionString"];
                m_DBProviderObj = new DataAccessLayer(Connectionstring, DataAccessLayer.StoreType.MySQL);
            }
            catch (Exception ex)
            {
                m_objLog4Net.Error("Initiate  ->  connectToDatabase    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Doubles backslashes and single quotes for use inside a quoted literal, e.g. it's becomes
        /// it''s; null passes through unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Parses as a 64-bit integer in the invariant culture and prints it back. A sign and
        /// surrounding white space are accepted, so " -7 " becomes -7, while "4.2", "1,000" or null
        /// throw.
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            return long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }


        #endregion
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal bool UpdateUserLogCall(string f_userLogID, string f_emailCnt, string f_calCnt, string f_contactCnt, string f_errorCnt)
        {
            bool returnValue = false;
            string[] columns;
            string[] fields;
            string condition;
            try
            {
                connectToDatabase();
                columns = new string[5] { "[EMAILCOUNT]", "[CONTACTSCOUNT]", "[CALENDARCOUNT]", "[ERRORCOUNT]", "[STATUS]" };
                // Values follow the column order above, not the parameter order, so f_contactCnt
                // goes to CONTACTSCOUNT and f_calCnt to CALENDARCOUNT.
                fields = new string[5] { f_emailCnt, f_contactCnt, f_calCnt, f_errorCnt, "DONE" };
                condition = "[ID]=" + ToSqlNumber(f_userLogID);
                returnValue = m_DBProviderObj.UpdateRecord(MessageClass.UserLogTabName, columns, fields, condition);
            }
            catch (Exception exp)
            {
                m_objLog4Net.Error("Initiate -> UpdateUserLog ->" + exp.Message + exp.StackTrace);
            }


            return returnValue;
        }
    }
}
