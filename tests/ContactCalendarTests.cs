using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Google.GData.Client;
using LotusToCloud;
using QUARENOR.Migration.Cloud;
using Xunit;
using static Tests.Ui;

namespace Tests
{
    public class ContactCalendarTests
    {
        static readonly DateTime Monday = new DateTime(2024, 1, 8, 10, 0, 0);

        static string[] Entries(string user, string kind)
        {
            return Directory.GetFiles(StandIn.UserFolder(user + "@example.com", kind), "*.xml").Select(File.ReadAllText).ToArray();
        }

        static string Contact(string first, string last, string mail)
        {
            return Doc("Form", "Person", "FirstName", first, "LastName", last, "MailAddress", mail, "OfficePhoneNumber", "555-0100", "OfficeCity", "Oslo");
        }

        static string Meeting(string subject, string unid, string type, params object[] more)
        {
            return Doc(new object[] { "Form", "Appointment", "Subject", subject, "ApptUNID", unid, "AppointmentType", type,
                "StartDateTime", Monday, "EndDateTime", Monday.AddHours(1) }.Concat(more).ToArray());
        }

        static object[] Repeats(string unit, params string[] adjust)
        {
            return new object[] { "Repeats", "1", "RepeatUnit", unit, "RepeatInterval", "1", "RepeatAdjust", adjust,
                "RepeatStartDate", Monday, "RepeatUntil", new DateTime(2024, 3, 29, 10, 0, 0) };
        }

        [Fact]
        public void ContactsMigrateAndAreCounted()
        {
            string user = Unique("contacts");
            string nsf = Nsf(user, View("($People)", Contact("Ann", "Smith", "ann@example.org"), Contact("Bob", "Jones", "bob@example.org")));

            string[] status = MailMigrationTests.MigrateStep(nsf, user);

            string[] contacts = Entries(user, "contacts");
            Assert.Equal(2, contacts.Length);
            Assert.Single(contacts, contact => contact.Contains("<FullName>Ann Smith</FullName>") && contact.Contains("<Address>ann@example.org</Address>")
                && contact.Contains("<Value>555-0100</Value>") && contact.Contains("<City>Oslo</City>"));
            Assert.Equal("2", status[3]);
            Assert.Equal(2, AppsStorageEngine.GetUserLogList(user, nsf).Rows[0]["CONTACTSCOUNT"]);
        }

        [Fact]
        public void AGroupUpdatesItsKnownMemberAndCreatesTheOther()
        {
            string user = Unique("groups");
            string nsf = Nsf(user, View("($People)", Contact("Ann", "Smith", "ann@example.org")),
                View("($Groups)", Doc("Form", "Group", "ListName", "Team", "ListDescription", "The team", "Members", new[] { "Ann Smith", "CN=Carl Lee/O=Acme" })));

            MailMigrationTests.MigrateStep(nsf, user);

            string group = Entries(user, "groups").Single();
            Assert.Contains("<Text>Team</Text>", group);
            string groupId = group.Split(new[] { "<AbsoluteUri>" }, StringSplitOptions.None)[1].Split('<')[0];
            string[] contacts = Entries(user, "contacts");
            Assert.Equal(2, contacts.Length);
            Assert.All(contacts, contact => Assert.Contains("<HRef>" + groupId + "</HRef>", contact));
            Assert.Single(contacts, contact => contact.Contains("<FullName>Ann Smith</FullName>"));
            Assert.Single(contacts, contact => contact.Contains("<FullName>Carl Lee</FullName>"));
        }

        [Fact]
        public void AGroupWithoutNameIsSkipped()
        {
            string user = Unique("nameless");
            string nsf = Nsf(user, View("($Groups)", Doc("Form", "Group", "ListName", "", "Members", new[] { "Dan Roe" })));

            MailMigrationTests.MigrateStep(nsf, user);

            Assert.Empty(Entries(user, "groups"));
            Assert.Empty(Entries(user, "contacts"));
        }

        [Fact]
        public void CalendarEntriesMigrateAndAreCounted()
        {
            string user = Unique("calendar");
            string nsf = Nsf(user, View("($Meetings)",
                Meeting("Review", "U1", "3"),
                Meeting("Holiday", "U2", "2"),
                Meeting("Standup", "U3", "3", Repeats("W", "1", "3"))));

            string[] status = MailMigrationTests.MigrateStep(nsf, user);

            string[] entries = Entries(user, "calendar");
            Assert.Equal(3, entries.Length);
            Assert.Single(entries, entry => entry.Contains("<Text>Review</Text>") && entry.Contains("<StartTime>2024-01-08T10:00:00</StartTime>") && entry.Contains("<AllDay>false</AllDay>"));
            Assert.Single(entries, entry => entry.Contains("<Text>Holiday</Text>") && entry.Contains("<AllDay>true</AllDay>"));
            Assert.Single(entries, entry => entry.Contains("<Text>Standup</Text>") && entry.Contains("RRULE:FREQ=WEEKLY;INTERVAL=1;BYDAY=MO,WE;UNTIL=20240329T"));
            Assert.Equal("3", status[4]);
            Assert.Equal(3, AppsStorageEngine.GetUserLogList(user, nsf).Rows[0]["CALENDARCOUNT"]);
        }

        [Fact]
        public void RepeatingEntriesGetTheirRecurrence()
        {
            string user = Unique("repeats");
            string nsf = Nsf(user, View("($Meetings)",
                Meeting("Daily", "R1", "3", Repeats("D")),
                Meeting("Payday", "R2", "3", Repeats("MD", "15")),
                Meeting("Board", "R3", "3", Repeats("MP", "2.1")),
                Meeting("Birthday", "R4", "2", Repeats("D")),
                Doc("Form", "Appointment", "Subject", "Night", "ApptUNID", "R5", "AppointmentType", "3", "StartDateTime", Monday.Date,
                    "EndDateTime", Monday.Date.AddMinutes(30), "Repeats", "1", "RepeatUnit", "D", "RepeatInterval", "1",
                    "RepeatStartDate", Monday.Date, "RepeatUntil", new DateTime(2024, 3, 29, 15, 30, 45))));

            // the recurrence text is the same whatever the culture's clock and date order
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                MailMigrationTests.MigrateStep(nsf, user);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }

            string[] entries = Entries(user, "calendar");
            Assert.Single(entries, entry => entry.Contains("DTSTART;VALUE=DATE-TIME:20240108T100000Z\r\nDTEND;VALUE=DATE-TIME:20240108T110000Z\r\n")
                && entry.Contains("RRULE:FREQ=DAILY;INTERVAL=1;UNTIL=20240329T100000Z\r\n"));
            // midnight is hour 00; the end of the repeats takes its time from the same date, seconds dropped
            Assert.Single(entries, entry => entry.Contains("DTSTART;VALUE=DATE-TIME:20240108T000000Z\r\nDTEND;VALUE=DATE-TIME:20240108T003000Z\r\n")
                && entry.Contains("UNTIL=20240329T153000Z\r\n"));
            Assert.Single(entries, entry => entry.Contains("RRULE:FREQ=MONTHLY;INTERVAL=1;BYMONTHDAY=15;UNTIL="));
            Assert.Single(entries, entry => entry.Contains("RRULE:FREQ=MONTHLY;INTERVAL=1;BYDAY=2MO;UNTIL="));
            Assert.Single(entries, entry => entry.Contains("DTSTART;VALUE=DATE:20240108\r\nDTEND;VALUE=DATE:20240108\r\n") && entry.Contains("UNTIL=20240329\r\n"));
        }

        [Fact]
        public void AnEntrySeenTwiceInTheViewMigratesOnce()
        {
            string user = Unique("twice");
            string nsf = Nsf(user, View("($Meetings)", Meeting("Review", "SAME", "3"), Meeting("Review", "SAME", "3")));

            string[] status = MailMigrationTests.MigrateStep(nsf, user);

            Assert.Single(Entries(user, "calendar"));
            Assert.Equal("1", status[4]);
        }

        [Fact]
        public void OnResumeAContactAlreadyStoredIsNotSentAgain()
        {
            string user = Unique("again");
            string nsf = Nsf(user, View("($People)", Contact("Ann", "Smith", "ann@example.org")));
            MailMigrationTests.MigrateStep(nsf, user);
            File.WriteAllText(nsf, File.ReadAllText(nsf).Replace("</view>", Contact("Bob", "Jones", "bob@example.org") + "</view>"));

            var main = new MainForm();
            var status = new StatusReport(main);
            status.Show();
            status.grdvwCurrent.Rows.Add(user, nsf, "0", "0", "0", "0", "0", "0");
            new Resume().Migrate(user, "", nsf, "", status, "example.com");
            status.Close();
            main.Close();

            string[] contacts = Entries(user, "contacts");
            Assert.Equal(2, contacts.Length);
            Assert.Single(contacts, contact => contact.Contains("Bob Jones"));
        }
    }
}
