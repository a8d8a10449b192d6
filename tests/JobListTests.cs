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
    public class JobListTests
    {
        static readonly DateTime Day = new DateTime(2024, 1, 2, 10, 0, 0);

        static JobListUserCntrl OpenJobList(out MainForm main)
        {
            main = new MainForm();
            main.Show();
            main.tabSteps.SelectedIndex = 1;
            Application.DoEvents();
            return main.jobListUserCntrl;
        }

        static DataGridViewRow RowOf(DataGridView grid, string user)
        {
            return grid.Rows.Cast<DataGridViewRow>().Single(row => Convert.ToString(row.Cells[1].Value) == user);
        }

        [Fact]
        public void TheTabsListCompletedUnmigratedAndResumableJobs()
        {
            string done = Unique("done"), errors = Unique("errors"), active = Unique("active");
            AppsStorageEngine.UpdateUserLog(AppsStorageEngine.Initiate("example.com", done, "/data/done.nsf", ""), "4", "0", "1", "0");
            string errorsId = AppsStorageEngine.Initiate("example.com", errors, "/data/errors.nsf", "");
            AppsStorageEngine.UpdateUserLog(errorsId, "3", "0", "0", "2");
            string activeId = AppsStorageEngine.Initiate("example.com", active, "/data/active.nsf", "");

            JobListUserCntrl jobList = OpenJobList(out MainForm main);

            DataGridView completed = Field<DataGridView>(jobList, "CompletedDataGrid");
            Assert.Equal("Email#", completed.Columns["EMAILCOUNT"].HeaderText);
            Assert.False(completed.Columns["USERID"].Visible);
            DataGridViewRow completedRow = completed.Rows.Cast<DataGridViewRow>().Single(row => row.Cells["USERNAME"].Value.ToString() == done);
            Assert.Equal(new object[] { "/data/done.nsf", 4, 1 }, new[] { completedRow.Cells["FILENAME"].Value, completedRow.Cells["EMAILCOUNT"].Value, completedRow.Cells["CONTACTSCOUNT"].Value });
            Assert.DoesNotContain(completed.Rows.Cast<DataGridViewRow>(), row => row.Cells["USERNAME"].Value.ToString() == errors || row.Cells["USERNAME"].Value.ToString() == active);

            DataGridViewRow unmigrated = RowOf(Field<DataGridView>(jobList, "UnmigratedDGV"), errors);
            // the hidden last column holds the job's log ID, which both buttons hand on
            Assert.Equal(new object[] { "/data/errors.nsf", 2, errorsId }, new[] { unmigrated.Cells[2].Value, unmigrated.Cells[3].Value, unmigrated.Cells[4].Value.ToString() });
            DataGridView resume = Field<DataGridView>(jobList, "resumeDataGrid");
            Assert.Equal(new object[] { "/data/active.nsf", activeId }, new[] { RowOf(resume, active).Cells[2].Value, RowOf(resume, active).Cells[4].Value.ToString() });
            Assert.DoesNotContain(resume.Rows.Cast<DataGridViewRow>(), row => Convert.ToString(row.Cells[1].Value) == done);
            main.Close();
        }

        [Fact]
        public void ResumingAnInterruptedJobUploadsOnlyWhatIsLeft()
        {
            string user = Unique("resume");
            string nsf = Nsf(user, View("($Inbox)", Mail("A", Day), Mail("B", Day)), View("Projects", Mail("P1", Day)));
            MailMigrationTests.MigrateStep(nsf, user);
            // interrupted in the Inbox: its mails stored, the folder not finished; the job still ACTIVE
            Sql("DELETE FROM FOLDER_HISTORY WHERE GAPPSUSERNAME='" + user + "' AND GAPPSLABELNAME='($Inbox)'");
            Sql("UPDATE TBL_User_Logs SET STATUS='ACTIVE' WHERE USERNAME='" + user + "'");
            Nsf(user, View("($Inbox)", Mail("A", Day), Mail("B", Day), Mail("C", Day)),
                View("Projects", Mail("P1", Day), Mail("P2", Day)), View("Archive", Mail("X", Day)));

            JobListUserCntrl jobList = OpenJobList(out MainForm main);
            DataGridViewRow row = RowOf(Field<DataGridView>(jobList, "resumeDataGrid"), user);
            row.Cells[0].Value = true;
            row.Cells[3].Value = "secret";
            Assert.Equal(new[] { "Migration to Google Apps Done!!" }, Alerts(() => Raise(jobList, "ResumeMigrateBtn_Click")));

            StatusReport status = Application.OpenForms.OfType<StatusReport>().Last();
            Assert.True(status.grdvwCurrent.Columns["DuplicateMail"].Visible);
            Assert.Equal("4", status.grdvwCurrent.Rows[0].Cells["DuplicateMail"].Value.ToString());
            status.Close();
            main.Close();
            var subjects = Mails(user).Select(mail => mail.Split(new[] { "Subject: [QUARENOR]" }, StringSplitOptions.None)[1].Split('\r')[0]).OrderBy(s => s);
            Assert.Equal(new[] { "A", "B", "C", "P1", "X" }, subjects);
            Assert.Equal("DONE", AppsStorageEngine.GetUserLogList(user, nsf).Rows[0]["STATUS"]);
        }

        [Fact]
        public void MigratingAnUnmigratedJobUploadsItsSavedMail()
        {
            string user = Unique("again");
            string nsf = Nsf(user, View("($Inbox)", Mail("Fine", Day), Mail("Script", Day, "attachment", new[] { "run.bat", "echo" })));
            MailMigrationTests.MigrateStep(nsf, user);
            string saved = new EmlToGoogleApps().UnmigratedMailsPath(user, nsf, "Blocked_Attachments");
            Assert.Single(Directory.GetFiles(saved, "*.eml"));

            JobListUserCntrl jobList = OpenJobList(out MainForm main);
            RowOf(Field<DataGridView>(jobList, "UnmigratedDGV"), user).Cells[0].Value = true;
            Assert.Equal(new[] { "Migration to Google Apps Done!!" }, Alerts(() => Raise(jobList, "btn_Unmigrate_Click")));
            StatusReport status = Application.OpenForms.OfType<StatusReport>().Last();
            Assert.Equal(new[] { "1", "0" }, new[] { status.grdvwCurrent.Rows[0].Cells[2].Value.ToString(), status.grdvwCurrent.Rows[0].Cells[5].Value.ToString() });
            status.Close();
            main.Close();

            Assert.Single(Mails(user), mail => mail.Contains("run.bat") && mail.Contains("Subject: [QUARENOR]Script"));
            Assert.Empty(Directory.GetFiles(saved, "*.eml"));
            DataRow log = AppsStorageEngine.GetUserLogList(user, nsf).Rows[0];
            Assert.Equal(new object[] { 2, 0, "DONE" }, new[] { log["EMAILCOUNT"], log["ERRORCOUNT"], log["STATUS"] });
        }

        [Fact]
        public void EitherButtonWithNothingCheckedAsksForAUser()
        {
            JobListUserCntrl jobList = OpenJobList(out MainForm main);

            Assert.Equal(new[] { "Please Select a User to Proceed" }, Alerts(() => Raise(jobList, "btn_Unmigrate_Click")));
            Assert.Equal(new[] { "Please Select a User to Proceed" }, Alerts(() => Raise(jobList, "ResumeMigrateBtn_Click")));
            Assert.Empty(Application.OpenForms.OfType<StatusReport>());
            main.Close();
        }
    }
}
