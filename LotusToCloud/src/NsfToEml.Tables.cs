/*
 * Turns Notes documents into DataTable rows and hands each row, with the matching service object,
 * to a migration class. Contacts and calendar entries come one document at a time through
 * addContactTableData and addCalendarTableData. Both fill rows by position, so createContactTable
 * or createCalendarTable must build the table first. getGroupTable builds its own table and reads
 * and migrates every group in one pass. The readItem helpers turn a Notes item's value array into
 * text, a ';'-joined list or a date. A migrated contact or calendar entry raises a shared counter
 * and refreshes the status for NsfPath.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Domino;
using PrinoVex.Gadgets;

namespace LotusToCloud
{
    partial class NsfToEml
    {
        #region ----------------------Contacts------------------------------------------
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void createContactTable()
        {
            ContactTable = new DataTable();
            // Column order here must match the argument order of Rows.Add in addContactTableData,
            // which fills the row by position.
            foreach (string column in new string[] { "FirstName", "MiddleName", "LastName", "FullName", "HomeAddress", "OfficeStreetAddress",
                "OfficeZip", "OfficeCity", "OfficeCountry", "OfficeState", "MailAddress1", "MailAddress2", "MailAddress3", "OfficePhone", "HomePhone" })
            {
                ContactTable.Columns.Add(column);
            }
        }

        /// <summary>
        /// Reads a Notes contact into the contact fields, adds its row and migrates it with ContactMigration.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void addContactTableData(NotesDocument p_ContactDoc)
        {
            m_FirstName = readItemText(p_ContactDoc, "FirstName");
            // Several columns read Notes items of other names: MiddleName from MiddleInitial,
            // MailAddress2 from InternetAddress.
            m_MiddleName = readItemText(p_ContactDoc, "MiddleInitial");
            m_LastName = readItemText(p_ContactDoc, "LastName");
            m_FullName = readItemText(p_ContactDoc, "FullName");
            m_HomeAddress = readItemText(p_ContactDoc, "HomeAddress");
            m_OfficeStreetAddress = readItemText(p_ContactDoc, "OfficeStreetAddress");
            m_OfficeZip = readItemText(p_ContactDoc, "OfficeZIP");
            m_OfficeCity = readItemText(p_ContactDoc, "OfficeCity");
            m_OfficeCountry = readItemText(p_ContactDoc, "OfficeCountry");
            m_OfficeState = readItemText(p_ContactDoc, "OfficeState");
            m_MailAddress1 = readItemText(p_ContactDoc, "MailAddress");
            m_MailAddress2 = readItemText(p_ContactDoc, "InternetAddress");
            m_MailAddress3 = readItemText(p_ContactDoc, "OtherMailAddress");
            m_OfficePhone = readItemText(p_ContactDoc, "OfficePhoneNumber");
            m_HomePhone = readItemText(p_ContactDoc, "PhoneNumber");
            // With no FullName item, the name is built from its parts. First F, middle empty and
            // last L give "F  L", and replacing the double space gives "F L". All parts empty give
            // "" after Trim.
            if (m_FullName == "")
            {
                m_FullName = (m_FirstName + " " + m_MiddleName + " " + m_LastName).Replace("  ", " ").Trim();
            }

            DataRow contactRow = ContactTable.Rows.Add(m_FirstName, m_MiddleName, m_LastName, m_FullName, m_HomeAddress, m_OfficeStreetAddress,
                m_OfficeZip, m_OfficeCity, m_OfficeCountry, m_OfficeState, m_MailAddress1, m_MailAddress2, m_MailAddress3, m_OfficePhone, m_HomePhone);
            // The row is counted and the status updated only when ProcessContactMigration reports
            // success; the row stays in ContactTable either way.
            if (obj_ContactMigration.ProcessContactMigration(contactRow, UserEmail, obj_ContactService, NsfPath, m_Mode))
            {
                ContactCnt++;
                updateContactsStatus(ContactCnt.ToString(), NsfPath);
            }
        }

        /// <summary>
        /// Reads the Notes groups into GroupTable and migrates each with the Google contacts of the user.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void getGroupTable(NotesSession _lotusNotesServerSession, NotesDatabase p_Database)
        {
            // The table is rebuilt on each call, so rows from an earlier database are dropped.
            GroupTable = new DataTable();
            foreach (string column in new string[] { "ListName", "ListDescription", "Comment", "dspDesc", "Members" })
            {
                GroupTable.Columns.Add(column);
            }
            try
            {
                _GroupView = p_Database.GetView("($Groups)");
                // A database without the ($Groups) view leaves the table empty and migrates no
                // groups.
                if (_GroupView == null)
                    return;

                int index = 0;
                for (_GroupDoc = _GroupView.GetFirstDocument(); _GroupDoc != null; _GroupDoc = _GroupView.GetNextDocument(_GroupDoc))
                {
                    // Without a full licence, index counts documents and the loop stops at the
                    // sixteenth, so at most 15 groups migrate. With a licence, the && skips
                    // index++ and there is no limit. IsFullVersion is evaluated again for every
                    // document.
                    if (!Util.IsFullVersion() && index++ > 14)
                        break;
                    m_GroupName = readItemText(_GroupDoc, "ListName");
                    // Members are joined with ';' and trimmed of ';' at both ends, so members "a"
                    // and "" give "a;" and then "a".
                    m_GroupMember = readItemList(_GroupDoc, "Members").Trim(';');
                    DataRow groupRow = GroupTable.Rows.Add(m_GroupName, readItemText(_GroupDoc, "ListDescription"),
                        readItemText(_GroupDoc, "Comments"), readItemText(_GroupDoc, "dspDesc"), m_GroupMember);
                    // Lets the window process pending messages before each group's migration call.
                    Application.DoEvents();
                    new ContactGroupMigrataion(groupRow).ProcessContactGroupMigration(UserEmail, AdminPassword, GoogleContacts, obj_ContactService);
                }
            }
            catch (Exception ex)
            {
                // An exception ends the loop; groups already migrated stay migrated and their rows
                // stay in GroupTable.
                m_objLogFile.Error("NsfToEml class -> getGroupTable() : " + ex.Message);
                m_objLogFile.Error("NsfToEml class -> getGroupTable() : " + ex.StackTrace);
            }
            // Drops the Notes references after the loop ends or fails; the early return above
            // skips this.
            _GroupDoc = null;
            _GroupView = null;
        }
        #endregion

        #region ----------------------Calendar------------------------------------------
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void createCalendarTable()
        {
            CalendarTable = new DataTable();
            foreach (string column in new string[] { "Subject", "Location", "Body", "AppointmentType", "RepeatUnit", "RepeatInterval", "RepeatAdjust",
                "RepeatHow", "RepeatForUnit", "RepeateDateCollection", "ApptUNID" })
            {
                // Rows.Add in addCalendarTableData supplies the eleven text columns first and then
                // the six date columns, so both lists must keep this order.
                CalendarTable.Columns.Add(column, typeof(string));
            }
            foreach (string column in new string[] { "StartTime", "EndTime", "RepeatStartDate", "RepeatUntil", "RepeatInstEndDateTime", "RepeatDates" })
            {
                CalendarTable.Columns.Add(column, typeof(DateTime));
            }
        }

        /// <summary>The first value of a Notes item as text ("" when it is missing).</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string readItemText(NotesDocument p_Doc, string p_strItemName)
        {
            // An empty value array or a null first value gives "", and only the first of several
            // values is kept.
            object[] values = (object[])p_Doc.GetItemValue(p_strItemName);
            return values.Length == 0 || values[0] == null ? "" : values[0].ToString();
        }

        /// <summary>The values of a Notes text list, separated by ";".</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string readItemList(NotesDocument p_Doc, string p_strItemName)
        {
            return string.Join(";", Array.ConvertAll((object[])p_Doc.GetItemValue(p_strItemName), value => value.ToString()));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private DateTime readCalendarDate(NotesDocument p_Doc, string p_strItemName)
        {
            object[] values = (object[])p_Doc.GetItemValue(p_strItemName);
            // A missing item or a first value that is not a DateTime gives DateTime.MinValue,
            // which addCalendarTableData tests for the end time.
            return values.Length > 0 && values[0] is DateTime ? (DateTime)values[0] : DateTime.MinValue;
        }

        /// <summary>
        /// Reads a Notes calendar entry into a row and migrates it with CalendarMigration: a single entry directly,
        /// a repeating one with the recurrence that CalendarCreater builds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void addCalendarTableData(NotesDocument p_CalendarDoc, string p_strAttachmentPath)
        {
            DateTime startTime = readCalendarDate(p_CalendarDoc, "StartDateTime");
            DateTime endTime = readCalendarDate(p_CalendarDoc, "EndDateTime");
            // An entry without an end time ends at its start, giving it zero length.
            if (endTime == DateTime.MinValue)
                endTime = startTime;
            List<string> repeatDates = new List<string>();
            // Only DateTime values are kept. Each is written in the current culture's format and
            // joined by ';' into RepeateDateCollection.
            foreach (object repeatDate in (object[])p_CalendarDoc.GetItemValue("RepeatInstanceDates"))
            {
                if (repeatDate is DateTime)
                    repeatDates.Add(((DateTime)repeatDate).ToString());
            }

            objCalenderRow = CalendarTable.Rows.Add(readItemText(p_CalendarDoc, "Subject"), readItemText(p_CalendarDoc, "Location"),
                readItemText(p_CalendarDoc, "Body"), readItemText(p_CalendarDoc, "AppointmentType"), readItemText(p_CalendarDoc, "RepeatUnit"),
                readItemText(p_CalendarDoc, "RepeatInterval"), readItemList(p_CalendarDoc, "RepeatAdjust"),
                readItemText(p_CalendarDoc, "RepeatHow"), readItemText(p_CalendarDoc, "RepeatForUnit"), string.Join(";", repeatDates.ToArray()),
                readItemText(p_CalendarDoc, "ApptUNID"), startTime, endTime, readCalendarDate(p_CalendarDoc, "RepeatStartDate"),
                readCalendarDate(p_CalendarDoc, "RepeatUntil"), readCalendarDate(p_CalendarDoc, "RepeatInstEndDateTime"), readCalendarDate(p_CalendarDoc, "RepeatDates"));

            // AppointmentType "1" or "2" marks the entry all-day for the recurrence built below.
            bool isAllDay = objCalenderRow["AppointmentType"].ToString() == "1" || objCalenderRow["AppointmentType"].ToString() == "2";
            CalendarMigration calendarMigration = new CalendarMigration(objCalenderRow);
            bool isMigrated;
            // Only a Repeats value of exactly "1" takes the recurring path; any other or missing
            // value migrates a single event from startTime to endTime.
            if (readItemText(p_CalendarDoc, "Repeats") == "1")
            {
                string recurrence = new CalendarCreater(objCalenderRow).GenerateRecurData(isAllDay, objCalenderRow, obj_CalendarService, UserEmail, m_Mode);
                // without a recurrence, CalendarCreater has created the entries of custom dates itself
                isMigrated = recurrence == null ? objCalenderRow["RepeatUnit"].ToString() != "" : calendarMigration.CreateRecurranceItem(recurrence, obj_CalendarService, UserEmail, m_Mode);
            }
            else
            {
                isMigrated = calendarMigration.CreateNonRecurranceItem(startTime, endTime, obj_CalendarService, UserEmail, m_Mode);
            }
            // The counter and status change only for a migrated entry; the row stays in
            // CalendarTable either way.
            if (isMigrated)
            {
                CalenderCnt++;
                updateCalenderStatus(CalenderCnt.ToString(), NsfPath);
            }
        }
        #endregion
    }
}
