/*
 * Writes per-mailbox migration progress into the status report's grid, grdvwCurrent, where column
 * 1 holds the mailbox name and columns 2 to 6 hold mail, contact, calendar, error and speed text.
 * Each update method scans the grid's rows for the mailbox name and overwrites one column: mails,
 * errors and speed through updateStatusCell, contacts and calendar with the same loop written
 * inline. The static constructor creates the shared logger and clears the shared statics, so
 * m_objStatusReport must be assigned before any update runs, or the update fails and is only
 * logged.
 */
namespace LotusToCloud
{
    using log4net;
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    internal partial class NsfToEml
    {
        internal enum ENUM_Mode
        {
            INITIAL,
            RESUME
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static NsfToEml()
        {
            // Every catch block below reports through this one shared logger.
            m_objLogFile = LogManager.GetLogger("NsfToEml class");
            DataRowForOutlook = null;
            m_objListOfAppt = null;
            m_objStatusReport = null;
            objDistrGroupRow = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void updateContactsStatus(string p_strStatus, string p_strMailboxName)
        {
            try
            {
                // DoEvents lets the form handle pending messages before and after the grid
                // changes, so the new text can be drawn while the caller keeps working.
                Application.DoEvents();
                foreach (DataGridViewRow row in m_objStatusReport.grdvwCurrent.Rows)
                {
                    // Every matching row is written, not only the first; a null name cell throws
                    // here and ends the scan for later rows.
                    if (row.Cells[1].Value.ToString() == p_strMailboxName)
                    {
                        row.Cells[3].Value = p_strStatus;
                    }
                }
                Application.DoEvents();
            }
            catch (Exception exception)
            {
                // The message and stack trace are logged and nothing is rethrown, so a failed
                // status update never interrupts the caller.
                m_objLogFile.Error("NsfToEml class -> updateContactsStatus() : " + exception.Message);
                m_objLogFile.Error("NsfToEml class -> updateContactsStatus() :  On " + exception.StackTrace);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void updateCalenderStatus(string p_strStatus, string p_strMailboxName)
        {
            try
            {
                Application.DoEvents();
                foreach (DataGridViewRow row in m_objStatusReport.grdvwCurrent.Rows)
                {
                    if (row.Cells[1].Value.ToString() == p_strMailboxName)
                    {
                        row.Cells[4].Value = p_strStatus;
                    }
                }
                Application.DoEvents();
            }
            catch (Exception exception)
            {
                m_objLogFile.Error("NsfToEml class -> updateCalenderStatus() : " + exception.Message);
                m_objLogFile.Error("NsfToEml class -> updateCalenderStatus() :  On " + exception.StackTrace);
            }
        }       

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void updateMailsStatus(string p_strStatus, string p_strMailboxName)
        {
            // Column 2 is mail status, so updateMailsStatus("Done", "box1") sets cell 2 of each
            // row named "box1" to "Done".
            updateStatusCell(2, p_strStatus, p_strMailboxName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void updateErrorStatus(string p_strStatus, string p_strMailboxName)
        {
            updateStatusCell(5, p_strStatus, p_strMailboxName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void updateMigrationSpeed(string p_strSpeed, string p_strMailboxName)
        {
            updateStatusCell(6, p_strSpeed, p_strMailboxName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void updateStatusCell(int p_iCell, string p_strStatus, string p_strMailboxName)
        {
            try
            {
                Application.DoEvents();
                foreach (DataGridViewRow row in m_objStatusReport.grdvwCurrent.Rows)
                {
                    if (row.Cells[1].Value.ToString() == p_strMailboxName)
                    {
                        // p_iCell is not range-checked; an index past the last column throws and
                        // is logged below.
                        row.Cells[p_iCell].Value = p_strStatus;
                    }
                }
                Application.DoEvents();
            }
            catch (Exception exception)
            {
                m_objLogFile.Error("NsfToEml class -> updateStatusCell() : " + exception.Message);
                m_objLogFile.Error("NsfToEml class -> updateStatusCell() :  On " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Besides the mailbox name, this delegate also carries the source NSF path.
        /// </summary>
        public delegate void RemoveRowDelegate(string strMailboxName, string strSourceNsfPath);

        /// <summary>
        /// The update delegates share the (status, mailbox name) shape of the update methods above.
        /// </summary>
        public delegate void UpdateCalenderDelegate(string strStatus, string strMailboxName);

        public delegate void UpdateContactDelegate(string strStatus, string strMailboxName);

        public delegate void UpdateErrorDelegate(string strStatus, string strMailboxName);
    }
}
