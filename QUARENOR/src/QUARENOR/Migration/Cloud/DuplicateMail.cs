using System;
using System.Text;
using System.Configuration;
using System.Data;

using PrinoVex.Archiving.Engine;
using log4net;
using System.Runtime.CompilerServices;
namespace QUARENOR.Migration.Cloud
{
    class DuplicateMail
    {
        private ILog m_objLog4Net;
        private DataAccessLayer m_DBProviderObj;

        //Initialize the Constructor
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public DuplicateMail()
        {
            m_objLog4Net = log4net.LogManager.GetLogger("");
            m_DBProviderObj = null;
        }

        #region Public Module
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal bool IsDupMail(string domain, string gAppsUserName, string labelName, string emlContent)
        {
            string generatedHashCode = String.Empty;
            Store objStore = null;
            string argID = String.Empty;
            string tableName = "";
            int maxCol;
            string querySearch = "";
            DataTable dtHashes;
            DataSet dsubUserLog;
            StringBuilder arg3 = new StringBuilder();
            int rowsAffected = 0;
            bool returnValue;
            try
            {

                objStore = new Store();

                generatedHashCode = objStore.ComputeHashCode(gAppsUserName, labelName, emlContent);
                argID = generatedHashCode.Substring(generatedHashCode.Length - 1);
                tableName = "TBL_" + argID;
                connectToDatabase();
                maxCol = Convert.ToInt32(ConfigurationManager.AppSettings["MaxColLimit"].ToString());
                for (int i = 0; i <= maxCol; i++)
                {
                    if (i == maxCol)
                    {
                        arg3.Append("COL_" + i + "='" + generatedHashCode + "'");
                    }
                    else
                    {
                        arg3.Append("COL_" + i + "='" + generatedHashCode + "' or ");
                    }
                }
                querySearch = "SELECT COUNT(*) FROM " + tableName + " WHERE " + arg3.ToString();
                dsubUserLog = m_DBProviderObj.ExecuteRead(new StringBuilder(querySearch));
                dtHashes = dsubUserLog.Tables[0];
                if (dtHashes.Rows.Count > 0)
                {
                    rowsAffected = Convert.ToInt32(dtHashes.Rows[0][0].ToString());
                    if (rowsAffected > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLog4Net.Error("Duplicate -> IsDupMail ->" + ex.StackTrace + ex.Message);
                returnValue = false;
                return returnValue;
            }
            return returnValue = false; ;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal bool IsDupNonMail(string gAppsUserName, string content)
        {
            string generatedHashCode = String.Empty;
            Store objStore = null;
            string argID = String.Empty;
            string tableName = "";
            int maxCol;
            string querySearch = "";
            DataTable dtHashes;
            DataSet dsubUserLog;
            StringBuilder arg3 = new StringBuilder();
            int rowsAffected = 0;
            bool returnValue;
            try
            {

                objStore = new Store();
                content = content + gAppsUserName;
                generatedHashCode = objStore.createMD5Hash(content);
                argID = generatedHashCode.Substring(generatedHashCode.Length - 1);
                tableName = "TBL_" + argID;
                connectToDatabase();
                maxCol = Convert.ToInt32(ConfigurationManager.AppSettings["MaxColLimit"].ToString());
                for (int i = 0; i <= maxCol; i++)
                {
                    if (i == maxCol)
                    {
                        arg3.Append("COL_" + i + "='" + generatedHashCode + "'");
                    }
                    else
                    {
                        arg3.Append("COL_" + i + "='" + generatedHashCode + "' or ");
                    }
                }
                querySearch = "SELECT COUNT(*) FROM " + tableName + " WHERE " + arg3.ToString();
                dsubUserLog = m_DBProviderObj.ExecuteRead(new StringBuilder(querySearch));
                dtHashes = dsubUserLog.Tables[0];
                if (dtHashes.Rows.Count > 0)
                {
                    rowsAffected = Convert.ToInt32(dtHashes.Rows[0][0].ToString());
                    if (rowsAffected > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLog4Net.Error("Duplicate -> IsDupMail ->" + ex.StackTrace + ex.Message);
                returnValue = false;
                return returnValue;
            }
            return returnValue = false; ;
        }

        #endregion


        #region Private Module
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void connectToDatabase()
        {
            try
            {
                string Connectionstring = ConfigurationManager.AppSettings["ConnectionString"];
                m_DBProviderObj = new DataAccessLayer(Connectionstring, DataAccessLayer.StoreType.SQLServer);
            }
            catch (Exception ex)
            {
                m_objLog4Net.Error("Duplicate  ->  connectToDatabase    ->  " + ex.StackTrace + Environment.NewLine + ex.Message);
                throw ex;
            }
        }


        #endregion
    }
}
