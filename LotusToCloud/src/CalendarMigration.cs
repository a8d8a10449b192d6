/*
 * Turns one row of a Notes calendar table into a Google Calendar event and inserts it into the
 * user's private calendar feed. Both public methods build the entry from the row's Subject, Body
 * and Location and differ only in the timing they add: a single When range or a recurrence string.
 * The shared insert step builds a key from the row's ApptUNID, the title and the timing text. In
 * RESUME mode it skips an entry whose key is already stored, and it stores the key only after a
 * successful insert.
 */
using System;
using System.Data;
using Google.GData.Calendar;
using Google.GData.Extensions;
using QUARENOR.Migration.Cloud;

namespace LotusToCloud
{
    /// <summary>
    /// Migrates one Notes calendar entry (a row of the calendar table) to the Google calendar of the user.
    /// </summary>
    class CalendarMigration
    {
        public static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("CalendarMigration class");
        private DataRow m_objDataRow;

        public CalendarMigration(DataRow p_objDataRow)
        {
            m_objDataRow = p_objDataRow;
        }

        /// <summary>Creates a single entry from start to end.</summary>
        public bool CreateNonRecurranceItem(DateTime p_StartTime, DateTime p_EndTime, CalendarService p_CalendarService, string UserName, string p_Mode)
        {
            EventEntry entry = newEntry();
            string type = m_objDataRow["AppointmentType"].ToString();
            // The third argument marks the event as all-day, which happens only for
            // AppointmentType "1" or "2".
            entry.Times.Add(new When(p_StartTime, p_EndTime, type == "1" || type == "2"));
            return insert(entry, p_StartTime.ToString(), p_CalendarService, UserName, p_Mode);
        }

        /// <summary>Creates a repeating entry with its recurrence (DTSTART, DTEND, RRULE).</summary>
        public bool CreateRecurranceItem(string p_strRecurrence, CalendarService p_CalendarService, string UserName, string p_Mode)
        {
            EventEntry entry = newEntry();
            entry.Recurrence = new Recurrence { Value = p_strRecurrence };
            return insert(entry, p_strRecurrence, p_CalendarService, UserName, p_Mode);
        }

        private EventEntry newEntry()
        {
            EventEntry entry = new EventEntry();
            entry.Title.Text = m_objDataRow["Subject"].ToString();
            entry.Content.Content = m_objDataRow["Body"].ToString();
            // An empty location adds no Where element at all.
            if (m_objDataRow["Location"].ToString() != "")
                entry.Locations.Add(new Where { ValueString = m_objDataRow["Location"].ToString() });
            return entry;
        }

        // In RESUME mode an entry already stored is not sent again.
        private bool insert(EventEntry entry, string p_strWhen, CalendarService p_CalendarService, string UserName, string p_Mode)
        {
            try
            {
                // For example, ApptUNID "U1" and subject "Review" give "U1;Review;" followed by
                // the start time or the recurrence text.
                string content = m_objDataRow["ApptUNID"] + ";" + entry.Title.Text + ";" + p_strWhen;
                // ToUpper makes "resume" match too; a skipped entry returns false, just like a
                // failed one.
                if (p_Mode.ToUpper() == "RESUME" && AppsStorageEngine.isDuplicateNonMail(UserName, content))
                    return false;
                p_CalendarService.Insert(new Uri("https://www.google.com/calendar/feeds/" + UserName + "/private/full"), entry);
                // Reached only when Insert did not throw, so a failed entry leaves no key and is
                // tried again on resume.
                AppsStorageEngine.StoreNonMail(UserName, content);
                return true;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("CalendarMigration class -> insert() : " + ex.Message);
                m_objLogFile.Error("CalendarMigration class -> insert() : " + ex.StackTrace);
                // Failures are logged and swallowed here; the caller sees only false.
                return false;
            }
        }
    }
}
