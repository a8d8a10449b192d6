using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LotusToCloud;
using QUARENOR.Migration.Cloud;
using Xunit;
using static Tests.Ui;

namespace Tests
{
    public class MailMigrationTests
    {
        /// <summary>
        /// Fixed timestamp, 2024-01-02 10:00, a Tuesday. The date-range test keeps it inside
        /// 2024-01-01..2024-01-31, and the text-date test expects "Tue, 02 Jan 2024" from it.
        /// </summary>
        static readonly DateTime Day = new DateTime(2024, 1, 2, 10, 0, 0);

        /// <summary>Migrates one NSF file for a user through the migrate step; returns the cells of its status row.</summary>
        internal static string[] MigrateStep(string nsf, string user, Action<FilterUsrCntrl> setFilter = null)
        {
            var main = new MainForm();
            main.Show();
            main.bulkMigrationUsrCntrl.AddNsfFile(nsf);
            // Cell 1 is the "Google Apps User Name" column, so StartTests' check of the header
            // order guards this index.
            main.bulkMigrationUsrCntrl.NSfGridView.Rows[0].Cells[1].Value = user;
            // The filter is set before the click so that this run is the one it shapes.
            setFilter?.Invoke(main.filterUsrCntrl);

            // The click must raise exactly this one alert; any extra or error alert fails here.
            Assert.Equal(new[] { "Migration to Google Apps Done!!" }, Alerts(() => Raise(main.bulkMigrationUsrCntrl, "btnMigrate_Click")));
            // Last takes the newest report, so one left open by another test is not read.
            StatusReport status = Application.OpenForms.OfType<StatusReport>().Last();
            Assert.True(status.btnOk.Enabled);
            // Convert.ToString turns an empty cell into "". The tests read cell 0 as user, 1 as
            // NSF, 2 as mail count and 5 as error count.
            string[] cells = status.grdvwCurrent.Rows[0].Cells.Cast<DataGridViewCell>().Select(cell => Convert.ToString(cell.Value)).ToArray();
            // Both forms are closed so later OpenForms queries only see windows from their own
            // run.
            status.Close();
            main.Close();
            return cells;
        }

        static string Unmigrated(string user, string nsf, string category)
        {
            // Gives null when the category folder holds no .eml file, and throws when it holds
            // more than one.
            return Directory.GetFiles(new EmlToGoogleApps().UnmigratedMailsPath(user, nsf, category), "*.eml").Select(File.ReadAllText).SingleOrDefault();
        }

        static string ErrorCsv(string user, string nsf)
        {
            // A null category gives the folder that holds "<user>_Error.csv". The backslash
            // separator ties this to Windows paths.
            return File.ReadAllText(new EmlToGoogleApps().UnmigratedMailsPath(user, nsf, null) + "\\" + user + "_Error.csv");
        }

        [Fact]
        public void MailsMigrateWithTheirFoldersAndTheJobIsLogged()
        {
            string user = Unique("ann");
            string nsf = Nsf(user,
                View("($Inbox)", Mail("Welcome", Day), Mail("Report", Day, "attachment", new[] { "report.txt", "numbers" }),
                    Mail("Urgent", Day, "FollowUpStatus", "1"), Mail("Tool", Day, "attachment", new[] { "setup.exe", "MZ" })),
                View("($Sent)", Mail("Reply", Day)),
                View("Projects", Mail("Plan", Day), Mail("Budget", Day)),
                View("Old"));

            // Without the Sent box, ($Sent) is skipped; see
            // SentAndTrashAreMigratedOnlyWithTheirFilterBoxes.
            string[] status = MigrateStep(nsf, user, filter => filter.chkSentItems.Checked = true);

            var mails = Mails(user);
            // Seven files: three inbox mails without Tool, Reply, Plan, Budget, and a dummy mail
            // for the empty Old folder.
            Assert.Equal(7, mails.Count);
            // StartsWith requires the property header to be the first line of the file.
            Assert.Single(mails, mail => mail.Contains("Subject: [QUARENOR]Welcome") && mail.StartsWith("X-GApps-Property: IS_INBOX\r\n"));
            Assert.Single(mails, mail => mail.Contains("Subject: [QUARENOR]Report") && mail.Contains("filename=report.txt"));
            Assert.Single(mails, mail => mail.Contains("Subject: [QUARENOR]Urgent") && mail.Contains("X-GApps-Property: IS_STARRED"));
            Assert.Single(mails, mail => mail.Contains("Subject: [QUARENOR]Reply") && mail.StartsWith("X-GApps-Property: IS_SENT\r\n"));
            Assert.Equal(2, mails.Count(mail => mail.StartsWith("X-GApps-Label: Projects\r\n")));
            Assert.Single(mails, mail => mail.StartsWith("X-GApps-Label: Old\r\n") && mail.Contains("Dummy Mail of : Old"));
            Assert.DoesNotContain(mails, mail => mail.Contains("setup.exe"));

            Assert.Contains("setup.exe", Unmigrated(user, nsf, "Blocked_Attachments"));
            Assert.Contains("Blocked_Attachments," + user + "," + nsf, ErrorCsv(user, nsf));
            // The count is 6, not 7, because the dummy mail for Old is not counted. The one error
            // is the blocked setup.exe.
            Assert.Equal(new[] { user, nsf, "6", "0", "0", "1" }, status.Take(6));
            DataRow log = AppsStorageEngine.GetUserLogList(user, nsf).Rows[0];
            Assert.Equal(new object[] { 6, 1, "DONE" }, new[] { log["EMAILCOUNT"], log["ERRORCOUNT"], log["STATUS"] });
            Assert.True(AppsStorageEngine.IsDuplicateFolder(user, nsf, "($Inbox)"));
            Assert.True(AppsStorageEngine.IsDuplicateFolder(user, nsf, "($Sent)"));
            Assert.True(AppsStorageEngine.IsDuplicateFolder(user, nsf, "Projects"));
        }

        [Fact]
        public void SentAndTrashAreMigratedOnlyWithTheirFilterBoxes()
        {
            string nsf = Nsf(Unique("bins"), View("($Sent)", Mail("Sent one", Day)), View("($Trash)", Mail("Deleted one", Day)));
            string without = Unique("off");
            string with = Unique("on");

            // Without either filter box, neither the sent nor the deleted mail is uploaded.
            MigrateStep(nsf, without);
            MigrateStep(nsf, with, filter => { filter.chkSentItems.Checked = true; filter.chkDeletedItems.Checked = true; });

            Assert.Empty(Mails(without));
            var mails = Mails(with);
            Assert.Single(mails, mail => mail.StartsWith("X-GApps-Property: IS_SENT\r\n") && mail.Contains("Sent one"));
            // Deleted items go up under a Trash label, not as a property.
            Assert.Single(mails, mail => mail.StartsWith("X-GApps-Label: Trash\r\n") && mail.Contains("Deleted one"));
        }

        [Fact]
        public void OnlyMailsReceivedInTheDateRangeMigrate()
        {
            string user = Unique("range");
            string nsf = Nsf(user, View("($Inbox)", Mail("Too early", new DateTime(2023, 12, 31)), Mail("In range", Day), Mail("Too late", new DateTime(2024, 2, 1))),
                View("Projects", Mail("Old plan", new DateTime(2023, 1, 1)), Mail("New plan", new DateTime(2024, 1, 20))),
                // a sent mail has its posted date only
                View("($Sent)", Doc("Form", "Memo", "Subject", "Sent plan", "SendTo", "ann@example.org", "PostedDate", Day, "Body", "sent")));

            // The range drops 2023-12-31, 2024-02-01 and 2023-01-01. The sent mail is kept by its
            // PostedDate alone.
            MigrateStep(nsf, user, filter =>
            {
                filter.chkSentItems.Checked = true;
                filter.chkDateFilter.Checked = true;
                filter.dtpReceivedFrom.Value = new DateTime(2024, 1, 1);
                filter.dtpReceivedTo.Value = new DateTime(2024, 1, 31);
            });

            // Takes the subject text after the prefix up to the CR, sorted so the folder order
            // does not matter.
            Assert.Equal(new[] { "In range", "New plan", "Sent plan" }, Mails(user).Select(mail => mail.Split(new[] { "Subject: [QUARENOR]" }, StringSplitOptions.None)[1].Split('\r')[0]).OrderBy(s => s));
        }

        [Fact]
        public void ATextDateFallsBackToTheNextDateAndAFileWithoutExtensionIsNotBlocked()
        {
            string user = Unique("odd");
            string nsf = Nsf(user, View("($Inbox)",
                Doc("Form", "Memo", "Subject", "Odd date", "From", "Ann <ann@example.org>", "SendTo", "bob@example.com", "DeliveredDate", "next tuesday", "PostedDate", Day, "Body", "hi"),
                Mail("Notes", Day, "attachment", new[] { "README", "plain" })));

            string[] status = MigrateStep(nsf, user);

            var mails = Mails(user);
            // "next tuesday" does not parse as a date, so the PostedDate (Day) is used instead.
            Assert.Single(mails, mail => mail.Contains("Subject: [QUARENOR]Odd date") && mail.Contains("Date: Tue, 02 Jan 2024"));
            Assert.Single(mails, mail => mail.Contains("Subject: [QUARENOR]Notes") && mail.Contains("filename=README"));
            // Two mails and no errors: README has no extension and is not treated as blocked.
            Assert.Equal(new[] { "2", "0", "0", "0" }, status.Skip(2).Take(4));
        }

        [Fact]
        public void AMailTheServerRefusesIsSavedAsUnmigratedAndNotCounted()
        {
            string user = Unique("refused");
            string nsf = Nsf(user, View("($Inbox)"));
            // Set here because this test calls the uploader directly and no MainForm sets the
            // domain.
            ObjectHolder.DomainName = "example.com";
            var upload = new EmlToGoogleApps();

            // An upload with an empty message gets "empty rfc822Msg" back. It must go to
            // Technical_Issues and the error CSV, and not into the count.
            int count = upload.ProcessNsfMailMigration(null, user, "", new Google.GData.Apps.Migration.MailItemService("example.com", ""), null,
                Path.Combine(Path.GetTempPath(), "Inbox"), nsf, "Empty", 0, "", "", "", false, "77", nsf, "INITIAL");

            Assert.Equal(0, count);
            Assert.Empty(Mails(user));
            Assert.NotNull(Unmigrated(user, nsf, "Technical_Issues"));
            Assert.Contains("Bad Request: empty rfc822Msg", ErrorCsv(user, nsf));
        }

        [Fact]
        public void BlockedLargeAndMalformedMailsAreSavedWithTheirReasonAndNotUploaded()
        {
            string user = Unique("errors");
            // 1100 * 1024 = 1,126,400 characters, over the attachment size limit this run applies.
            // The slash-separated From is a canonical name, so that mail is malformed.
            string nsf = Nsf(user, View("($Inbox)",
                Mail("Script", Day, "attachment", new[] { "run.bat", "echo" }),
                Mail("Video", Day, "attachment", new[] { "film.txt", new string('x', 1100 * 1024) }),
                Doc("Form", "Memo", "Subject", "Internal", "From", "Carl Notes/OU=Sales/O=Acme", "SendTo", "bob@example.com", "DeliveredDate", Day, "Body", "hi"),
                Mail("Fine", Day)));

            string[] status = MigrateStep(nsf, user);

            Assert.Single(Mails(user), mail => mail.Contains("Fine"));
            Assert.Contains("run.bat", Unmigrated(user, nsf, "Blocked_Attachments"));
            Assert.Contains("film.txt", Unmigrated(user, nsf, "Large_Attachment"));
            Assert.Contains("Internal", Unmigrated(user, nsf, "Malformed_Messages"));
            string csv = ErrorCsv(user, nsf);
            Assert.Contains("Attachment is Blocked by GoogleApps", csv);
            Assert.Contains("Attachment Size is greater than Google Apps File Size Limit", csv);
            Assert.Contains("From Contains Canonical Names", csv);
            // One error each for the blocked, large and malformed mails.
            Assert.Equal("3", status[5]);
            Assert.Equal(3, AppsStorageEngine.GetUserLogList(user, nsf).Rows[0]["ERRORCOUNT"]);
        }

        [Fact]
        public void TheDemoStopsEachFolderAfterFifteenMails()
        {
            string user = Unique("demo");
            // 17 mails in a single folder, so the demo cap of 15 drops two. The run is a demo
            // because no License.key exists.
            string nsf = Nsf(user, View("($Inbox)", Enumerable.Range(1, 17).Select(i => Mail("Mail " + i, Day)).ToArray()));

            MigrateStep(nsf, user);

            var mails = Mails(user);
            Assert.Equal(15, mails.Count);
            Assert.All(mails, mail => Assert.Contains("Subject: [QUARENOR]Mail ", mail));
        }

        [Fact]
        public void AnNsfThatCantBeOpenedAloneGivesTheAlertAndClosesTheMainWindow()
        {
            string nsf = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "nsf", "encrypted.nsf");
            Directory.CreateDirectory(Path.GetDirectoryName(nsf));
            // The test relies only on the migrate step failing to open this file.
            File.WriteAllBytes(nsf, new byte[] { 0x1a, 0, 0, 0 });
            var main = new MainForm();
            main.Show();
            main.bulkMigrationUsrCntrl.AddNsfFile(nsf);
            main.bulkMigrationUsrCntrl.NSfGridView.Rows[0].Cells[1].Value = Unique("locked");

            var alerts = Alerts(() => Raise(main.bulkMigrationUsrCntrl, "btnMigrate_Click"));

            Assert.Equal(new[] { "Unable to open the NSF file. The selected NSF file is either encrypted or connected to Lotus Domino Server." }, alerts);
            // On that failure the main window disposes itself instead of opening a report.
            Assert.True(main.IsDisposed);
            Assert.True(main.m_bIsEncrypted);
        }

        [Fact]
        public void MigrateRefusesNoFileAndARowWithoutUserName()
        {
            var main = new MainForm();
            main.Show();
            Assert.Equal(new[] { "Please add an NSF file to migrate." }, Alerts(() => Raise(main.bulkMigrationUsrCntrl, "btnMigrate_Click")));
            main.bulkMigrationUsrCntrl.AddNsfFile("/data/ann.nsf");
            // The alert names only the file name, not the path.
            Assert.Equal(new[] { "Please enter the Google Apps user name of ann.nsf." }, Alerts(() => Raise(main.bulkMigrationUsrCntrl, "btnMigrate_Click")));
            // A refused migrate never opens a status report.
            Assert.Empty(Application.OpenForms.OfType<StatusReport>());
            main.Close();
        }
    }
}
