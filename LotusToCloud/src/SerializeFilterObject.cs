/*
 * Bundles the migration filter settings, an NSF data table and a bulk-migration control object so
 * they can be written and restored through .NET binary serialization. It takes over serialization
 * through ISerializable: GetObjectData stores each field under a string key, and the
 * deserialization constructor reads the fields back by those same keys, so renaming a key on one
 * side breaks restoring. A static constructor sets the shared logger before any instance exists.
 * Both paths log failures, but only deserialization rethrows.
 */
using log4net;
using log4net.Config;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Data;

namespace LotusToCloud
{
    /// <summary>
    /// The attribute is still required alongside ISerializable; without it BinaryFormatter refuses
    /// to serialize the type.
    /// </summary>
    [Serializable()]

    class SerializeFilterObject : ISerializable
    {
        public static ILog m_objLogFile;

        public bool b_isDemoVer;
        public string strMigrationOptionSel;
        public int i_FileCounter;
        public bool b_MailSelected;
        public bool b_Email_DeletedItems;
        public bool b_Email_SentItems;
        public DateTime dt_Email_ReceivedOn_From;
        public DateTime dt_Email_ReceivedOn_To;
        public bool b_EmailDateFilter;
        public string DomainName;
        public DataTable NsfDataTable;
        /// <summary>
        /// Written as part of the object graph, so BulkMigrationUsrCntrl must itself be
        /// serializable for GetObjectData's output to be saved.
        /// </summary>
        public BulkMigrationUsrCntrl obj_Serialize;

        public SerializeFilterObject()
        {
            // Loads log4net settings from the application configuration whenever an instance is
            // built through this constructor; the deserialization constructor skips this step.
            XmlConfigurator.Configure();
        }

        //Called when the object is serialized
        public void GetObjectData(SerializationInfo info, StreamingContext cntxt)
        {
            // Errors here are logged but not rethrown, so the method returns normally with
            // whatever values were added before the failure.
            try
            {
                info.AddValue("IsDemoVersion", b_isDemoVer);
                info.AddValue("MigrationOptionSelected", strMigrationOptionSel);
                info.AddValue("MailSelected", b_MailSelected);
                info.AddValue("Email_DeletedItems", b_Email_DeletedItems);
                info.AddValue("Email_SentItems", b_Email_SentItems);
                info.AddValue("Email_ReceivedOn_From", dt_Email_ReceivedOn_From);
                info.AddValue("Email_ReceivedOn_To", dt_Email_ReceivedOn_To);
                info.AddValue("EmailDateFilter", b_EmailDateFilter);
                info.AddValue("DomainName", DomainName);
                info.AddValue("FileCounter", i_FileCounter);
                info.AddValue("NsfDataTable", NsfDataTable);
                info.AddValue("BulCntrlS_Obj", obj_Serialize);
            }
            catch (Exception objExcep)
            {
                m_objLogFile.Error("SerializeBulkMigrationClass -> GetObjectData() : " + objExcep.Message);
                m_objLogFile.Error("Stack Strace :: "+objExcep.StackTrace);
            }
        }

        //Constructor called when stream is de-serialize
        public SerializeFilterObject(SerializationInfo info, StreamingContext cntxt)
        {
            try
            {
                // Each GetValue looks up by key, so the read order need not match the write order;
                // a missing key or wrong type throws, and the exception is rethrown after logging.
                b_isDemoVer = (Boolean)info.GetValue("IsDemoVersion", typeof(bool));
                strMigrationOptionSel = (string)info.GetValue("MigrationOptionSelected", typeof(string));
                b_MailSelected = (bool)info.GetValue("MailSelected", typeof(bool));
                DomainName = (string)info.GetValue("DomainName", typeof(string));
                b_Email_DeletedItems = (bool)info.GetValue("Email_DeletedItems", typeof(bool));
                b_Email_SentItems = (bool)info.GetValue("Email_SentItems", typeof(bool));
                dt_Email_ReceivedOn_From = (DateTime)info.GetValue("Email_ReceivedOn_From", typeof(DateTime));
                dt_Email_ReceivedOn_To = (DateTime)info.GetValue("Email_ReceivedOn_To", typeof(DateTime));
                b_EmailDateFilter = (bool)info.GetValue("EmailDateFilter", typeof(bool));
                i_FileCounter = (int)info.GetValue("FileCounter", typeof(int));
                NsfDataTable = (DataTable)info.GetValue("NsfDataTable", typeof(DataTable));
                obj_Serialize = (BulkMigrationUsrCntrl)info.GetValue("BulCntrlS_Obj", typeof(BulkMigrationUsrCntrl));
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("SerializeFilterObject -> SerializeFilterObject() [Deserialization]: " + ex.Message);
                m_objLogFile.Error("Stack Strace :: "+ex.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// Runs once before the type is first used, so m_objLogFile is set before either
        /// constructor or GetObjectData can log.
        /// </summary>
        static SerializeFilterObject()
        {
            m_objLogFile = LogManager.GetLogger("SerializeFilterObject");
        }
    }
}
