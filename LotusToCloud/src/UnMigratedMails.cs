/*
 * Retries mails kept as EML files after a failed migration. Migrate decrypts the admin password
 * and hands this object to AppsStorageEngine.UploadEML, then records the returned count and
 * m_iRemaining in the user log with status DONE. Upload walks the four category folders and sends
 * each file in its own batch. It deletes a file once it is accepted, counts it as remaining
 * otherwise, and refreshes the status grid after every file.
 */
using System;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using Google.GData.Apps.Migration;
using Google.GData.Client;
using PrinoVex.Gadgets;
using QUARENOR.Migration.BL;
using QUARENOR.Migration.Cloud;

namespace LotusToCloud
{
    /// <summary>
    /// Migrates again the mails of a job that were saved under UnmigratedMails, with the admin credentials of the domain.
    /// </summary>
    class UnMigratedMails : UploadEMLToGApps
    {
        private log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("UnMigratedMails class");
        private StatusReport m_objStatusReport;
        /// <summary>
        /// Files that failed in the current Upload run; it is reset at the start of each run and
        /// read by Migrate and updateStatus.
        /// </summary>
        private int m_iRemaining;

        internal void Migrate(string userName, string userLogID, string sourceType, StatusReport p_objStatusReport, string m_domainName)
        {
            try
            {
                m_objStatusReport = p_objStatusReport;
                string adminPassword = Util.Decrypt(ConfigurationManager.AppSettings["AdminPass"], true);
                int uploaded = AppsStorageEngine.UploadEML(m_domainName, userName, adminPassword, sourceType, this, userLogID);
                AppsStorageEngine.UpdateUserLog(userName, sourceType, uploaded.ToString(), "0", "0", m_iRemaining.ToString(), "DONE");
            }
            catch (Exception ex)
            {
                // Any failure, including one from UploadEML, is only logged, and the user log is
                // then not updated.
                m_objLogFile.Error("UnMigratedMails -> Migrate ->" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Uploads the EML files saved for the user and source, category by category; an uploaded file is removed.
        /// </summary>
        /// <returns>the number of mails uploaded</returns>
        public int Upload(string p_domain, string p_UserName, string p_Password, string SourceType, string p_userLogID)
        {
            int uploaded = 0;
            m_iRemaining = 0;
            MailItemService mailItemService = new MailItemService(p_domain, "");
            string adminUserName = Util.Decrypt(ConfigurationManager.AppSettings["AdminUserName"], true);
            // Authenticates as the domain's admin account, while Batch below names p_UserName as
            // the target of each mail.
            mailItemService.setUserCredentials(adminUserName + "@" + p_domain, p_Password);
            EmlToGoogleApps emlToGoogleApps = new EmlToGoogleApps();
            foreach (string category in new string[] { MessageClass.AttachSize, MessageClass.BlockAttach, MessageClass.MalFormMsg, MessageClass.TechIssues })
            {
                // Directory.GetFiles throws if a category folder is missing; that call is outside
                // the per-file try, so it ends the whole Upload.
                foreach (string emlPath in Directory.GetFiles(emlToGoogleApps.UnmigratedMailsPath(p_UserName, SourceType, category), "*.eml"))
                {
                    try
                    {
                        MailItemEntry[] entries = { new MailItemEntry() };
                        entries[0].Rfc822Msg = new Rfc822MsgElement(File.ReadAllText(emlPath));
                        MailItemFeed feed = mailItemService.Batch(p_domain, p_UserName, entries);
                        // Only status 201 counts as accepted; anything else is raised so the catch
                        // below counts the file as remaining.
                        if (feed.Entries[0].BatchData.Status.Code != 201)
                            throw new GDataRequestException(feed.Entries[0].BatchData.Status.Reason);
                        // The file is deleted only after acceptance, so failed files stay for the
                        // next run.
                        File.Delete(emlPath);
                        uploaded++;
                    }
                    catch (Exception ex)
                    {
                        m_iRemaining++;
                        m_objLogFile.Error("UnMigratedMails -> Upload -> " + emlPath + " : " + ex.Message + ex.StackTrace);
                    }
                    updateStatus(SourceType, uploaded);
                }
            }
            return uploaded;
        }

        private void updateStatus(string sourceType, int uploaded)
        {
            foreach (DataGridViewRow row in m_objStatusReport.grdvwCurrent.Rows)
            {
                // Rows are matched on their second cell, the NSF File column, against sourceType;
                // cells 2 and 5 are the Mails and Errors columns.
                if (row.Cells[1].Value.ToString() == sourceType)
                {
                    row.Cells[2].Value = uploaded.ToString();
                    row.Cells[5].Value = m_iRemaining.ToString();
                }
            }
            // Lets the status window repaint between files.
            Application.DoEvents();
        }
    }
}
