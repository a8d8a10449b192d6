/*
 * Records and looks up folder rows in the MessageClass.FolderTabName table on a MySQL store, keyed
 * by user name, source object name and label name. Each public call first opens a new
 * DataAccessLayer from the ConnectionString setting. Errors are logged and swallowed, so
 * AddFolderCall reports nothing and IsDuplicateFolder returns false on failure.
 */
using System;
using PrinoVex.Archiving.Engine;
using System.Configuration;
using System.Data;
using log4net;
using System.Runtime.CompilerServices;

namespace QUARENOR.Migration.Cloud
{
    class Folder
    {
        private ILog m_objLog4Net;
        /// <summary>
        /// Replaced by connectToDatabase at the start of each public call.
        /// </summary>
        private DataAccessLayer m_DBProviderObj;
        //Initialize the Constructor
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public Folder()
        {
            m_objLog4Net = log4net.LogManager.GetLogger("");
            m_DBProviderObj = null;
        }

        #region Public Module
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
        internal bool IsDuplicateFolder(string gAppsUserName, string sourceType, string gAppsLabelName)
        {
            DataTable dataTable;
            DataSet dsFolder;
            string[] columns;
            string condition;
            try
            {
                connectToDatabase();
                columns = new string[1] { "[ID]" };
               
                    // Each value goes through EscapeSql before being placed inside quotes, so a
                    // label such as it's is matched as the literal it''s.
                    condition = "[GAPPSUSERNAME]='" + EscapeSql(gAppsUserName) + "' and [SOURCEOBJECTNAME]='" + EscapeSql(sourceType) +  "' and [GAPPSLABELNAME]='" + EscapeSql(gAppsLabelName) + "'";
                
                dsFolder = m_DBProviderObj.ReadRecord(MessageClass.FolderTabName, columns, condition);
                dataTable = dsFolder.Tables[0];
                if (dataTable.Rows.Count > 0)
                    return true;
            }
            catch (Exception ex)
            {

                m_objLog4Net.Error("Initiate -> IsDuplicateFolder ->" + ex.StackTrace + ex.Message);
            }
            return false;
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
        /// Doubles backslashes and single quotes so a value can sit inside a quoted literal: a\b
        /// becomes a\\b and it's becomes it''s. Null is returned unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("\\", "\\\\").Replace("'", "''");
        }
        #endregion
    }
}
