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

        internal void AddFolderCall(string UserName, string SourceObjectName, string GApssLabelName)
        {
            try
            {
                connectToDatabase();
                string[] strRetTableName = { "GAPPSUSERNAME", "SOURCEOBJECTNAME", "GAPPSLABELNAME" };
                string[] strFieldNames = { UserName, SourceObjectName, GApssLabelName };
                Dal.CreateRecord(TableNames.FolderHistoryTable, strRetTableName, strFieldNames);
            }
            catch (Exception exx)
            {
                log.Error("Initiate -> AddFolderCall ->" + exx.StackTrace + exx.Message);
            }
        }

        internal bool IsDuplicateFolder(string UserName, string SourceObjectName, string GApssLabelName)
        {
            DataTable dt;
            DataSet ds;
            string[] colnames;
            string strwhere;
            try
            {
                connectToDatabase();
                string[] FldNames = { "[ID]" };
                colnames = FldNames;
                strwhere = "[GAPPSUSERNAME]='" + EscapeSql(UserName) + "' and [SOURCEOBJECTNAME]='" + EscapeSql(SourceObjectName) + "' and [GAPPSLABELNAME]='" + EscapeSql(GApssLabelName) + "'";
                ds = Dal.ReadRecord(TableNames.FolderHistoryTable, colnames, strwhere);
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
