/*
 * Exports calendar entries from a Notes mail database and builds date strings from numeric parts.
 * getCalenderTable reads the "($Meetings)" view in two passes. The first pass walks the view and
 * keeps the NoteID of each document that passes the optional date filter. The second pass reopens
 * each document by ID and hands it to addCalendarTableData, skipping any ApptUNID already added.
 * The shared _CalendarView and _DocCalendar fields hold COM objects that are released as the
 * method goes and again at its end.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Domino;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections;
using Microsoft.Win32;
using System.Diagnostics;
using System.Windows.Forms;
using Google.GData.Contacts;
using Google.GData.Client;
using Google.GData.Extensions;
using System.Linq;
using PrinoVex.Gadgets;

namespace LotusToCloud
{
    partial class NsfToEml
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void getCalenderTable(NotesSession _lotusNotesServerSession, string p_strAttachmentPath)
        {
            try
            {
                // The table is created before the view is opened, so it exists even when the
                // method returns early because the view or its first document is missing.
                createCalendarTable();
                Hashtable hashtableRecord = new Hashtable();
                _CalendarView = _serverDatabase.GetView("($Meetings)");

                int intCount = 0;

                if (_CalendarView == null)
                    return;

                _DocCalendar = _CalendarView.GetFirstDocument();
                if (_DocCalendar == null)
                    return;

                int iTotalEntryCount = 0;
                int index=0;
                ArrayList _docIdList = null;

                // The walk runs only when the view reports entries, so _docIdList stays null and
                // the second pass is skipped for an empty view.
                if (_CalendarView.AllEntries.Count > 0)
                {
                    iTotalEntryCount = _CalendarView.AllEntries.Count;

                    _docIdList = new ArrayList();
                    try
                    {
                        while (index < iTotalEntryCount)
                        {
                            // When Util.IsFullVersion() is false, the loop stops once index
                            // reaches 15, so at most 15 documents, indexes 0 through 14, are
                            // collected.
                            if (!(Util.IsFullVersion()))
                            {
                                if (index > 14)
                                    break;
                            }

                            
                            if (m_ExportFilter.EmailDateFilter)
                            {
                                DateTime dtReceivedOn = DateTime.MinValue;

                                // GetItemValue returns an object array, and only its first element
                                // is read as the start date; a DBNull value leaves dtReceivedOn at
                                // DateTime.MinValue.
                                if (!(((object[])_DocCalendar.GetItemValue("StartDate"))[0].Equals(DBNull.Value)))
                                {
                                    if (!string.IsNullOrEmpty(((object[])_DocCalendar.GetItemValue("StartDate"))[0].ToString()))
                                    {
                                        try
                                        {
                                            // The item value is cast straight to DateTime first;
                                            // if that cast throws, the value's text is split on
                                            // '-' and its first three parts are read as year,
                                            // month and day.
                                            dtReceivedOn = (DateTime)((object[])_DocCalendar.GetItemValue("StartDate"))[0];
                                        }
                                        catch (Exception ex)
                                        {
                                            string strStartDate = ((object[])_DocCalendar.GetItemValue("StartDate"))[0].ToString();
                                            string[] dateParts = strStartDate.Split('-');
                                            try
                                            {
                                                dtReceivedOn = new DateTime(Convert.ToInt32(dateParts[0]), Convert.ToInt32(dateParts[1]), Convert.ToInt32(dateParts[2]));
                                            }
                                            catch (Exception exStartDate)
                                            {
                                                // A start date that cannot be parsed either way is
                                                // logged, and dtReceivedOn keeps its earlier value
                                                // for the filter test below.
                                                m_objLogFile.Error("[Calendar While Loop] StartDate " + strStartDate + " ::" + exStartDate.Message);
                                            }
                                        }

                                    }
                                    else
                                        dtReceivedOn = DateTime.MinValue; //Attempted to parse an empty string.//
                                }



                                // Only the date parts are compared and both ends are inclusive, so
                                // an entry is kept if its start falls on the From day, the To day
                                // or any day between.
                                if (dtReceivedOn.Date >= m_ExportFilter.Email_ReceivedOn_From.Date && dtReceivedOn.Date <= m_ExportFilter.Email_ReceivedOn_To.Date)
                                {
                                    _docIdList.Add(_DocCalendar.NoteID);
                                }

                            }
                            else
                            {
                                _docIdList.Add(_DocCalendar.NoteID);
                            }
                            // The current document is kept in a local because GetNextDocument
                            // needs it as its starting point; it is released only after the next
                            // document has been fetched.
                            NotesDocument _tempDoc = _DocCalendar;

                            _DocCalendar = _CalendarView.GetNextDocument(_DocCalendar);

                            Marshal.ReleaseComObject(_tempDoc);

                            // The walk ends when the view has no next document, or when index
                            // reaches the entry count reported by AllEntries, whichever comes
                            // first.
                            if (_DocCalendar == null)
                                break;

                            index++;

                        }
                    }
                    catch (Exception ex)
                    {
                        // Any error in the walk ends it here, but the IDs gathered so far are
                        // still exported by the second pass.
                        m_objLogFile.Error("[Calendar While Loop] ::" + ex.Message);
                        m_objLogFile.Error("Stack Strace ::" + ex.StackTrace);
                    }



                    // Releases the document where the walk stopped, such as after the trial limit
                    // break, before the field is reused for lookups by ID.
                    if (_DocCalendar != null)
                        Marshal.ReleaseComObject(_DocCalendar);
                    _DocCalendar = null;

                    for (int j = 0; j < _docIdList.Count; j++)
                    {
                        try
                        {
                            // Documents are reopened by NoteID so each one is held only while its
                            // row is added and is released before the next lookup.
                            _DocCalendar = _serverDatabase.GetDocumentByID(_docIdList[j].ToString());
                            if (_DocCalendar != null)
                            {
                                string strApptUNID = readItemText(_DocCalendar, "ApptUNID");
                                // hashtableRecord is keyed by ApptUNID, so only the first document
                                // with a given ApptUNID is added; later ones are logged at debug
                                // level and skipped.
                                if (!hashtableRecord.Contains(strApptUNID))
                                {
                                    addCalendarTableData(_DocCalendar, p_strAttachmentPath);
                                    intCount = intCount + 1;
                                    hashtableRecord.Add(strApptUNID, strApptUNID);
                                }
                                else
                                {
                                    m_objLogFile.Debug("Duplicate Calendar Entry ID::" + strApptUNID);
                                    try
                                    {

                                        // The subject is only for the debug log; the empty catch
                                        // stops a missing Subject item from being counted as an
                                        // export error.
                                        m_objLogFile.Debug("Calendar Subject::" + ((object[])_DocCalendar.GetItemValue("Subject"))[0]);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }


                            if (_DocCalendar != null)
                                Marshal.ReleaseComObject(_DocCalendar);

                            _DocCalendar = null;

                        }
                        catch (Exception exCalendarForLoop)
                        {
                            Application.DoEvents();
                            // A failure on one document raises the shared error counter and
                            // reports it through the status form, then the loop goes on to the
                            // next ID.
                            m_objNsfToGoogle.m_errorCount++;
                            // The update goes through Invoke on m_objStatusReport, and the
                            // DoEvents calls before and after it let pending window messages run
                            // during the long export.
                            m_objStatusReport.Invoke(new UpdateErrorDelegate(updateErrorStatus), m_objNsfToGoogle.m_errorCount.ToString(), NsfPath);
                            Application.DoEvents();
                            m_objLogFile.Error("[Calendar For Loop] ::" + exCalendarForLoop.Message);
                            m_objLogFile.Error("Stack Strace ::" + exCalendarForLoop.StackTrace);
                        }
                    }
                }


            }
            catch (Exception exGetCalendarTable)
            {
                m_objLogFile.Error("-------------" + m_strNSFName + "---------------");
                m_objLogFile.Error("NsfToEml class -> GetCalendarTable() : " + exGetCalendarTable.Message);
                m_objLogFile.Error("Stack Strace :: " + exGetCalendarTable.StackTrace);
            }
            // This cleanup runs after the try block, so the fields are released whether the passes
            // finished or an error was caught; the early returns above leave the method before it.
            if (_DocCalendar != null)
                Marshal.ReleaseComObject(_DocCalendar);
            _DocCalendar = null;

            if (_CalendarView != null)
                Marshal.ReleaseComObject(_CalendarView);
            _CalendarView = null;

        }

        /// <summary>
        /// Builds "year-month-day" or "year-month-day hour:min:sec" text from separate integer
        /// parts, with each part below 10 except the year padded to two digits.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private String ANSIDateFormat(int p_iYear, int p_iMonth, int p_iDay, int p_iHr, int p_iMin, int p_iSec, bool OnlyDate)
        {
            string p_strTimeSec = "";

            String p_strDateYear = "";
            String p_strDateDay = "";
            String p_strDateMonth = "";

            string p_strTimeHr = "";
            string p_strTimeMin = "";
            string strFormatted = "";

            StringBuilder strResult;
            try
            {
                p_strDateYear = p_iYear.ToString();

                // A leading zero is added only to values below 10, so a month of 3 becomes "03",
                // while 12 stays "12".
                if (p_iMonth < 10)
                {
                    p_strDateMonth = "0" + p_iMonth;
                }
                else
                {
                    p_strDateMonth = p_iMonth.ToString();
                }

                if (p_iDay < 10)
                {
                    p_strDateDay = "0" + p_iDay;
                }
                else
                {
                    p_strDateDay = p_iDay.ToString();
                }

                if (p_iHr < 10)
                {
                    p_strTimeHr = "0" + p_iHr;
                }
                else
                {
                    p_strTimeHr = p_iHr.ToString();
                }

                if (p_iMin < 10)
                {
                    p_strTimeMin = "0" + p_iMin;
                }
                else
                {
                    p_strTimeMin = p_iMin.ToString();
                }

                if (p_iSec < 10)
                {
                    p_strTimeSec = "0" + p_iSec;
                }
                else
                {
                    p_strTimeSec = p_iSec.ToString();
                }


                strResult = new StringBuilder(100);
                // With OnlyDate set, the hour, minute and second strings are still built but left
                // out of the result.
                if (OnlyDate)
                {
                    strResult.AppendFormat("{0}-{1}-{2}", p_strDateYear, p_strDateMonth, p_strDateDay);
                }
                else
                {
                    strResult.AppendFormat("{0}-{1}-{2} {3}:{4}:{5}", p_strDateYear, p_strDateMonth, p_strDateDay, p_strTimeHr, p_strTimeMin, p_strTimeSec);
                }
                strFormatted = strResult.ToString();
            }
            catch (Exception exANSIDateFormat)
            {
                m_objLogFile.Error("NsfToEml class -> ANSIDateFormat() : " + exANSIDateFormat.Message);
                m_objLogFile.Error("Stack Strace :: " + exANSIDateFormat.StackTrace);
            }
            // If formatting throws, the error is logged and an empty string is returned instead of
            // a partial result.
            return strFormatted;
        }

    }
}
