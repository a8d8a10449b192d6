/*
 * Resumes a Lotus Notes migration for one source: it opens a Domino session, runs the NSF-to-EML
 * conversion in RESUME mode against the caller's status report, then reads that source's counts
 * back from the report's grid and records them with a DONE status through AppsStorageEngine. The
 * grid is the only path from the conversion to the log update, so the counts are whatever
 * convertNsfToEml left in grdvwCurrent. Any exception is logged and rethrown, so the user log is
 * updated only after a conversion that returns normally.
 */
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
        private NotesSession _lotusNotesSession;
        private StatusReport m_objStatusReport;

        internal void Migrate(string userName, string password, string sourceType, string userLogID,StatusReport p_objStatusReport,String m_domainName)
        {
            // Counts are kept as strings because they are copied verbatim from grid cells; all
            // four stay "0" when no row matches sourceType.
            string mailCount = "0";
            string calendarCount = "0";
            string contactCount = "0";
            string errorCount = "0";

            try
            {
                _lotusNotesSession = NSFReader.LoadDominoAssembly();

                ExportFilterOptions clsExportFlrOpt = new ExportFilterOptions();
                NsfToEml clsNsfEml = new NsfToEml(clsExportFlrOpt);

                m_objStatusReport = p_objStatusReport;
                // The domain goes into the shared ObjectHolder before the conversion starts rather
                // than being passed as an argument.
                ObjectHolder.DomainName = m_domainName;
                clsNsfEml.m_Mode = NsfToEml.ENUM_Mode.RESUME.ToString();
                clsNsfEml.convertNsfToEml(_lotusNotesSession, sourceType, m_objStatusReport, userName, password, true, true, true, userLogID, clsNsfEml.m_Mode);

                // Every row whose column 1 equals sourceType overwrites the counts, so with
                // duplicate rows the last one wins; columns 2 to 5 hold mail, contact, calendar
                // and error counts in that order.
                foreach (DataGridViewRow dr in m_objStatusReport.grdvwCurrent.Rows)
                {
                    if(dr.Cells[1].Value.ToString() == sourceType)
                    {
                        if (string.IsNullOrEmpty(dr.Cells[2].Value.ToString()))
                        {
                            mailCount = "0";
                        }
                        else
                        {
                            mailCount = dr.Cells[2].Value.ToString();
                        }

                        if (string.IsNullOrEmpty(dr.Cells[3].Value.ToString()))
                        {
                            contactCount = "0";
                        }
                        else
                        {
                            contactCount = dr.Cells[3].Value.ToString();
                        }

                        if (string.IsNullOrEmpty(dr.Cells[4].Value.ToString()))
                        {
                            calendarCount = "0";
                        }
                        else
                        {
                            calendarCount = dr.Cells[4].Value.ToString();
                        }

                        if (string.IsNullOrEmpty(dr.Cells[5].Value.ToString()))
                        {
                            errorCount = "0";
                        }
                        else
                        {
                            errorCount = dr.Cells[5].Value.ToString();
                        }
                    }
                }
                // Arguments go in mail, calendar, contact order, which differs from the grid's
                // column order of mail, contact, calendar.
                AppsStorageEngine.UpdateUserLog(userName, sourceType, mailCount, calendarCount, contactCount, errorCount, "DONE");
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("Resume -> Migrate ->" + ex.Message + ex.StackTrace);
                throw;
            }
        }
    }
}
