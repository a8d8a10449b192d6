/*
 * Records and checks folder-to-label history rows in the folder history table. AddFolderCall
 * inserts one row per user, source object and label, and IsDuplicateFolder reports whether such a
 * row already exists, so a caller can check before inserting. Each call first builds a new data
 * access layer from the configured connection string and stores it in Dal, which the database call
 * that follows then uses.
 */
using PrinoVex.Archiving.Engine;
using System;
using System.Configuration;
using System.Data;
using TableDefinitions;

namespace FolderTracking
{
    internal class FolderHistoryService
    {
        log4net.ILog log = log4net.LogManager.GetLogger("");
        PrinoVex.Archiving.Engine.DataAccessLayer Dal;

        /// <summary>
        /// Failures, including a missing connection string, are logged and swallowed, so the caller
        /// is not told whether the row was written.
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
        /// Returns true only when at least one row matches all three values; no match, or any
        /// failure (logged), gives false.
        /// </summary>
        internal bool IsDuplicateFolder(string UserName, string SourceObjectName, string GAppsLabelName)
        {
            DataTable dt;
            DataSet ds;
            string strwhere;
            try
            {
                connectToDatabase();
                string[] FieldNames = { "[ID]" };
                // Each value is quote-escaped, e.g. a'b becomes a''b, so it stays inside its SQL
                // string literal.
                strwhere = "[GAPPSUSERNAME]='" + EscapeSql(UserName) + "' and [SOURCEOBJECTNAME]='" + EscapeSql(SourceObjectName) + "' and [GAPPSLABELNAME]='" + EscapeSql(GAppsLabelName) + "'";
                ds = Dal.ReadRecord(TableNames.FolderHistoryTable, FieldNames, strwhere);
                dt = ds.Tables[0];
                if (dt.Rows.Count > 0)
                {
                    return true;
                }
            }
            catch (Exception exx)
            {
                log.Error("Initiate -> IsDuplicateFolder ->" + exx.StackTrace + exx.Message);
            }
            return false;
        }
        
       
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

        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        
    }
}
