/*
 * Computes an MD5 fingerprint of a message or of other content and files it in SQL Server tables.
 * A mail fingerprint covers recipients, subject, attachment count and names, sender, date, user,
 * label and plain-text body. Other content is hashed with the user name appended. Each public call
 * opens a new database connection, queues the hash in QUEUE with a target table named "TBL_" plus
 * the hash's last hex digit, then takes one queued row, writes its hash into the next free column
 * slot of that table, and deletes the row. HOUSEKEEPING tracks each target table's current row and
 * column.
 */
namespace QUARENOR.Migration.Cloud
{
    using log4net;
    using PrinoVex.Archiving.Engine;
    using System;
    using System.Configuration;
    using System.Data;
    using System.Security.Cryptography;
    using System.Text;
    using CHILKATMAILLib2;


    /// <summary>
    /// To Add unique mail for hashcode process
    /// </summary>
    
    class Store
    {
        #region Global Variables

        private ILog m_objLog4Net = LogManager.GetLogger("");
        /// <summary>
        /// Null until connectToDatabase runs, and replaced by a fresh connection on each public
        /// call, so that call must come before addQueue and readQueue.
        /// </summary>
        private DataAccessLayer m_DBProviderObj = null;

        #endregion
        #region Public Methods

        /// <summary>
        /// GenerateHashCode
        /// </summary>
        /// <param name="gAppsUserName">GAppsUserName</param>
        /// <param name="labelName">LabelName</param>
        /// <param name="emlContent">Eml Content</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void GenerateAndAddHashCodeMail(string gAppsUserName, string labelName, string emlContent)
        {
           
          string hashCode = "";
            try
            {
                // ComputeHashCode returns an empty string on failure, and addQueue then throws on
                // Substring(-1). Nothing is queued and the error is logged below.
                hashCode = ComputeHashCode(gAppsUserName, labelName, emlContent);
                connectToDatabase();
                addQueue(hashCode);
                // Processes one queued row right after adding, so the queue is normally drained as
                // fast as it is filled.
                readQueue();
            }
            catch (Exception ex)
            {
                m_objLog4Net.Error("Store -> GenerateAndAddHashCode->" + ex.StackTrace + ex.Message);
            }
        }

        /// <summary>
        /// Generate and Add HashCode Non Mail Data
        /// </summary>
        /// <param name="gAppsUserName"></param>
        /// <param name="content"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void GenerateAndAddHashCodeNonMail(string gAppsUserName,string content)
        {
            string hashCode = "";
            try
            {
                // Appending the user name makes the same content give different hashes for
                // different users.
                content += gAppsUserName;
                hashCode = createMD5Hash(content);
                connectToDatabase();
                addQueue(hashCode);
                readQueue();
            }
            catch (Exception ex)
            {
                m_objLog4Net.Error("Store -> GenerateAndAddHashCodeNonMail->" + ex.StackTrace + ex.Message);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// This function to computehashcode EML File
        /// </summary>
        /// <param name="gAppsUserName"></param>
        /// <param name="labelName"></param>
        /// <param name="emlContent"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal string ComputeHashCode(string gAppsUserName,string labelName,string emlContent)
        {
            StringBuilder sbEmailValue = new StringBuilder();
            string ret = "";
            try
            {
                // getEMLProperty logs and rethrows, so any parse failure leaves ret as the empty
                // string.
                sbEmailValue = getEMLProperty(gAppsUserName, labelName, emlContent);
                ret = createMD5Hash(sbEmailValue.ToString());  
            }
            catch (Exception ex)
            {
                m_objLog4Net.Error("Store -> ComputeHashCode->" + ex.StackTrace + ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// This function to Get EML property to read emlFile.
        /// </summary>
        /// <param name="gAppsUserName"></param>
        /// <param name="labelName"></param>
        /// <param name="emlContent"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private StringBuilder getEMLProperty(string gAppsUserName, string labelName, string emlContent)
        {
            StringBuilder sbImportantHeaders = new StringBuilder();
            string bodyvalue = "";
            string ToProperty = "";
            string CCProperty = "";
            string fromProperty = "";
            string subject = "";
            string attachCount = "";
            string attachNames = "";
            ChilkatEmail2  objEmailHash = null;
            string sentDate = "";

            try
            {
                objEmailHash = new ChilkatEmail2Class();
                objEmailHash.SetFromMimeText(emlContent);
                bodyvalue = objEmailHash.GetPlainTextBody();
                ToProperty = readChilkatToProperty(objEmailHash);
                CCProperty = readChilkatCCProperty(objEmailHash);
                attachNames = readChilkatAttachNames(objEmailHash);
                subject = objEmailHash.subject;
                attachCount = objEmailHash.NumAttachments.ToString();
                fromProperty = objEmailHash.FromAddress;
                sentDate = objEmailHash.LocalDate.ToString();

                // The fields are comma-joined in a fixed order: To, CC, subject, attachment count,
                // attachment names, from, date, user, label, body. For example:
                // "a@x;b@x,,Hi,1,doc.pdf,c@x,<date>,user,Inbox,text". Reordering or adding fields
                // changes every hash, so new hashes would no longer match stored ones.
                sbImportantHeaders.Append(ToProperty);
                sbImportantHeaders.Append(",");
                sbImportantHeaders.Append(CCProperty);
                sbImportantHeaders.Append(",");
                sbImportantHeaders.Append(subject);
                sbImportantHeaders.Append(",");
                sbImportantHeaders.Append(attachCount);
                sbImportantHeaders.Append(",");
                sbImportantHeaders.Append(attachNames);
                sbImportantHeaders.Append(",");
                sbImportantHeaders.Append(fromProperty);
                sbImportantHeaders.Append(",");
                sbImportantHeaders.Append(sentDate);
                sbImportantHeaders.Append(",");
                sbImportantHeaders.Append(gAppsUserName);
                sbImportantHeaders.Append(",");
                sbImportantHeaders.Append(labelName);
                sbImportantHeaders.Append(",");
                sbImportantHeaders.Append(bodyvalue);
            }
            catch (Exception ex)
            {
                m_objLog4Net.Error("Store -> GetEMLProperty->" + ex.StackTrace + ex.Message);
                // Rethrown so ComputeHashCode handles it, instead of hashing a partial header
                // string.
                throw;
            }
            return sbImportantHeaders;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string readChilkatToProperty(ChilkatEmail2  f_EmailChilkatObj)
        {
            string toProp = "";
            try
            {
                // Addresses are joined with ';' and the trailing separator is trimmed. Two
                // recipients give "a@x;b@x", and none gives "". If the loop fails partway, the
                // addresses read so far are returned.
                for (int i = 0; i < f_EmailChilkatObj.NumTo; i++)
                {
                    toProp = toProp + f_EmailChilkatObj.GetToAddr(i) + ";";
                }
                toProp = toProp.TrimEnd(';');
            }
            catch (Exception Ex)
            {
                m_objLog4Net.Error("Store -> readChilkatToProperty->" + Ex.StackTrace + Ex.Message);
            }

            return toProp;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string readChilkatCCProperty(ChilkatEmail2 f_EmailChilkatObj)
        {
            string CCProp = "";
            try
            {
                for (int i = 0; i < f_EmailChilkatObj.NumCC; i++)
                {
                    // Same joining as the To list: trailing ';' trimmed, and empty when there are
                    // no CC addresses.
                    CCProp = CCProp + f_EmailChilkatObj.GetCcAddr(i) + ";";
                }
                CCProp = CCProp.TrimEnd(';');
            }
            catch (Exception Ex)
            {
                m_objLog4Net.Error("Store -> readChilkatCCProperty->" + Ex.StackTrace + Ex.Message);

            }

            return CCProp;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string readChilkatAttachNames(ChilkatEmail2 f_EmailChilkatObj)
        {
            string attachName = "";
            try
            {
                for (int i = 0; i < f_EmailChilkatObj.NumAttachments; i++)
                {
                    // The names are joined in attachment order, so the same files in a different
                    // order hash differently.
                    attachName = attachName + f_EmailChilkatObj.GetAttachmentFilename(i) + ";";
                }

                attachName = attachName.TrimEnd(';');
            }
            catch (Exception Ex)
            {
                m_objLog4Net.Error("Store -> readChilkatAttachNames->" + Ex.StackTrace + Ex.Message);
            }
            return attachName;
        }
        /// <summary>
        /// Converting the string to HashCode
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal string createMD5Hash(string input)
        {
            // A null input returns "", not the hash of an empty string, and addQueue then fails on
            // that value.
            if (input == null) return "";
            MD5 md5 = MD5.Create();
            // UTF-8 bytes are hashed, so the result does not depend on the system code page.
            byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // "X2" writes each byte as two uppercase hex digits. For example, byte 0x0A
                // becomes "0A", and the 16-byte MD5 becomes a 32-character string.
                sb.Append(hash[i].ToString("X2"));
            }
            return sb.ToString();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void connectToDatabase()
        {
          
            try
            {
                // The connection string comes from the appSettings key "ConnectionString".
                string ConnStr = ConfigurationManager.AppSettings["ConnectionString"];
                m_DBProviderObj = new DataAccessLayer(ConnStr, DataAccessLayer.StoreType.MSSQLSERVER);
            }
            catch (Exception Ex)
            {
                m_objLog4Net.Error("Store  ->  connectToDatabase    ->  " + Ex.StackTrace + Environment.NewLine + Ex.Message);
                // Rethrown so the public method stops before queueing anything.
                throw Ex;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void addQueue(string p_hashCode)
        {
            string tableSuffix;
            string tableName = "";
            try
            {
                // The last hex digit spreads hashes over 16 tables, TBL_0 through TBL_F. For
                // example, a hash ending in "7" goes to "TBL_7". An empty hash throws here.
                tableSuffix = p_hashCode.Substring(p_hashCode.Length - 1);
                tableName = "TBL_" + tableSuffix;
                string[] columns = { "TableName", "Key" };
                string[] values = { tableName, p_hashCode };
                m_DBProviderObj.CreateRecord(MessageClass.QueueTabName, columns, values);

            }
            catch (Exception ex)
            {
                m_objLog4Net.Error("Store -> addQueue->" + ex.StackTrace + ex.Message);
                throw;
            }

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void insertTableRecord(string p_hashCode, string p_tableName)
        {
            try
            {
                DataSet dts;
                DataTable dt;
                string rowindex, colindex, insertcolumindex, insertrowindex;


                // This is compared as text with the stored column index, so both must be written
                // the same way, for example "5" and "5".
                string maxColCount = ConfigurationManager.AppSettings["MaxColLimit"].ToString();

                string[] getColums = { "[CurRow]", "[CurCol]" };
                // Single quotes in the table name are doubled so the value stays a valid SQL
                // string literal.
                string whereClause = "[TableName]='" + (p_tableName ?? "").Replace("'", "''") + "'";
                dts = m_DBProviderObj.ReadRecord(MessageClass.HouseKeepingTabName, getColums, whereClause);
                dt = dts.Tables[0];

                // If Record Not available in  HOUSEKEEPING Table, then rowindex and colindex value is 0.
                if (dt.Rows.Count > 0)
                {
                    rowindex = dt.Rows[0][0].ToString();
                    colindex = dt.Rows[0][1].ToString();
                }
                else
                {
                    colindex = "0";
                    rowindex = "0";
                }

                // A new row is started when the current row has reached the column limit, or when
                // the table has no HOUSEKEEPING record yet. For example, with MaxColLimit "5" and
                // CurRow 3, CurCol 5, a row with COL_0 set is created and the counters become 4
                // and 0.
                if (colindex == maxColCount || (colindex == "0" && rowindex == "0"))
                {
                    insertcolumindex = "0";
                    // The counter assumes the newly created row receives ID CurRow+1. Later
                    // updates find it with "[ID] = " + row, so the table's IDs must run in step
                    // with this counter.
                    insertrowindex = (Convert.ToInt32(rowindex) + 1).ToString();
                    string[] Column = { "COL_" + insertcolumindex };
                    string[] Values = { p_hashCode };


                    m_DBProviderObj.CreateRecord(p_tableName, Column, Values);
                }
                else
                {
                    // Otherwise the hash fills the next column of the current row. For example,
                    // with CurRow 3 and CurCol 2, COL_3 is set where ID = 3, and the counters
                    // become 3 and 3.
                    insertcolumindex = (Convert.ToInt32(colindex) + 1).ToString();
                    insertrowindex = rowindex;
                    string[] updateColumn = { "COL_" + insertcolumindex };
                    string[] updateValue = { p_hashCode };
                    string whereCondition = "[ID] = " + insertrowindex;
                    m_DBProviderObj.UpdateRecord(p_tableName, updateColumn, updateValue, whereCondition);
                }


                // The first hash for a table creates its HOUSEKEEPING record, and later hashes
                // update it with the new row and column.
                if (dt.Rows.Count == 0)
                {
                    string[] tablecol = { "TableName", "CurRow", "CurCol" };
                    string[] tableVal = { p_tableName, insertrowindex, insertcolumindex };
                    m_DBProviderObj.CreateRecord(MessageClass.HouseKeepingTabName, tablecol, tableVal);
                }
                else
                {
                    string[] tablecol = { "[CurRow]", "[CurCol]" };
                    string[] tableVal = { insertrowindex, insertcolumindex };
                                       string whereCondition = "[TableName] = '" + (p_tableName ?? "").Replace("'", "''") + "'";
                    m_DBProviderObj.UpdateRecord(MessageClass.HouseKeepingTabName, tablecol, tableVal, whereCondition);
                }
            }
            catch (Exception ex)
            {
                m_objLog4Net.Error("Store -> insertTableRec->" + ex.StackTrace + ex.Message);
                throw;

            }

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void readQueue()
        {
            StringBuilder objStrBuilder = new StringBuilder();
            DataSet ds;
            DataTable dt;
            string TableName = "";
            string hashCode = "";
            string queueId = "";

            try
            {
                // There is no ORDER BY, so the row taken may be one left by an earlier call, not
                // the one just added.
                objStrBuilder.Append("SELECT TOP 1 * from Queue");
                ds = m_DBProviderObj.ExecuteRead(objStrBuilder);
     
                dt = ds.Tables[0];
                if (dt.Rows.Count > 0)
                {

                    // Columns are read by position as ID, TableName and Key, so they depend on the
                    // QUEUE table's column order.
                    queueId = dt.Rows[0][0].ToString();
                    TableName = dt.Rows[0][1].ToString();
                    hashCode = dt.Rows[0][2].ToString();
                }
                // An empty queue leaves queueId as "" and nothing is done.
                if (queueId != "")
                {
                    insertTableRecord(hashCode, TableName);
                    // The row is deleted only after insertTableRecord succeeds. If that step
                    // throws, the row stays in QUEUE and can be picked up by a later call.
                    m_DBProviderObj.DeleteRecord(MessageClass.QueueTabName, "ID=" + queueId);

                }

            }
            catch (Exception ex)
            {
                // Errors end here and are not rethrown, so the public method returns normally even
                // if the hash was not placed.
                m_objLog4Net.Error("Store -> readQueue->" + ex.StackTrace + ex.Message);
            }

        }


        #endregion
    }
}
