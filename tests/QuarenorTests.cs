/*
 * Tests for the storage engine: migration jobs and their per-user logs, folder and mail dedupe,
 * spreading non-mail hashes across table rows, and handing uploads to an uploader. The tests share
 * a persistent store, so each test builds unique user names and measures counts relative to what
 * was there before it ran. Counts and columns are read back through the engine's list methods or
 * raw SQL text. The md5 helper must hash exactly as the engine does, because the rollover test
 * compares its output with stored column values.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using QUARENOR.Migration.BL;
using QUARENOR.Migration.Cloud;
using Xunit;

namespace Tests
{
    public class QuarenorTests
    {
        /// <summary>
        /// Appends the first 8 hex digits of a hyphen-free GUID, e.g. "ann" + "3f2a9c1b", so rows
        /// left by earlier runs never match this run's names.
        /// </summary>
        static string unique(string name) { return name + Guid.NewGuid().ToString("N").Substring(0, 8); }

        /// <summary>
        /// Builds a minimal message with CRLF line endings and a blank line between headers and
        /// body. Only subject and body vary, so duplicate checks can be driven by content alone.
        /// </summary>
        static string eml(string subject, string body)
        {
            return "From: Ann <ann@example.com>\r\nTo: bob@example.com\r\nSubject: " + subject +
                   "\r\nDate: Tue, 02 Jan 2024 10:00:00 +0000\r\nMIME-Version: 1.0\r\nContent-Type: text/plain\r\n\r\n" + body + "\r\n";
        }

        [Fact]
        public void InitiateAddsTheUserOnceAndAnActiveLogPerSource()
        {
            string user = unique("ann");
            // The count comes back as a string and is taken before the calls, so existing users in
            // the shared store do not upset the later "+1" check.
            int policyBefore = int.Parse(AppsStorageEngine.GetCurrUserPolCount());
            string first = AppsStorageEngine.Initiate("example.com", user, "/data/a.nsf", "");
            string second = AppsStorageEngine.Initiate("example.com", user, "/data/b.nsf", "");

            Assert.NotEqual("", first);
            Assert.NotEqual(first, second);
            // Two jobs for one user add one policy, not two, and exactly one TBL_User row.
            Assert.Equal(policyBefore + 1, int.Parse(AppsStorageEngine.GetCurrUserPolCount()));
            Assert.Equal(1L, Convert.ToInt64(Ui.Sql("SELECT COUNT(*) FROM TBL_User WHERE USERNAME='" + user + "'")));
            DataTable log = AppsStorageEngine.GetUserLogList(first);
            Assert.Equal("ACTIVE", log.Rows[0]["STATUS"]);
            Assert.Equal("/data/a.nsf", log.Rows[0]["FILENAME"]);
        }

        [Fact]
        public void FolderIsDuplicateOnlyOnceAddedForThatUserSourceAndLabel()
        {
            string user = unique("folder");
            Assert.False(AppsStorageEngine.IsDuplicateFolder(user, "/data/a.nsf", "Inbox"));
            AppsStorageEngine.AddFolder(user, "/data/a.nsf", "Inbox");
            Assert.True(AppsStorageEngine.IsDuplicateFolder(user, "/data/a.nsf", "Inbox"));
            Assert.False(AppsStorageEngine.IsDuplicateFolder(user, "/data/a.nsf", "Sent"));
            Assert.False(AppsStorageEngine.IsDuplicateFolder(user, "/data/b.nsf", "Inbox"));
        }

        [Fact]
        public void SetCountsReplaceAndAddCountsAdd()
        {
            string user = unique("counts");
            string id = AppsStorageEngine.Initiate("example.com", user, "/data/c.nsf", "");

            // The five-argument overload replaces counts rather than adding them: calling it twice
            // still gives 5 emails, not 10. It also sets status DONE without being passed one. The
            // arguments map as email 5, calendar 1, contacts 2, errors 0.
            Assert.True(AppsStorageEngine.UpdateUserLog(id, "5", "1", "2", "0"));
            Assert.True(AppsStorageEngine.UpdateUserLog(id, "5", "1", "2", "0"));
            DataRow row = AppsStorageEngine.GetUserLogList(id).Rows[0];
            Assert.Equal(new object[] { 5, 2, 1, 0, "DONE" }, new[] { row["EMAILCOUNT"], row["CONTACTSCOUNT"], row["CALENDARCOUNT"], row["ERRORCOUNT"], row["STATUS"] });

            Assert.True(AppsStorageEngine.UpdateUserLog(user, "/data/c.nsf", "2", "3", "4", "1", "ACTIVE"));
            Assert.True(AppsStorageEngine.UpdateUserLog(user, "/data/c.nsf", id, "1", "0", "0", "6", "DONE"));
            // The last replace wins over the earlier add and set: every count and the status are
            // exactly this call's values.
            Assert.True(AppsStorageEngine.UpdateUserLog(id, "9", "0", "0", "1", "ACTIVE"));
            row = AppsStorageEngine.GetUserLogList(user, "/data/c.nsf").Rows[0];
            Assert.Equal(new object[] { 9, 0, 0, 1, "ACTIVE" }, new[] { row["EMAILCOUNT"], row["CONTACTSCOUNT"], row["CALENDARCOUNT"], row["ERRORCOUNT"], row["STATUS"] });
        }

        [Fact]
        public void AddCountsAddToTheLogOfThatUserAndSource()
        {
            string user = unique("adds");
            string id = AppsStorageEngine.Initiate("example.com", user, "/data/d.nsf", "");
            AppsStorageEngine.UpdateUserLog(user, "/data/d.nsf", "2", "3", "4", "1", "ACTIVE");
            // Trace: emails 2+2=4. The nulls leave contacts at 4 and calendar at 3 from the first
            // call. Errors end at 5 and the status at DONE, both taken from this call rather than
            // summed.
            AppsStorageEngine.UpdateUserLog(user, "/data/d.nsf", "2", null, null, "5", "DONE");

            DataRow row = AppsStorageEngine.GetUserLogList(id).Rows[0];
            Assert.Equal(new object[] { 4, 4, 3, 5, "DONE" }, new[] { row["EMAILCOUNT"], row["CONTACTSCOUNT"], row["CALENDARCOUNT"], row["ERRORCOUNT"], row["STATUS"] });
        }

        [Fact]
        public void UserLogListHoldsEveryJobWithItsId()
        {
            string user = unique("list");
            string id = AppsStorageEngine.Initiate("example.com", user, "/data/e.nsf", "server1");
            // The filter text quotes the user name directly. Unique names contain only letters and
            // hex digits, so the quoting holds. Single also asserts that exactly one job exists
            // for this user.
            DataRow row = AppsStorageEngine.GetUserLogList().Select("USERNAME = '" + user + "'").Single();
            Assert.Equal(id, row["ID"].ToString());
            Assert.Equal("server1", row["SERVERNAME"]);
            // A source the user never started yields an empty table, not null.
            Assert.Empty(AppsStorageEngine.GetUserLogList(user, "/data/other.nsf").Rows.Cast<DataRow>());
        }

        [Fact]
        public void StoredMailIsDuplicateForTheSameUserAndLabelOnly()
        {
            string user = unique("mail");
            string mail = eml("Hello", "first body");
            Assert.False(AppsStorageEngine.IsDuplicateMail("example.com", user, "INBOX", mail));
            AppsStorageEngine.Store("example.com", user, "INBOX", mail);

            Assert.True(AppsStorageEngine.IsDuplicateMail("example.com", user, "INBOX", mail));
            Assert.False(AppsStorageEngine.IsDuplicateMail("example.com", user, "Projects", mail));
            // A duplicate needs the same user, label and message content; changing only the body
            // is enough to make the message new.
            Assert.False(AppsStorageEngine.IsDuplicateMail("example.com", user, "INBOX", eml("Hello", "second body")));
            Assert.False(AppsStorageEngine.IsDuplicateMail("example.com", unique("other"), "INBOX", mail));
        }

        [Fact]
        public void StoredNonMailItemIsDuplicateForThatUserOnly()
        {
            string user = unique("contact");
            AppsStorageEngine.StoreNonMail(user, "Ann Smith;ann@example.com");
            Assert.True(AppsStorageEngine.isDuplicateNonMail(user, "Ann Smith;ann@example.com"));
            Assert.False(AppsStorageEngine.isDuplicateNonMail(user, "Bob Smith;bob@example.com"));
            Assert.False(AppsStorageEngine.isDuplicateNonMail(unique("other"), "Ann Smith;ann@example.com"));
        }

        [Fact]
        public void HashesRollOverToANewRowAfterMaxColLimitColumns()
        {
            string user = unique("roll");
            // Rollover depends on this setting and on TBL_A's current column from HOUSEKEEPING,
            // since earlier runs may have partly filled the last row.
            int maxCol = int.Parse(ConfigurationManager.AppSettings["MaxColLimit"]);
            // contents whose hash (content + user, as Store makes it) lands in TBL_A
            var contents = Enumerable.Range(0, 2000).Select(i => "item" + i).Where(c => md5(c + user).EndsWith("A")).ToList();
            object curCol = Ui.Sql("SELECT CurCol FROM HOUSEKEEPING WHERE TableName='TBL_A'");
            // Example: with MaxColLimit 10 and CurCol 7, storing 10-7+1=4 items overflows into one
            // new row. With no HOUSEKEEPING entry, 12 items are expected to add two rows.
            int needed = curCol == null ? maxCol + 2 : maxCol - Convert.ToInt32(curCol) + 1;
            int newRows = curCol == null ? 2 : 1;
            long rowsBefore = Convert.ToInt64(Ui.Sql("SELECT COUNT(*) FROM TBL_A"));

            foreach (string content in contents.Take(needed))
            {
                AppsStorageEngine.StoreNonMail(user, content);
            }

            Assert.Equal(rowsBefore + newRows, Convert.ToInt64(Ui.Sql("SELECT COUNT(*) FROM TBL_A")));
            // After the overflow, the test expects the current column reset to 0 and the
            // overflowing item's hash at COL_0 of the newest row.
            Assert.Equal(0, Convert.ToInt32(Ui.Sql("SELECT CurCol FROM HOUSEKEEPING WHERE TableName='TBL_A'")));
            Assert.Equal(md5(contents[needed - 1] + user), Ui.Sql("SELECT COL_0 FROM TBL_A ORDER BY ID DESC LIMIT 1"));
            Assert.All(contents.Take(needed), content => Assert.True(AppsStorageEngine.isDuplicateNonMail(user, content)));
            // The test expects nothing left in QUEUE once the stores return.
            Assert.Equal(0L, Convert.ToInt64(Ui.Sql("SELECT COUNT(*) FROM QUEUE")));
        }

        [Fact]
        public void UploadEmlHandsTheUploadToTheGivenUploader()
        {
            var uploader = new RecordingUploader();
            // UploadEML is expected to pass its arguments through in order and return the
            // uploader's result unchanged.
            Assert.Equal(3, AppsStorageEngine.UploadEML("example.com", "ann", "secret", "/data/a.nsf", uploader, "17"));
            Assert.Equal("example.com|ann|secret|/data/a.nsf|17", uploader.Call);
        }

        /// <summary>
        /// Records the arguments of the last Upload call joined by '|' and returns a fixed 3, so
        /// both pass-through directions can be checked.
        /// </summary>
        class RecordingUploader : UploadEMLToGApps
        {
            public string Call;
            public int Upload(string p_domain, string p_UserName, string p_Password, string SourceType, string p_userLogID)
            {
                Call = string.Join("|", p_domain, p_UserName, p_Password, SourceType, p_userLogID);
                return 3;
            }
        }

        /// <summary>
        /// Uppercase hex via "X2", so the EndsWith("A") filter matches the engine's hashes.
        /// Encoding.ASCII turns any non-ASCII character into '?', which does not affect the plain
        /// inputs used here.
        /// </summary>
        static string md5(string input)
        {
            using (MD5 hash = MD5.Create())
            {
                return string.Concat(hash.ComputeHash(Encoding.ASCII.GetBytes(input)).Select(b => b.ToString("X2")));
            }
        }
    }
}
