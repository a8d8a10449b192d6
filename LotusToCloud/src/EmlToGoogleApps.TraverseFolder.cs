/*
 * Uploads one message, given as EML text, to a user's mailbox through the migration batch call
 * with a single entry. The folder name is processed first, and that name is used for the duplicate
 * check, the Google folder mapping and the stored record. On success the mail is stored, both
 * counters grow, the count and speed events fire, and a CSV line is written. Any failure,
 * including a non-201 batch status, goes to catchException with the folder, subject and Notes ID.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using Google.GData.Apps.Migration;
using Google.GData.Client;
using QUARENOR.Migration.Cloud;

namespace LotusToCloud
{
    public partial class EmlToGoogleApps
    {
        /// <summary>
        /// Uploads one message of a folder as a mail item: the folder mapped to a property or label, a starred mail
        /// marked. In RESUME mode a mail already stored is skipped and counted as a duplicate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TraverseFolder(string NameSpacePath, string NameSpace, DirectoryInfo dir, bool IsParent, string domain, MailItemService mailItemService,
            string mbsPath, string attachmentPath, string folderPath, string Subject, int m_MailSize, string emlContent, string p_UnDestPath,
            bool p_isStarredEmail, string p_notesID, string p_strNSFFilePath, string p_mode)
        {
            // Set before the try, so catchException has a folder name even when processFolderName
            // throws.
            string FolderName = NameSpace;
            try
            {
                FolderName = processFolderName(FolderName, dir, getOriginalFolderName(folderPath));
                if (p_mode.ToUpper() == "RESUME" && AppsStorageEngine.IsDuplicateMail(domain, NsfUserName, FolderName, emlContent))
                {
                    if (m_GetDupCount != null)
                    {
                        // Reports one duplicate for this NSF file; nothing is uploaded.
                        m_GetDupCount(p_strNSFFilePath, "1");
                    }
                    return;
                }

                MailItemEntry[] entries = new MailItemEntry[1];
                entries[0] = new MailItemEntry();
                entries[0].Rfc822Msg = new Rfc822MsgElement(emlContent);
                mapLotusNotesFolderToGoogle(FolderName, IsParent, entries);
                if (p_isStarredEmail)
                {
                    entries[0].MailItemProperties.Add(MailItemPropertyElement.STARRED);
                }
                entries[0].BatchData = new GDataBatchEntryData();
                // The single entry takes batch Id "0", and its result is read back as Entries[0].
                entries[0].BatchData.Id = Convert.ToString(0);

                Stopwatch uploadTime = Stopwatch.StartNew();
                MailItemFeed feed = mailItemService.Batch(domain, NsfUserName, entries);
                uploadTime.Stop();
                // A returned feed does not mean success; any status other than 201 is thrown, so
                // the mail is not stored and goes through catchException.
                if (feed.Entries[0].BatchData.Status.Code != 201)
                    throw new GDataRequestException(feed.Entries[0].BatchData.Status.Reason);
                AppsStorageEngine.Store(domain, NsfUserName, FolderName, emlContent);

                m_iMailCnt++;
                m_mailCount++;
                if (m_GetCount != null)
                {
                    m_GetCount(p_strNSFFilePath, m_mailCount.ToString());
                }
                // With m_MailSize 51200 uploaded in 0.5 s, this gives 51200/1024/0.5 = 100.00; the
                // 0.001 s floor avoids dividing by zero.
                double kbps = m_MailSize / 1024.0 / Math.Max(uploadTime.Elapsed.TotalSeconds, 0.001);
                if (m_MigrationSpeed != null)
                {
                    m_MigrationSpeed(p_strNSFFilePath, kbps.ToString("0.00"));
                }
                WriteSpeedToCsv(NsfUserName, FolderName, Subject, kbps, m_MailSize);
            }
            catch (Exception ex)
            {
                catchException(FolderName, Subject, emlContent, p_notesID, p_strNSFFilePath, p_mode, NsfUserName, ex.Message, ex.StackTrace);
            }
        }
    }
}
