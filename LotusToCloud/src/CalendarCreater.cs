/*
 * Turns one appointment row into the recurrence text that the Google Calendar client sends, or
 * into separate single events when the repeat pattern is a list of dates. GenerateRecurData reads
 * the repeat columns from the row given to the constructor and formats the start, end and until
 * values as compact date and time strings. It maps the repeat unit and its adjust value to FREQ,
 * BYDAY or BYMONTHDAY, then hands everything to CreateRucurData, which lays out DTSTART, DTEND and
 * an RRULE line. Weekday codes are read as a bit mask, a semicolon list of day digits or week.day
 * pairs, depending on the unit and the static option string on FilterUsrCntrl. Every method except
 * the constructor and determineRecurrence logs any exception through the shared log4net logger and
 * returns null, so a null result can mean failure as well as no recurrence.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using System.Security.Permissions;
using Google.GData.Client;
using Google.GData.Extensions;
using Google.GData.Contacts;
using Google.GData.Extensions.Apps;
using System.Net.NetworkInformation;
using System.Web.Security;
using System.Data.SqlClient;
using System.Windows.Forms;
using log4net;
using Google.GData.Calendar;
using log4net.Config;
#endregion

namespace LotusToCloud
{
    class CalendarCreater
    {
        #region Data member declarations
        /// <summary>
        /// Row whose repeat columns GenerateRecurData reads; it is set once, by the constructor.
        /// </summary>
        System.Data.DataRow objDataRow;
        /// <summary>
        /// Set to true by the weekly and custom-date branches of GenerateRecurData, which then
        /// creates one event per listed date instead of returning a rule; nothing in this class
        /// sets it back to false, so it stays true for later calls on the same instance.
        /// </summary>
        bool IsRepeateUnit = false;

        /// <summary>
        /// One static logger shared by all instances; the static helpers CreateDateValue and
        /// CreateRucurData log through it as well.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("CalendarCreater class");
        #endregion

        #region Default constructor
        /// <summary>
        /// Constructor to set all member variables.
        /// </summary>
        public CalendarCreater(DataRow p_objDataRow)
        {
            // The row stored here, not the row passed to GenerateRecurData, is the source of every
            // repeat column that GenerateRecurData reads.
            this.objDataRow = p_objDataRow;
        }
        #endregion

        #region Member functions

        /// <summary>
        /// Member function to generate the recurrance data for the appointments
        /// </summary>
        /// <returns></returns>
        public String GenerateRecurData(bool IsAllDay, DataRow m_objDataRow, CalendarService obj_CalendarService, String UserName, string p_Mode)
        {
            // Each rule part starts as null, and CreateRucurData leaves out any part that is still
            // null or empty; this method only ever fills FREQ, BYDAY, BYMONTHDAY, UNTIL and
            // INTERVAL.
            String StartDateString = null;
            String EndDateString = null;
            String FREQ = null;
            String BYDAY = null;
            String UNTIL = null;
            String RecuranceData = null;
            String WKST = null;
            String BYMONTHDAY = null;
            String BYYEARDAY = null;
            String BYWEEKNO = null;
            String BYMONTH = null;
            String BYSETPOS = null;
            String BYMINUTE = null;
            String BYHOUR = null;
            String COUNT = null;
            String INTERVAL = null;
            String[] wordstemp;
            String[] words;
            String EventStartTime = null;
            String EventEndTime = null;
            String strUntilTime = null;
            
            try
            {
                // The four repeat date columns are cast directly to DateTime, so each must hold a
                // DateTime; a DBNull value throws, and the catch at the end turns that into a null
                // result.
                DateTime dtStartTime = (DateTime)objDataRow["RepeatStartDate"];
                DateTime dtEndTime = (DateTime)objDataRow["RepeatUntil"];
                DateTime dtInstEndDate = (DateTime)objDataRow["RepeatInstEndDateTime"];
                DateTime dtSpecDatesRepeat = (DateTime)objDataRow["RepeatDates"];

                // Get the recurring time like monthly, daily yearlky, weekly etc.
                String FrequencyType = null;
                FrequencyType = objDataRow["RepeatHow"] as string;

                // Retrieve the recurrence start date
                wordstemp = dtStartTime.ToString(CultureInfo.InvariantCulture).Split(' ');
                string[] dateparams;
                // With the invariant culture the text is month/day/year followed by the clock
                // time, so splitting the first space-separated token on '/' gives month, day and
                // year in that order, which CreateDateValue reorders to yyyyMMdd.
                dateparams = wordstemp[0].Split('/');

                StartDateString = CreateDateValue(StartDateString, dateparams);

                // DTEND starts from the recurrence start date rather than from an end date column;
                // for timed events only the clock part differs, and it is taken from EndTime.
                EndDateString = StartDateString;

                // The repeats end on the first date set of: the custom dates, the instance end, the repeat-until date
                DateTime dtUntil = dtSpecDatesRepeat != DateTime.MinValue ? dtSpecDatesRepeat : dtInstEndDate != DateTime.MinValue ? dtInstEndDate : dtEndTime;
                // The chosen until date gets the same yyyyMMdd formatting as the start date.
                wordstemp = dtUntil.ToString(CultureInfo.InvariantCulture).Split(' ');
                dateparams = wordstemp[0].Split('/');
                UNTIL = CreateDateValue(UNTIL, dateparams);

                // If the recurring entry is not an all day event then get the clock time as well
                words = null;
                // All-day events keep bare yyyyMMdd values, which CreateRucurData writes with
                // VALUE=DATE; timed events get a T plus a HHmmssZ suffix, so a 3:05:09 PM start
                // ends in T150509Z.
                if (!IsAllDay)
                {
                    // Retrieve the event start time for recurring events
                    EventStartTime = CreateTimeValue((DateTime)objDataRow["StartTime"]);
                    // Retrieve the event end time for recurring events
                    EventEndTime = CreateTimeValue((DateTime)objDataRow["EndTime"]);

                    // Retrieve the event end time for recurring events
                    strUntilTime = CreateUntillTimeValue(dtUntil);

                    StartDateString = (StartDateString + "T" + EventStartTime).Trim();
                    // When AppointmentType is "1", the end is made equal to the start, so DTEND
                    // carries the start clock time and EndTime is not used.
                    if (objDataRow["AppointmentType"].ToString() == "1")
                    {
                        EndDateString = StartDateString;
                    }
                    else
                    {
                        // Other timed events get EndTime's clock on the start date, for example a
                        // 4:30 PM end gives the start date followed by T163000Z.
                        EndDateString = (EndDateString + "T" + EventEndTime).Trim();
                    }
                    // UNTIL takes its clock part from the chosen until date itself;
                    // CreateUntillTimeValue always writes its seconds as 00.
                    UNTIL = (UNTIL + "T" + strUntilTime).Trim();
                }
                
                // A row with both RepeatForUnit and RepeatUnit empty is not treated as recurring,
                // and the else branch below returns null.
                if (!(String.IsNullOrEmpty(objDataRow["RepeatForUnit"].ToString()) ) || !(string.IsNullOrEmpty(objDataRow["RepeatUnit"].ToString())))
                {
                    if(!(string.IsNullOrEmpty(objDataRow["RepeatInterval"].ToString())))
                    {
                        // The as cast gives null when the column holds a non-string value; then no
                        // INTERVAL part is written, and Convert.ToInt16 in the weekly branch reads
                        // the null as 0.
                        INTERVAL = objDataRow["RepeatInterval"] as string;
                    }

                    // Filled only by the branches that set IsRepeateUnit; each non-empty entry
                    // must parse with Convert.ToDateTime, or the catch returns null.
                    String[] strSpecDatesCollection = null;

                    // The unit codes D, W, MD, MP, Y and YD each set FREQ through
                    // GetFrequecyValue, and C switches to explicit dates; any other code leaves
                    // FREQ null, so CreateRucurData writes only the DTSTART and DTEND lines.
                    switch (objDataRow["RepeatUnit"].ToString())
                    {
                        case "D":
                            FREQ = GetFrequecyValue(objDataRow["RepeatUnit"].ToString());
                            break;

                        case "W":
                            FREQ = GetFrequecyValue(objDataRow["RepeatUnit"].ToString());
                            // An empty RepeatAdjust leaves BYDAY null, so no BYDAY part is written
                            // and the interval check below is not reached.
                            if (!(string.IsNullOrEmpty(objDataRow["RepeatAdjust"].ToString())))
                            {
                                // Under the Outlook option RepeatAdjust is an integer weekday
                                // mask, decoded by determineRecurrence and CalculateBday;
                                // otherwise it is a semicolon list of day digits.
                                if (FilterUsrCntrl.m_strOptionSelected == "OutlookToGoogleApps")
                                {
                                    // For example, a mask of 42 (2 + 8 + 32) sets slots 1, 3 and
                                    // 5, which CalculateBday turns into MO,WE,FR.
                                    int[] bday = determineRecurrence(Convert.ToInt32(objDataRow["RepeatAdjust"]));
                                    BYDAY = CalculateBday(bday);
                                }
                                else
                                {
                                    // For example, "1;3" under the NsfToGoogleApps option becomes
                                    // MO,WE.
                                    BYDAY = GetWeeklyMultipleBDayValue(objDataRow["RepeatAdjust"].ToString().Split(';'));
                                }

                                // A weekly pattern whose interval is above 1 is not written as an
                                // RRULE; the dates listed in RepeateDateCollection are created one
                                // by one in the loop after the switch instead. A null INTERVAL
                                // converts to 0 and keeps the rule path.
                                if (Convert.ToInt16(INTERVAL) > 1)
                                {
                                    IsRepeateUnit = true;
                                    strSpecDatesCollection = objDataRow["RepeateDateCollection"].ToString().Split(';');
                                }
                            }

                            break;

                        case "MD":
                            // Retrive the value of the occurance rule
                            FREQ = GetFrequecyValue(objDataRow["RepeatUnit"].ToString());
                            // Under the Outlook option the monthly adjust value is decoded as the
                            // same weekday mask as in the weekly case, so it yields BYDAY rather
                            // than BYMONTHDAY.
                            if (!(string.IsNullOrEmpty(objDataRow["RepeatAdjust"].ToString())))
                            {
                                if (FilterUsrCntrl.m_strOptionSelected == "OutlookToGoogleApps")
                                {
                                    int[] bday = determineRecurrence(Convert.ToInt32(objDataRow["RepeatAdjust"]));
                                    BYDAY = CalculateBday(bday);
                                }
                                else
                                {
                                    // Outside the Outlook option this adjust value holds
                                    // day-of-month numbers, so "1;15" becomes BYMONTHDAY=1,15.
                                    BYMONTHDAY = objDataRow["RepeatAdjust"].ToString().Replace(";", ",");
                                }
                            }

                            break;

                        case "MP":
                            // Retrive the value of the occurance rule
                            FREQ = GetFrequecyValue(objDataRow["RepeatUnit"].ToString());

                            if (!(string.IsNullOrEmpty(objDataRow["RepeatAdjust"].ToString())))
                            {
                                if (FilterUsrCntrl.m_strOptionSelected == "OutlookToGoogleApps")
                                {
                                    int[] bday = determineRecurrence(Convert.ToInt32(objDataRow["RepeatAdjust"]));
                                    BYDAY = CalculateBday(bday);
                                }
                                else
                                {
                                    // Entries here are week.day pairs, which GetMPBDayValue turns
                                    // into ordinal BYDAY values such as 2WE.
                                    BYDAY = GetMPBDayValue(objDataRow["RepeatAdjust"].ToString().Split(';'));
                                    
                                }
                            }

                            break;

                        // Yearly units set only FREQ; no BY part is added for them.
                        case "Y":
                            // Retrive the value of the occurance rule
                            FREQ = GetFrequecyValue(objDataRow["RepeatUnit"].ToString());
                            break;

                        case "YD":
                            FREQ = GetFrequecyValue(objDataRow["RepeatUnit"].ToString());
                            break;

                        // A custom-date pattern has no FREQ; all of its occurrences come from
                        // RepeateDateCollection.
                        case "C":
                            IsRepeateUnit = true;
                            strSpecDatesCollection = objDataRow["RepeateDateCollection"].ToString().Split(';');
                            break;

                        default:
                            break;

                    }
                    // On this path each listed date becomes its own single event through
                    // CalendarMigration, which is built from the m_objDataRow parameter rather
                    // than the stored row, with start and end both set to that date. Null is then
                    // returned, so no recurrence text is produced.
                    if (IsRepeateUnit)
                    {
                        for (int iDates = 0; iDates < strSpecDatesCollection.Length; iDates++)
                        {
                            // Splitting on ';' leaves an empty last entry when the list ends with
                            // a separator; such empty entries are skipped here.
                            if (!(string.IsNullOrEmpty(strSpecDatesCollection[iDates].ToString())))
                            {
                                CalendarMigration calendarMigration = new CalendarMigration(m_objDataRow);
                                calendarMigration.CreateNonRecurranceItem(Convert.ToDateTime(strSpecDatesCollection[iDates].ToString()), Convert.ToDateTime(strSpecDatesCollection[iDates].ToString()), obj_CalendarService, UserName, p_Mode);
                            }
                        }
                        return null;
                    }
                }
                else
                {
                    return null;
                }

                // Reaching this line means the row recurs by rule, and the collected parts are
                // assembled into the DTSTART, DTEND and RRULE lines.
                RecuranceData = CreateRucurData(StartDateString, EndDateString, FREQ, BYDAY, UNTIL, RecuranceData, WKST, BYMONTHDAY, BYYEARDAY, BYWEEKNO, BYMONTH, BYSETPOS, BYMINUTE, BYHOUR, COUNT, INTERVAL, IsAllDay);

                return RecuranceData;
            }
            catch (Exception exc)
            {
                // A failed cast or parse anywhere above ends here, and the caller gets the same
                // null as for a non-recurring row.
                m_objLogFile.Error("CalendarCreater class -> GenerateRecurData() : " + exc.Message);
                m_objLogFile.Error("CalendarCreater class -> GenerateRecurData() : " + exc.StackTrace);
                return null;
            }

        }

        /// <summary>
        /// To generate the Time segment for recurring appointments.
        /// </summary>
        /// <param name="TimeValue">The passed insatnce of datetime.</param>
        /// <returns>The date and time string.</returns>
        private String CreateTimeValue(DateTime TimeValue)
        {
            try
            {
                // The fixed invariant pattern always yields three tokens (the date, h:mm:ss, and
                // AM or PM), so the indexes below are in range.
                string[] timeRecived = TimeValue.ToString("M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture).Split(' ');
                String EventDateTime = null;
                String hoursPart = null;

                String TimePart = timeRecived[1];
                string AM_PM = timeRecived[2];
                String[] hoursMin = TimePart.Split(':');

                // AM hours map 12 to 00 and pad 1 to 9 with a zero, so 9:05:09 AM gives 090509Z
                // and 12:30:00 AM gives 003000Z.
                if (AM_PM == "AM")
                {
                    hoursPart = hoursMin[0] == "12" ? "00" : hoursMin[0].ToString();
                    if (hoursPart.Length == 1)
                    {
                        hoursPart = ("0" + hoursPart).Trim();
                    }
                    EventDateTime = (hoursPart + hoursMin[1].ToString() + hoursMin[2].ToString() + "Z").Trim();
                }
                else
                {
                    // PM hours 1 to 11 gain twelve and 12 stays 12, so 3:05:09 PM gives 150509Z
                    // and 12:10:00 PM gives 121000Z; the pattern already writes minutes and
                    // seconds with two digits.
                    switch (hoursMin[0].ToString())
                    {
                        case "1":
                            hoursPart = "13";
                            break;

                        case "2":
                            hoursPart = "14";
                            break;

                        case "3":
                            hoursPart = "15";
                            break;

                        case "4":
                            hoursPart = "16";
                            break;

                        case "5":
                            hoursPart = "17";
                            break;

                        case "6":
                            hoursPart = "18";
                            break;

                        case "7":
                            hoursPart = "19";
                            break;

                        case "8":
                            hoursPart = "20";
                            break;

                        case "9":
                            hoursPart = "21";
                            break;

                        case "10":
                            hoursPart = "22";
                            break;

                        case "11":
                            hoursPart = "23";
                            break;

                        case "12":
                            hoursPart = "12";
                            break;

                        default:
                            break;

                    }

                    EventDateTime = (hoursPart + hoursMin[1].ToString() + hoursMin[2].ToString() + "Z").Trim();
                }

                return EventDateTime;
            }
            catch (Exception exc)
            {
                m_objLogFile.Error("CalendarCreater class -> CreateTimeValue() : " + exc.Message);
                m_objLogFile.Error("CalendarCreater class -> CreateTimeValue() : " + exc.StackTrace);
                return null;
            }

        }

        /// <summary>
        /// to generate the string for the Until part of the recurring data.
        /// </summary>
        /// <param name="RecuranceDate">Instance of datetime.</param>
        /// <returns>Date and time string.</returns>
        private String CreateUntillTimeValue(DateTime RecuranceDate)
        {
            try
            {
                // Uses the same 12-to-24-hour conversion as CreateTimeValue, except that the
                // seconds are always written as 00.
                string[] timeRecived = RecuranceDate.ToString("M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture).Split(' ');
                String EventDateTime = null;
                String hoursPart = null;

                String TimePart = timeRecived[1];
                string AM_PM = timeRecived[2];
                String[] hoursMin = TimePart.Split(':');

                if (AM_PM == "AM")
                {
                    hoursPart = hoursMin[0] == "12" ? "00" : hoursMin[0].ToString();
                    if (hoursPart.Length == 1)
                    {
                        hoursPart = ("0" + hoursPart).Trim();
                    }
                    // For example, 11:45:30 AM gives 114500Z.
                    hoursMin[2] = "00Z";
                    EventDateTime = (hoursPart + hoursMin[1].ToString() + hoursMin[2].ToString()).Trim();
                }
                else
                {
                    switch (hoursMin[0].ToString())
                    {
                        case "1":
                            hoursPart = "13";
                            break;

                        case "2":
                            hoursPart = "14";
                            break;

                        case "3":
                            hoursPart = "15";
                            break;

                        case "4":
                            hoursPart = "16";
                            break;

                        case "5":
                            hoursPart = "17";
                            break;

                        case "6":
                            hoursPart = "18";
                            break;

                        case "7":
                            hoursPart = "19";
                            break;

                        case "8":
                            hoursPart = "20";
                            break;

                        case "9":
                            hoursPart = "21";
                            break;

                        case "10":
                            hoursPart = "22";
                            break;

                        case "11":
                            hoursPart = "23";
                            break;

                        case "12":
                            hoursPart = "12";
                            break;

                        default:
                            break;

                    }

                    // For example, 11:45:30 PM gives 234500Z.
                    EventDateTime = (hoursPart + hoursMin[1].ToString() + "00Z").Trim();
                }

                return EventDateTime;
            }
            catch (Exception exc)
            {
                m_objLogFile.Error("CalendarCreater class -> CreateUntillTimeValue() : " + exc.Message);
                m_objLogFile.Error("CalendarCreater class -> CreateUntillTimeValue() : " + exc.StackTrace);
                return null;
            }

        }
        
        /// <summary>
        /// to generate the value for BYDAY in case of Month Pattern term set as every x day every x month.
        /// </summary>
        /// <param name="p">string array of selected days.</param>
        /// <returns>The day string</returns>
        private String GetMPBDayValue(string[] p)
        {
            try
            {
                String strBYDay = null;
                string[] strWord = null;

                // Each entry is split on '.' into a week ordinal and a day digit, and the day
                // digit is mapped by CalculateWeeklyBDAy under the current option; under
                // NsfToGoogleApps, "2.3" becomes 2WE.
                for (int iDays = 0; iDays < p.Length; iDays++)
                {
                    strWord = p[iDays].Split('.');

                    // The first entry starts the string and each later one is prefixed with a
                    // comma; an entry with no '.' throws on strWord[1], and the method returns
                    // null.
                    if (iDays == 0)
                    {
                        // An entry containing "5." adds two values, the fourth and then the fifth
                        // occurrence of the day, so "5.1" under NsfToGoogleApps gives 4MO,5MO.
                        if (p[iDays].Contains("5."))
                        {
                            strBYDay = "4" + CalculateWeeklyBDAy(strWord[1]);
                            strBYDay = strBYDay + "," + strWord[0].ToString() + CalculateWeeklyBDAy(strWord[1]);
                        }
                        else
                        {
                            strBYDay = strWord[0].ToString() + CalculateWeeklyBDAy(strWord[1]);
                        }
                    }
                    else
                    {
                        if (p[iDays].Contains("5."))
                        {
                            strBYDay = strBYDay + ",4" + CalculateWeeklyBDAy(strWord[1]);
                            strBYDay = strBYDay + "," + strWord[0].ToString() + CalculateWeeklyBDAy(strWord[1]);
                        }
                        else
                        {
                            strBYDay = strBYDay + "," + strWord[0].ToString() + CalculateWeeklyBDAy(strWord[1]);
                        }
                        
                    }
                }

                // An empty array leaves the result null, so no BYDAY part is written.
                return strBYDay;
            }
            catch (Exception exc)
            {
                m_objLogFile.Error("CalendarCreater class -> GetMPBDayValue() : " + exc.Message);
                m_objLogFile.Error("CalendarCreater class -> GetMPBDayValue() : " + exc.StackTrace);
                return null;
            }

        }

        /// <summary>
        /// To generate the BYDAT value if multiple days is selected.
        /// </summary>
        /// <param name="p">String array of passed days.</param>
        /// <returns>The day string delimited with commas.</returns>
        private String GetWeeklyMultipleBDayValue(string[] p)
        {
            try
            {
                String strBYDay = null;

                // Joins the mapped day codes with commas. A digit that CalculateWeeklyBDAy cannot
                // map adds an empty item, so "1;9" under NsfToGoogleApps gives "MO,", and an empty
                // array returns null.
                for (int iDays = 0; iDays < p.Length; iDays++)
                {
                    if (iDays == 0)
                    {
                        strBYDay = CalculateWeeklyBDAy(p[iDays]);
                    }
                    else
                    {
                        strBYDay = strBYDay + "," + CalculateWeeklyBDAy(p[iDays]);
                    }
                }

                return strBYDay;
            }
            catch (Exception exc)
            {
                m_objLogFile.Error("CalendarCreater class -> GetWeeklyMultipleBDayValue() : " + exc.Message);
                m_objLogFile.Error("CalendarCreater class -> GetWeeklyMultipleBDayValue() : " + exc.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// To generate the value of BYDAY for weekly schedule singular/multiple like MO, TU.
        /// </summary>
        /// <param name="p">The string day</param>
        /// <returns>The BYDAY string</returns>
        private String CalculateWeeklyBDAy(String p)
        {
            String strBYDay = null;

            try
            {
                // Day digits count from Sunday starting at 0 under NsfToGoogleApps and starting at
                // 1 under OutlookToGoogleApps; with any other option, or a digit that matches no
                // case, the result is null.
                if (FilterUsrCntrl.m_strOptionSelected == "NsfToGoogleApps")
                {
                    switch (p)
                    {
                        case "0":
                            strBYDay = "SU";
                            break;

                        case "1":
                            strBYDay = "MO";
                            break;

                        case "2":
                            strBYDay = "TU";
                            break;

                        case "3":
                            strBYDay = "WE";
                            break;

                        case "4":
                            strBYDay = "TH";
                            break;

                        case "5":
                            strBYDay = "FR";
                            break;

                        case "6":
                            strBYDay = "SA";
                            break;

                        default:
                            break;
                    }
                }
                else if (FilterUsrCntrl.m_strOptionSelected == "OutlookToGoogleApps")
                {
                    // Here 1 is Sunday and 7 is Saturday, so "2" gives MO.
                    switch (p)
                    {
                        case "1":
                            strBYDay = "SU";
                            break;

                        case "2":
                            strBYDay = "MO";
                            break;

                        case "3":
                            strBYDay = "TU";
                            break;

                        case "4":
                            strBYDay = "WE";
                            break;

                        case "5":
                            strBYDay = "TH";
                            break;

                        case "6":
                            strBYDay = "FR";
                            break;

                        case "7":
                            strBYDay = "SA";
                            break;

                        default:
                            break;
                    }
                }

               

                return strBYDay;
            }
            catch (Exception exc)
            {
                m_objLogFile.Error("CalendarCreater class -> CalculateWeeklyBDAy() : " + exc.Message);
                m_objLogFile.Error("CalendarCreater class -> CalculateWeeklyBDAy() : " + exc.StackTrace);
                return null;
            }

        }



        /// <summary>
        /// Unpacks a weekday bit mask into seven flags of 0 or 1, from bit value 1 in slot 0 up to
        /// bit value 64 in slot 6; higher bits are ignored. For example, 65 (1 + 64) sets slots 0
        /// and 6.
        /// </summary>
        static int[] determineRecurrence(int num)
        {
            int[] arr = new int[7];
            if ((1 & num) == 1)
            {
                arr[0] = 1;
            }
            if ((2 & num) == 2)
            {
                arr[1] = 1;
            }
            if ((4 & num) == 4)
            {
                arr[2] = 1;
            }
            if ((8 & num) == 8)
            {
                arr[3] = 1;
            }
            if ((16 & num) == 16)
            {
                arr[4] = 1;
            }
            if ((32 & num) == 32)
            {
                arr[5] = 1;
            }
            if ((64 & num) == 64)
            {
                arr[6] = 1;
            }
            return arr;
        }

        /// <summary>
        /// Turns the seven flags into two-letter day codes in slot order, Sunday first, each
        /// followed by a comma that TrimEnd removes from the end, so flags 1,0,0,0,0,0,1 give
        /// SU,SA. With no flag set, or under any option other than OutlookToGoogleApps, the result
        /// is an empty string, and CreateRucurData then writes no BYDAY part.
        /// </summary>
        string CalculateBday(int[] arr)
        {
            string BYDay = "";

            try
            {
                
                if (FilterUsrCntrl.m_strOptionSelected == "OutlookToGoogleApps")
                {
                    for (int i = 0; i < arr.Length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                if (arr[i] == 1)
                                {
                                    BYDay += "SU,";
                                }

                                break;

                            case 1:
                                if (arr[i] == 1)
                                {
                                    BYDay += "MO,";
                                }

                                break;

                            case 2:
                                if (arr[i] == 1)
                                {
                                    BYDay += "TU,";
                                }
                                break;

                            case 3:
                                if (arr[i] == 1)
                                {
                                    BYDay += "WE,";
                                }
                                break;

                            case 4:
                                if (arr[i] == 1)
                                {
                                    BYDay += "TH,";
                                }
                                break;

                            case 5:
                                if (arr[i] == 1)
                                {
                                    BYDay += "FR,";
                                }
                                break;

                            case 6:
                                if (arr[i] == 1)
                                {
                                    BYDay += "SA,";
                                }
                                break;

                            
                        }
                    }
                }

               

                return BYDay.TrimEnd(',');
            }
            catch (Exception exc)
            {
                m_objLogFile.Error("CalendarCreater class -> CalculateWeeklyBDAy() : " + exc.Message);
                m_objLogFile.Error("CalendarCreater class -> CalculateWeeklyBDAy() : " + exc.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// To return the value of BYDAY parameter for monthly schedule.
        /// </summary>
        /// <param name="p">String array pof days.</param>
        /// <returns>The BYDAY string</returns>
        private String GetMultipleBDayValue(string[] p)
        {
            try
            {
                String strBYDay = null;

                // Joins the entries unchanged with commas, so "1" and "15" give 1,15; an empty
                // array returns null.
                for (int iDays = 0; iDays < p.Length; iDays++)
                {
                    if (iDays == 0)
                    {
                        strBYDay = p[0].ToString();
                    }
                    else
                    {
                        strBYDay = strBYDay + "," + p[iDays].ToString();
                    }
                }

                return strBYDay;
            }
            catch (Exception exc)
            {
                m_objLogFile.Error("CalendarCreater class -> GetMultipleBDayValue() : " + exc.Message);
                m_objLogFile.Error("CalendarCreater class -> GetMultipleBDayValue() : " + exc.StackTrace);
                return null;
            }

        }

        /// <summary>
        /// To generate the string in proper format for recurring events
        /// </summary>
        /// <param name="wordstemp">String containing the date part of the date recurring event date</param>
        /// <returns>DateTime String</returns>
        private static String CreateDateValue(string DTSTART, string[] wordstemp)
        {
            try
            {
                // Expects month, day and year parts in that order and returns year, month and day
                // run together. A one-character month or day is padded, so the parts 3, 7 and a
                // year give the year followed by 0307. The incoming DTSTART value is only
                // overwritten, and the array's month and day entries are changed in place; fewer
                // than three parts throw, and the method returns null.
                if (wordstemp[0].Length < 2)
                {
                    wordstemp[0] = "0" + wordstemp[0];
                    DTSTART = wordstemp[2] + wordstemp[0];
                }
                else
                {
                    DTSTART = wordstemp[2] + wordstemp[0];
                }

                if (wordstemp[1].Length < 2)
                {
                    wordstemp[1] = "0" + wordstemp[1];
                    DTSTART = DTSTART + wordstemp[1];
                }
                else
                {
                    DTSTART = DTSTART + wordstemp[1];
                }

                return DTSTART;
            }
            catch (Exception exc)
            {
                m_objLogFile.Error("CalendarCreater class -> CreateDateValue() : " + exc.Message);
                m_objLogFile.Error("CalendarCreater class -> CreateDateValue() : " + exc.StackTrace);
                return null;
            }
           
        }

        /// <summary>
        /// To generate the recurring string data.
        /// </summary>
        /// <param name="DTSTART"></param>
        /// <param name="DTEND"></param>
        /// <param name="FREQ"></param>
        /// <param name="BYDAY"></param>
        /// <param name="UNTIL"></param>
        /// <param name="RecuranceData"></param>
        /// <param name="WKST"></param>
        /// <param name="BYMONTHDAY"></param>
        /// <param name="BYYEARDAY"></param>
        /// <param name="BYWEEKNO"></param>
        /// <param name="BYMONTH"></param>
        /// <param name="BYSETPOS"></param>
        /// <param name="BYMINUTE"></param>
        /// <param name="BYHOUR"></param>
        /// <param name="COUNT"></param>
        /// <param name="INTERVAL"></param>
        /// <returns>RecurData</returns>
        private static String CreateRucurData(string DTSTART, string DTEND, string FREQ, string BYDAY, string UNTIL, string RecuranceData, string WKST, string BYMONTHDAY, string BYYEARDAY, string BYWEEKNO, string BYMONTH, string BYSETPOS, string BYMINUTE, string BYHOUR, string COUNT, string INTERVAL, bool IsAllDay)
        {
            try
            {
                // Timed values are marked VALUE=DATE-TIME and all-day ones VALUE=DATE, and each of
                // the two lines ends with CRLF.
                if (!IsAllDay)
                {
                    RecuranceData = "DTSTART;VALUE=DATE-TIME:" + DTSTART + "\r\nDTEND;VALUE=DATE-TIME:" + DTEND + "\r\n";
                }
                else
                {
                    RecuranceData = "DTSTART;VALUE=DATE:" + DTSTART + "\r\nDTEND;VALUE=DATE:" + DTEND + "\r\n"; 
                }
                // Without FREQ no RRULE line is written at all, and the result is just the two
                // date lines.
                if (!string.IsNullOrEmpty(FREQ))
                {
                    // Each part that follows is closed by ';' and appended in a fixed order,
                    // whatever order the caller set them in, with UNTIL always placed last.
                    RecuranceData = RecuranceData + "RRULE:FREQ=" + FREQ + ";";
                    if (!string.IsNullOrEmpty(COUNT))
                    {
                        RecuranceData = RecuranceData + "COUNT=" + COUNT + ";";
                    }
                    if (!string.IsNullOrEmpty(INTERVAL))
                    {
                        RecuranceData = RecuranceData + "INTERVAL=" + INTERVAL + ";";
                    }
                    if (!string.IsNullOrEmpty(BYDAY))
                    {
                        RecuranceData = RecuranceData + "BYDAY=" + BYDAY + ";";
                    }
                    if (!string.IsNullOrEmpty(BYMONTH))
                    {
                        RecuranceData = RecuranceData + "BYMONTH=" + BYMONTH + ";";
                    }
                    if (!string.IsNullOrEmpty(BYMONTHDAY))
                    {
                        RecuranceData = RecuranceData + "BYMONTHDAY=" + BYMONTHDAY + ";";
                    }
                    if (!string.IsNullOrEmpty(BYYEARDAY))
                    {
                        RecuranceData = RecuranceData + "BYYEARDAY=" + BYYEARDAY + ";";
                    }
                    if (!string.IsNullOrEmpty(BYWEEKNO))
                    {
                        RecuranceData = RecuranceData + "BYWEEKNO=" + BYWEEKNO + ";";
                    }
                    if (!string.IsNullOrEmpty(BYSETPOS))
                    {
                        RecuranceData = RecuranceData + "BYSETPOS=" + BYSETPOS + ";";
                    }
                    if (!string.IsNullOrEmpty(BYMINUTE))
                    {
                        RecuranceData = RecuranceData + "BYMINUTE=" + BYMINUTE + ";";
                    }
                    if (!string.IsNullOrEmpty(BYHOUR))
                    {
                        RecuranceData = RecuranceData + "BYHOUR=" + BYHOUR + ";";
                    }
                    if (!string.IsNullOrEmpty(WKST))
                    {
                        RecuranceData = RecuranceData + "WKST=" + WKST + ";";
                    }
                    // UNTIL ends the line with CRLF instead of ';'. Without it the trailing ';' is
                    // cut off, so FREQ WEEKLY, INTERVAL 2 and BYDAY MO,WE give
                    // RRULE:FREQ=WEEKLY;INTERVAL=2;BYDAY=MO,WE followed by CRLF.
                    if (!string.IsNullOrEmpty(UNTIL))
                    {
                        RecuranceData = RecuranceData + "UNTIL=" + UNTIL + "\r\n";
                    }
                    else
                    {
                        RecuranceData = RecuranceData.Remove(RecuranceData.Length - 1, 1);
                        RecuranceData = RecuranceData + "\r\n";
                    }
                }

                return RecuranceData;
            }
            catch (Exception exc)
            {
                m_objLogFile.Error("CalendarCreater class -> CreateRucurData() : " + exc.Message);
                m_objLogFile.Error("CalendarCreater class -> CreateRucurData() : " + exc.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// To generate the single BYDAY for schedule like Monday, Sunday and attached guy like 1st sunday.
        /// </summary>
        /// <param name="BYDAY"></param>
        /// <returns>String returned.</returns>
        private String GetSingleEntryBDayValue(string BYDAY)
        {
            try
            {
                string strBYDAY = null;

                // Matches full English day names exactly, including case, so any other text such
                // as "monday" returns null.
                switch (BYDAY)
                {
                    case "Sunday":
                        strBYDAY = "SU";
                        break;

                    case "Monday":
                        strBYDAY = "MO";
                        break;

                    case "Tuesday":
                        strBYDAY = "TU";
                        break;

                    case "Wednesday":
                        strBYDAY = "WE";
                        break;

                    case "Thursday":
                        strBYDAY = "TH";
                        break;

                    case "Friday":
                        strBYDAY = "FR";
                        break;

                    case "Saturday":
                        strBYDAY = "SA";
                        break;

                    default:
                        break;
                }

                return strBYDAY;
            }
            catch (Exception exc)
            {
                m_objLogFile.Error("CalendarCreater class -> GetSingleEntryBDayValue() : " + exc.Message);
                m_objLogFile.Error("CalendarCreater class -> GetSingleEntryBDayValue() : " + exc.StackTrace);
                return null;
            }

        }

        /// <summary>
        /// To get the FREQ parameter of the string data.
        /// </summary>
        /// <param name="FREQ">The frequency parameter.</param>
        /// <returns>The passed frequency.</returns>
        private String GetFrequecyValue(String FREQ)
        {
            try
            {
                String FREQValue = null;
                // MD, MP and M all map to MONTHLY, and Y and YD both map to YEARLY, so those
                // variants differ only in the BY parts GenerateRecurData adds; an unknown code
                // returns null.
                switch (FREQ)
                {
                    case "D":
                        FREQValue = "DAILY";
                        break;

                    case "W":
                        FREQValue = "WEEKLY";
                        break;

                    case "MD":
                        FREQValue = "MONTHLY";
                        break;

                    case "MP":
                        FREQValue = "MONTHLY";
                        break;

                    case "M":
                        FREQValue = "MONTHLY";
                        break;

                    case "Y":
                        FREQValue = "YEARLY";
                        break;
                    case "YD":
                        FREQValue = "YEARLY";
                        break;

                    default:
                        break;
                }
                return FREQValue;
            }
            catch (Exception exc)
            {
                m_objLogFile.Error("CalendarCreater class -> GetFrequecyValue() : " + exc.Message);
                m_objLogFile.Error("CalendarCreater class -> GetFrequecyValue() : " + exc.StackTrace);
                return null;
            }
        }
        #endregion



    }


}
