using Domino;
using log4net;
using QUARENOR.Migration.Cloud;
using System;
using System.Windows.Forms;

namespace LotusToCloud
{
    class Resume
    {
        private ILog m_objLogFile = LogManager.GetLogger("");
        private NotesSession _lotesNotesSession;
        private StatusReport m_objStatusReport;

        internal void Migrate(string userName, string password, string sourceType, string userLogID,StatusReport p_objStatusReport,String m_domainName)
        {
            string totalItems = "0";
            string skippedItems = "0";
            string migratediItems = "0";
            string failedItems = "0";

            try
            {
                _lotesNotesSession = NSFReader.LoadDominoAssembly();

                ExportFilterOptions clsExportFlrOpt = new ExportFilterOptions();
                NsfToEml clsNsfEml = new NsfToEml(clsExportFlrOpt);

                m_objStatusReport = p_objStatusReport;
                ObjectHolder.DomainName = m_domainName;
                clsNsfEml.m_Mode = NsfToEml.ENUM_Mode.RESUME.ToString();
                clsNsfEml.convertNsfToEml(_lotesNotesSession, sourceType, m_objStatusReport, userName, password, true, true, true, userLogID, clsNsfEml.m_Mode);

                foreach (DataGridViewRow dr in m_objStatusReport.grdvwCurrent.Rows)
                {
                    if(dr.Cells[1].Value.ToString() == sourceType)
                    {
                        if (string.IsNullOrEmpty(dr.Cells[2].Value.ToString()))
                        {
                            totalItems = "0";
                        }
                        else
                        {
                            totalItems = dr.Cells[2].Value.ToString();
                        }

                        if (string.IsNullOrEmpty(dr.Cells[3].Value.ToString()))
                        {
                            migratediItems = "0";
                        }
                        else
                        {
                            migratediItems = dr.Cells[3].Value.ToString();
                        }

                        if (string.IsNullOrEmpty(dr.Cells[4].Value.ToString()))
                        {
                            skippedItems = "0";
                        }
                        else
                        {
                            skippedItems = dr.Cells[4].Value.ToString();
                        }

                        if (string.IsNullOrEmpty(dr.Cells[5].Value.ToString()))
                        {
                            failedItems = "0";
                        }
                        else
                        {
                            failedItems = dr.Cells[5].Value.ToString();
                        }
                    }
                }
                AppsStorageEngine.UpdateUserLog(userName, sourceType, totalItems, skippedItems, migratediItems, failedItems.ToString(), "DONE");
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("Resume -> Migrate ->" + ex.Message + ex.StackTrace);
                throw;
            }
        }
    }
}
