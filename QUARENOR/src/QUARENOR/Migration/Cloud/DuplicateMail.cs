/*
 * Checks whether an item has already been stored. It hashes the item and counts matches in a hash
 * table chosen by the hash's last character. Each check builds a Store to compute the hash, then
 * opens a new SQL Server DataAccessLayer from the ConnectionString setting. The query ORs an
 * equality test over columns COL_0 through COL_N, where N is the MaxColLimit setting. Any failure
 * is logged and reported as not a duplicate, so callers cannot tell an error from a new item.
 */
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
        /// <summary>
        /// Null until connectToDatabase runs; each public check replaces it with a new instance
        /// before querying.
        /// </summary>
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
            string tableSuffix = String.Empty;
            string tableName = "";
            int maxCol;
            string querySearch = "";
            DataTable dtHashes;
            DataSet dsHashes;
            StringBuilder condition = new StringBuilder();
            int matchCount = 0;
            try
            {

                objStore = new Store();

                generatedHashCode = objStore.ComputeHashCode(gAppsUserName, labelName, emlContent);
                // The table is picked by the hash's final character: a hash ending in "7" is
                // looked up in TBL_7.
                tableSuffix = generatedHashCode.Substring(generatedHashCode.Length - 1);
                tableName = "TBL_" + tableSuffix;
                connectToDatabase();
                // Throws if MaxColLimit is missing, since ToString is called on null, or if it is
                // not an integer; the catch below turns either case into false.
                maxCol = Convert.ToInt32(ConfigurationManager.AppSettings["MaxColLimit"].ToString());
                // The bound is inclusive, so MaxColLimit 2 gives three tests, COL_0='h' or
                // COL_1='h' or COL_2='h', and only the last term leaves off the trailing "or".
                for (int i = 0; i <= maxCol; i++)
                {
                    if (i == maxCol)
                    {
                        condition.Append("COL_" + i + "='" + generatedHashCode + "'");
                    }
                    else
                    {
                        condition.Append("COL_" + i + "='" + generatedHashCode + "' or ");
                    }
                }
                querySearch = "SELECT COUNT(*) FROM " + tableName + " WHERE " + condition.ToString();
                dsHashes = m_DBProviderObj.ExecuteRead(new StringBuilder(querySearch));
                dtHashes = dsHashes.Tables[0];
                // COUNT(*) normally returns one row, and a positive count means the hash is
                // already stored; if no row comes back, control falls through to the final false.
                if (dtHashes.Rows.Count > 0)
                {
                    matchCount = Convert.ToInt32(dtHashes.Rows[0][0].ToString());
                    if (matchCount > 0)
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
                // Errors, including a failed connection rethrown by connectToDatabase, are logged
                // and answered with false.
                m_objLog4Net.Error("Duplicate -> IsDupMail ->" + ex.StackTrace + ex.Message);
                return false;
            }
            return false;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal bool IsDupNonMail(string gAppsUserName, string content)
        {
            string generatedHashCode = String.Empty;
            Store objStore = null;
            string tableSuffix = String.Empty;
            string tableName = "";
            int maxCol;
            string querySearch = "";
            DataTable dtHashes;
            DataSet dsHashes;
            StringBuilder condition = new StringBuilder();
            int matchCount = 0;
            try
            {

                objStore = new Store();
                // Appending the user name before hashing ties the check to one user, so identical
                // content for two users gives two different hashes.
                content = content + gAppsUserName;
                generatedHashCode = objStore.createMD5Hash(content);
                tableSuffix = generatedHashCode.Substring(generatedHashCode.Length - 1);
                tableName = "TBL_" + tableSuffix;
                connectToDatabase();
                maxCol = Convert.ToInt32(ConfigurationManager.AppSettings["MaxColLimit"].ToString());
                for (int i = 0; i <= maxCol; i++)
                {
                    if (i == maxCol)
                    {
                        condition.Append("COL_" + i + "='" + generatedHashCode + "'");
                    }
                    else
                    {
                        condition.Append("COL_" + i + "='" + generatedHashCode + "' or ");
                    }
                }
                querySearch = "SELECT COUNT(*) FROM " + tableName + " WHERE " + condition.ToString();
                dsHashes = m_DBProviderObj.ExecuteRead(new StringBuilder(querySearch));
                dtHashes = dsHashes.Tables[0];
                if (dtHashes.Rows.Count > 0)
                {
                    matchCount = Convert.ToInt32(dtHashes.Rows[0][0].ToString());
                    if (matchCount > 0)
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
                return false;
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
